/* Stand-in for the Windows CE imaging library as COM hands it out: CoCreateInstance (which
   Mono looks for in ole32) answers the ImagingFactory class with a factory whose images are
   decoded and scaled by libgdiplus. Only what the program calls does work: CreateImageFromFile,
   IImage.GetImageInfo (the size in pixels and the resolution), CreateBitmapFromImage, and
   IBitmapImage.LockBits / UnlockBits. Windows CE's backslashes in file names are read as this
   host's slashes. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
typedef struct { int32_t cx, cy; } SIZE;
typedef struct { int32_t left, top, right, bottom; } RECT;
typedef struct { uint32_t Width, Height; int32_t Stride; int32_t PixelFormat; void *Scan0; uintptr_t Reserved; } BitmapData;
typedef struct { GUID RawDataFormat; int32_t PixelFormat; uint32_t Width, Height, TileWidth, TileHeight; double Xdpi, Ydpi; uint32_t Flags; } ImageInfo;

#define S_OK 0
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_FAIL ((HRESULT)0x80004005)
#define E_POINTER ((HRESULT)0x80004003)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)
#define PixelFormat24bppRGB 0x00021808
#define ImageLockModeRead 1

/* libgdiplus's flat API */
typedef struct { uint32_t GdiplusVersion; void *DebugEventCallback; int SuppressBackgroundThread; int SuppressExternalCodecs; } GdiplusStartupInput;
typedef struct { int32_t X, Y, Width, Height; } GpRect;
extern int GdiplusStartup(uintptr_t *token, const GdiplusStartupInput *input, void *output);
extern int GdipLoadImageFromFile(const uint16_t *filename, void **image);
extern int GdipDisposeImage(void *image);
extern int GdipGetImageWidth(void *image, uint32_t *width);
extern int GdipGetImageHeight(void *image, uint32_t *height);
extern int GdipGetImageHorizontalResolution(void *image, float *resolution);
extern int GdipGetImageVerticalResolution(void *image, float *resolution);
extern int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, uint8_t *scan0, void **bitmap);
extern int GdipGetImageGraphicsContext(void *image, void **graphics);
extern int GdipSetInterpolationMode(void *graphics, int mode);
extern int GdipDrawImageRectI(void *graphics, void *image, int x, int y, int width, int height);
extern int GdipDeleteGraphics(void *graphics);
extern int GdipBitmapLockBits(void *bitmap, const GpRect *rect, uint32_t flags, int format, BitmapData *data);
extern int GdipBitmapUnlockBits(void *bitmap, BitmapData *data);

static const GUID CLSID_ImagingFactory = { 0x327ABDA8, 0x072B, 0x11D3, { 0x9D, 0x7B, 0x00, 0x00, 0xF8, 0x1E, 0xF3, 0x2E } };
static const GUID IID_IImagingFactory = { 0x327ABDA7, 0x072B, 0x11D3, { 0x9D, 0x7B, 0x00, 0x00, 0xF8, 0x1E, 0xF3, 0x2E } };
static const GUID IID_IImage = { 0x327ABDA9, 0x072B, 0x11D3, { 0x9D, 0x7B, 0x00, 0x00, 0xF8, 0x1E, 0xF3, 0x2E } };
static const GUID IID_IBitmapImage = { 0x327ABDAA, 0x072B, 0x11D3, { 0x9D, 0x7B, 0x00, 0x00, 0xF8, 0x1E, 0xF3, 0x2E } };
static const GUID IID_IUnknown = { 0, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };

/* Every object: its table, a reference count, which interface it is, and its GDI+ image. */
typedef struct object {
    void **vtbl;
    int refs;
    const GUID *iid;
    void *image;
} object;

static int same(const GUID *a, const GUID *b) { return memcmp(a, b, sizeof(GUID)) == 0; }

static HRESULT QueryInterface(object *self, const GUID *iid, void **out)
{
    if (out == NULL)
        return E_POINTER;
    if (same(iid, &IID_IUnknown) || same(iid, self->iid)) {
        self->refs++;
        *out = self;
        return S_OK;
    }
    *out = NULL;
    return E_NOINTERFACE;
}

static uint32_t AddRef(object *self) { return (uint32_t)++self->refs; }

static uint32_t Release(object *self)
{
    int refs = --self->refs;
    if (refs == 0) {
        if (self->image != NULL)
            GdipDisposeImage(self->image);
        free(self);
    }
    return (uint32_t)refs;
}

static HRESULT NotImplemented(void) { return E_NOTIMPL; }

static object *make(void **vtbl, const GUID *iid, void *image)
{
    object *o = calloc(1, sizeof *o);
    o->vtbl = vtbl;
    o->refs = 1;
    o->iid = iid;
    o->image = image;
    return o;
}

/* IImage */
static HRESULT Image_GetImageInfo(object *self, ImageInfo *info)
{
    float dx = 0, dy = 0;
    memset(info, 0, sizeof *info);
    GdipGetImageWidth(self->image, &info->Width);
    GdipGetImageHeight(self->image, &info->Height);
    GdipGetImageHorizontalResolution(self->image, &dx);
    GdipGetImageVerticalResolution(self->image, &dy);
    info->Xdpi = dx;
    info->Ydpi = dy;
    return S_OK;
}

static void *image_vtbl[] = { QueryInterface, AddRef, Release, NotImplemented,
    Image_GetImageInfo, NotImplemented, NotImplemented, NotImplemented, NotImplemented };

/* IBitmapImage */
static HRESULT Bitmap_GetSize(object *self, SIZE *size)
{
    uint32_t w, h;
    GdipGetImageWidth(self->image, &w);
    GdipGetImageHeight(self->image, &h);
    size->cx = (int32_t)w;
    size->cy = (int32_t)h;
    return S_OK;
}

static HRESULT Bitmap_GetPixelFormatID(object *self, int32_t *format)
{
    (void)self;
    *format = PixelFormat24bppRGB;
    return S_OK;
}

static HRESULT Bitmap_LockBits(object *self, const RECT *rect, uint32_t flags, int32_t format, BitmapData *data)
{
    GpRect r = { rect->left, rect->top, rect->right - rect->left, rect->bottom - rect->top };
    if (flags == 0)
        flags = ImageLockModeRead;
    return GdipBitmapLockBits(self->image, &r, flags, format, data) == 0 ? S_OK : E_FAIL;
}

static HRESULT Bitmap_UnlockBits(object *self, BitmapData *data)
{
    return GdipBitmapUnlockBits(self->image, data) == 0 ? S_OK : E_FAIL;
}

static void *bitmap_vtbl[] = { QueryInterface, AddRef, Release, Bitmap_GetSize, Bitmap_GetPixelFormatID,
    Bitmap_LockBits, Bitmap_UnlockBits, NotImplemented, NotImplemented };

/* IImagingFactory */
static HRESULT Factory_CreateImageFromFile(object *self, const uint16_t *filename, object **image)
{
    size_t n = 0;
    uint16_t *path;
    void *gp = NULL;
    (void)self;
    while (filename[n])
        n++;
    path = malloc((n + 1) * sizeof *path);
    for (size_t i = 0; i <= n; i++)
        path[i] = filename[i] == '\\' ? '/' : filename[i];
    int status = GdipLoadImageFromFile(path, &gp);
    free(path);
    if (status != 0) {
        *image = NULL;
        return E_FAIL;
    }
    *image = make(image_vtbl, &IID_IImage, gp);
    return S_OK;
}

static HRESULT Factory_CreateBitmapFromImage(object *self, object *image, uint32_t width, uint32_t height,
                                             int32_t format, int hints, object **bitmap)
{
    void *gp = NULL, *graphics = NULL;
    (void)self; (void)hints;
    *bitmap = NULL;
    if (image == NULL || width == 0 || height == 0)
        return E_FAIL;
    if (GdipCreateBitmapFromScan0((int)width, (int)height, 0, format, NULL, &gp) != 0)
        return E_FAIL;
    GdipGetImageGraphicsContext(gp, &graphics);
    GdipSetInterpolationMode(graphics, 7 /* high quality bicubic */);
    GdipDrawImageRectI(graphics, image->image, 0, 0, (int)width, (int)height);
    GdipDeleteGraphics(graphics);
    *bitmap = make(bitmap_vtbl, &IID_IBitmapImage, gp);
    return S_OK;
}

static void *factory_vtbl[] = { QueryInterface, AddRef, Release,
    NotImplemented, Factory_CreateImageFromFile, NotImplemented, NotImplemented, Factory_CreateBitmapFromImage,
    NotImplemented, NotImplemented, NotImplemented, NotImplemented, NotImplemented, NotImplemented,
    NotImplemented, NotImplemented };

HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t context, const GUID *iid, void **out)
{
    static uintptr_t token;
    object *factory;
    HRESULT hr;
    (void)outer; (void)context;
    *out = NULL;
    if (!same(clsid, &CLSID_ImagingFactory))
        return REGDB_E_CLASSNOTREG;
    if (token == 0) {
        GdiplusStartupInput input = { 1, NULL, 0, 0 };
        GdiplusStartup(&token, &input, NULL);
    }
    factory = make(factory_vtbl, &IID_IImagingFactory, NULL);
    hr = QueryInterface(factory, iid, out);
    Release(factory);
    return hr;
}
