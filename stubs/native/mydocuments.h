/* Shared by the coredll and ceshell stand-ins: where this host keeps the handheld's
   "My Documents" folder. JALVENIX_MY_DOCUMENTS names it; the default is ~/My Documents. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define CE_MAX_PATH 260

static int my_documents(char *buffer)
{
    const char *setting = getenv("JALVENIX_MY_DOCUMENTS");
    const char *home = getenv("HOME");
    if (setting != NULL && setting[0] != '\0')
        snprintf(buffer, CE_MAX_PATH, "%s", setting);
    else
        snprintf(buffer, CE_MAX_PATH, "%s/My Documents", home ? home : ".");
    return 1;
}
