/* Stand-in for coredll.dll, the Windows CE system library: only the functions the program
   calls, answering as a desktop with no native list-view handles does. */
#include <stdint.h>
#include "mydocuments.h"

#define CSIDL_PERSONAL 0x0005
#define LOGPIXELSX 88
#define LOGPIXELSY 90
#define SM_CXVSCROLL 2
#define LMEM_ZEROINIT 0x40

int SHGetSpecialFolderPath(void *hwnd, char *buffer, int folder, int create)
{
    (void)hwnd; (void)create;
    if (folder != CSIDL_PERSONAL)
        return 0;
    return my_documents(buffer);
}

int SendMessage(void *hwnd, int msg, int wparam, int lparam)
{
    (void)hwnd; (void)msg; (void)wparam; (void)lparam;
    return 0;
}

void *GetCapture(void)
{
    return NULL;
}

/* One screen device context; any non-zero handle will do. */
void *GetDC(void *hwnd)
{
    (void)hwnd;
    return (void *)1;
}

int ReleaseDC(void *hwnd, void *hdc)
{
    (void)hwnd;
    return hdc != NULL;
}

int GetDeviceCaps(void *hdc, int index)
{
    (void)hdc;
    return (index == LOGPIXELSX || index == LOGPIXELSY) ? 96 : 0;
}

int GetSystemMetrics(int index)
{
    return index == SM_CXVSCROLL ? 13 : 0;
}

void *LocalAlloc(int flags, int size)
{
    return (flags & LMEM_ZEROINIT) ? calloc(1, (size_t)size) : malloc((size_t)size);
}

void *LocalFree(void *memory)
{
    free(memory);
    return NULL;
}
