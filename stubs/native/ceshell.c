/* Stand-in for ceshell.dll, the Windows CE shell library: the special-folder look-up the
   program calls. An item list is represented by the folder number it was made for. */
#include <stdint.h>
#include "mydocuments.h"

#define CSIDL_PERSONAL 0x0005

int SHGetSpecialFolderLocation(void *hwnd, int folder, void **pidl)
{
    (void)hwnd;
    *pidl = (void *)(intptr_t)(folder + 1);
    return folder == CSIDL_PERSONAL ? 0 : -1;
}

int SHGetPathFromIDList(void *pidl, char *path)
{
    if ((intptr_t)pidl - 1 != CSIDL_PERSONAL)
        return 0;
    return my_documents(path);
}
