using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Drawing;

namespace JalveNix
{
    /// <summary>
    /// Loads an image through the Windows Mobile Imaging API and turns it into a 24-bit .NET Bitmap
    /// scaled to a display area with its aspect ratio kept.
    /// </summary>
    internal class ClassImaging
    {
        private Bitmap imagingDrawBitmap;
        // The ClassConstructor takes as parameters:
        //  - the filename of the image to load.
        //  - the width of the area to be displayed in, in pixels.
        //  - the height of the area to be displayed in, in pixels.
        //
        //  The constructor will resize the image to fit as much of the
        //  area as possible, without stretching it.
        public ClassImaging(string fileName, int areaWidth, int areaHeight)
        {
            // Obtain an IImagingFactory for Imaging Library.
            IImagingFactory factory = (IImagingFactory)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("327ABDA8-072B-11D3-9D7B-0000F81EF32E")));
            IImage image;
            IBitmapImage bmp;

            // Load the image from file and obtain its IImage interface.
            factory.CreateImageFromFile(fileName, out image);
            // Check if we need to scale the image to make it fit (its size in pixels):
            ImageInfo imageInfo;
            image.GetImageInfo(out imageInfo);
            Size imageSize = new Size((int)imageInfo.Width, (int)imageInfo.Height);
            double scaleFactor;
            // The larger ratio picks the side that limits the fit. E.g. 640x480 into 320x320 gives
            // ratios 2 and 1, so the factor is 2 and the bitmap is 320x240.
            if ((double)imageSize.Width/areaWidth > (double)imageSize.Height/areaHeight)
            {
                scaleFactor = (double)imageSize.Width/areaWidth;
            }
            else
            {
                scaleFactor = (double)imageSize.Height/areaHeight;
            }
            // Scale the image, based on the above calculations.
            int iWidth = (int)(imageSize.Width / scaleFactor);
            int iHeight = (int)(imageSize.Height / scaleFactor);
            // Both LockBits calls use this rectangle, so they cover the same full area.
            Rectangle rect = new Rectangle(0, 0, iWidth, iHeight);
            factory.CreateBitmapFromImage(image, (uint)iWidth, (uint)iHeight, PixelFormatID.PixelFormat24bppRGB, InterpolationHint.InterpolationHintDefault, out bmp);
            // The steps required to convert the CEBitmap interface to a .NET usable bitmap:
            //   1. Create a 'dummy' bitmap object that we can access from .NET. We mark this for WriteOnly, as we want
            //      to be able to copy the bitmap data from the CEBitmap interface to this .NET bitmap.
            // NOTE: We need to create a dummy bitmap first, as it has the correct internal format to store my pixel data.
            imagingDrawBitmap = new Bitmap(iWidth, iHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            System.Drawing.Imaging.BitmapData image1LockedBits = imagingDrawBitmap.LockBits(rect,System.Drawing.Imaging.ImageLockMode.WriteOnly,System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            //   2. Lock the Bits in the CEBitmap interface, so we can access the bitmap data.
            BitmapData image2PixelData;
            // Requests the same 24bpp format as the .NET bitmap, so the bytes can be copied row
            // for row without conversion.
            bmp.LockBits(ref rect, 0, PixelFormatID.PixelFormat24bppRGB, out image2PixelData);
            //   3. Now, copy the pixel data from the CEBitmap interface into the dummy Bitmap object:
            // (Note: this will only work if the PixelFormat of both the bitmaps is the same)
            byte[] buffer = new byte[(image2PixelData.Stride * iHeight)];
            // Goes through a managed buffer because both locks expose unmanaged pointers and
            // Marshal.Copy has no pointer-to-pointer overload.
            Marshal.Copy(image2PixelData.Scan0,buffer,0,(image2PixelData.Stride * iHeight));
            Marshal.Copy(buffer,0,image1LockedBits.Scan0,(image2PixelData.Stride * iHeight));
            //   4. Release the Image Data from the CEBitmap interface as we no longer need this:
            bmp.UnlockBits(ref image2PixelData);
            //   5. Finally: release the dummy bitmap object, as we no longer need this:
            imagingDrawBitmap.UnlockBits(image1LockedBits);
            // Release references to all the objects that were used in code:
            Marshal.ReleaseComObject(bmp);
            // Released only after the pixels were copied. imagingDrawBitmap holds its own copy, so
            // it stays usable.
            Marshal.ReleaseComObject(image);
            Marshal.ReleaseComObject(factory);
            // 'imagingDrawBitmap' should now have a fully loaded and scaled bitmap.
        }

        // Accessible public member to view the reformatted image.
        public Bitmap Image
        {
            get { return imagingDrawBitmap; }
        }
    }
}
