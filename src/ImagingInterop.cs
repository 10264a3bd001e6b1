/*
 * Gives managed code the imaging library's pixel-format codes, interpolation hints, two structures
 * the library fills, and three COM interfaces. The factory builds images from files, streams or
 * buffers and makes bitmaps from them. IImage reports a picture's size and draws it. IBitmapImage
 * exposes a bitmap's pixels through LockBits, whose BitmapData must be handed back to UnlockBits.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace JalveNix
{
    // Interop declarations of the Windows CE imaging library (imaging.h), which ClassImaging
    // uses. Methods are listed in the library's order, since COM calls them by position; those
    // the program does not call keep their place with plain pointer arguments.

    public enum PixelFormatID : int
    {
        /// <summary>
        /// The flags take the upper bits; each format puts its bits per pixel in bits 8 to 15 and a
        /// serial number in the low byte.
        /// </summary>
        PixelFormatIndexed = 0x00010000,
        PixelFormatGDI = 0x00020000,
        PixelFormatAlpha = 0x00040000,
        PixelFormatPAlpha = 0x00080000,
        PixelFormatExtended = 0x00100000,
        PixelFormatCanonical = 0x00200000,
        /// <summary>
        /// Both names stand for 0, so converting 0 to text may give either name.
        /// </summary>
        PixelFormatUndefined = 0,
        PixelFormatDontCare = 0,
        PixelFormat1bppIndexed = (1 | (1 << 8) | PixelFormatIndexed | PixelFormatGDI),
        PixelFormat4bppIndexed = (2 | (4 << 8) | PixelFormatIndexed | PixelFormatGDI),
        PixelFormat8bppIndexed = (3 | (8 << 8) | PixelFormatIndexed | PixelFormatGDI),
        PixelFormat16bppRGB555 = (5 | (16 << 8) | PixelFormatGDI),
        /// <summary>
        /// Worked value: 6 | 16 &lt;&lt; 8 | 0x20000 gives 0x21006.
        /// </summary>
        PixelFormat16bppRGB565 = (6 | (16 << 8) | PixelFormatGDI),
        PixelFormat16bppARGB1555 = (7 | (16 << 8) | PixelFormatAlpha | PixelFormatGDI),
        PixelFormat24bppRGB = (8 | (24 << 8) | PixelFormatGDI),
        PixelFormat32bppRGB = (9 | (32 << 8) | PixelFormatGDI),
        /// <summary>
        /// The only format here with the Canonical flag: 10 | 32 &lt;&lt; 8 plus the Alpha, GDI and
        /// Canonical flags gives 0x26200A.
        /// </summary>
        PixelFormat32bppARGB = (10 | (32 << 8) | PixelFormatAlpha | PixelFormatGDI | PixelFormatCanonical),
        PixelFormat32bppPARGB = (11 | (32 << 8) | PixelFormatAlpha | PixelFormatPAlpha | PixelFormatGDI),
    }

    public enum InterpolationHint : int
    {
        InterpolationHintDefault = 0,
        InterpolationHintNearestNeighbor = 1,
        InterpolationHintBilinear = 2,
        InterpolationHintAveraging = 3,
        InterpolationHintBicubic = 4,
    }

    /// <summary>
    /// Sequential layout keeps the fields in this order in memory, as the native structure expects;
    /// reordering them breaks every call that fills it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BitmapData
    {
        public int Width;
        public int Height;
        public int Stride;
        public PixelFormatID PixelFormat;
        /// <summary>
        /// Scan0 points at the first locked row; Stride is the byte step between rows and may
        /// exceed Width times the pixel size.
        /// </summary>
        public IntPtr Scan0;
        public IntPtr Reserved;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct ImageInfo
    {
        /// <summary>
        /// Also sequential and filled by GetImageInfo; Xdpi and Ydpi are 8-byte doubles.
        /// </summary>
        public Guid RawDataFormat;
        public PixelFormatID PixelFormat;
        public uint Width;
        public uint Height;
        public uint TileWidth;
        public uint TileHeight;
        public double Xdpi;
        public double Ydpi;
        public uint Flags;
    }

    /// <summary>
    /// The Guid is the interface identifier the runtime asks the object for when casting to this
    /// type.
    /// </summary>
    [ComImport, Guid("327ABDA7-072B-11D3-9D7B-0000F81EF32E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IImagingFactory
    {
        /// <summary>
        /// The IntPtr stands for the native stream pointer.
        /// </summary>
        uint CreateImageFromStream(IntPtr stream, out IImage image);
        uint CreateImageFromFile([MarshalAs(UnmanagedType.LPWStr)] string filename, out IImage image);
        uint CreateImageFromBuffer(IntPtr buffer, uint size, int disposalFlag, out IImage image);
        uint CreateNewBitmap(uint width, uint height, PixelFormatID pixelFormat, out IBitmapImage bitmap);
        /// <summary>
        /// Scales the image to width by height using the given interpolation hint.
        /// </summary>
        uint CreateBitmapFromImage(IImage image, uint width, uint height, PixelFormatID pixelFormat, InterpolationHint hints, out IBitmapImage bitmap);
        uint CreateBitmapFromBuffer(ref BitmapData bitmapData, out IBitmapImage bitmap);
        uint CreateImageDecoder(IntPtr stream, int flags, out IntPtr decoder);
        uint CreateImageEncoderToStream(ref Guid clsid, IntPtr stream, out IntPtr encoder);
        uint CreateImageEncoderToFile(ref Guid clsid, [MarshalAs(UnmanagedType.LPWStr)] string filename, out IntPtr encoder);
        uint GetInstalledDecoders(out uint count, out IntPtr codecs);
        uint GetInstalledEncoders(out uint count, out IntPtr codecs);
        uint InstallImageCodec(IntPtr codecInfo);
        uint UninstallImageCodec([MarshalAs(UnmanagedType.LPWStr)] string codecName, uint flags);
    }

    [ComImport, Guid("327ABDA9-072B-11D3-9D7B-0000F81EF32E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IImage
    {
        uint GetPhysicalDimension(IntPtr size);
        /// <summary>Among others, the image's size in pixels.</summary>
        uint GetImageInfo(out ImageInfo imageInfo);
        uint SetImageFlags(uint flags);
        uint Draw(IntPtr hdc, ref Rectangle dstRect, IntPtr srcRect);
        uint PushIntoSink(IntPtr sink);
        uint GetThumbnail(uint thumbWidth, uint thumbHeight, out IImage thumbImage);
    }

    [ComImport, Guid("327ABDAA-072B-11D3-9D7B-0000F81EF32E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBitmapImage
    {
        uint GetSize(out Size size);
        uint GetPixelFormatID(out PixelFormatID pixelFormat);
        /// <summary>rect is a RECT (left, top, right, bottom); at 0,0 it matches a Rectangle.</summary>
        uint LockBits(ref Rectangle rect, uint flags, PixelFormatID pixelFormat, out BitmapData lockedBitmapData);
        /// <summary>
        /// Takes back the same BitmapData that a successful LockBits filled.
        /// </summary>
        uint UnlockBits(ref BitmapData lockedBitmapData);
        uint GetPalette(out IntPtr palette);
        uint SetPalette(IntPtr palette);
    }
}
