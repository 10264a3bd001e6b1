/* Stand-in for ceshell.dll, the Windows CE shell library: the special-folder look-up the
   program calls. An item list holds the folder number it was made for; the caller frees it with
   CoTaskMemFree, which Mono does with free. */
#include <stdint.h>
#include <stdlib.h>
#include "mydocuments.h"

#define CSIDL_PERSONAL 0x0005

int SHGetSpecialFolderLocation(void *hwnd, int folder, void **pidl)
{
    (void)hwnd;
    int *list = malloc(sizeof *list);
    *list = folder;
    *pidl = list;
    return folder == CSIDL_PERSONAL ? 0 : -1;
}

int SHGetPathFromIDList(void *pidl, char *path)
{
    if (*(int *)pidl != CSIDL_PERSONAL)
        return 0;
    return my_documents(path);
}
