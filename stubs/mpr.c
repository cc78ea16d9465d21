/*
 * Stand-in for the Windows drive-mapping API (mpr.dll): WNetAddConnection2 and
 * WNetCancelConnection2 as NetworkConnection declares them.
 *
 * A remote name is mapped to a folder of this machine under the root folder named by the
 * environment variable DRIVE_ROOT: \\host\share\rest -> <root>/host/share/rest and
 * http(s)://host/rest -> <root>/host/rest. The local name ("Z:") becomes a symbolic link to
 * that folder in the program's working directory, so "Z:\users\name" resolves under MONO_IOMAP.
 * Build: gcc -shared -fPIC -o mpr.dll mpr.c
 */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define NO_ERROR 0
#define ERROR_BAD_NET_NAME 67
#define ERROR_ALREADY_ASSIGNED 85
#define ERROR_NOT_CONNECTED 2250

typedef struct
{
    int scope, type, displayType, usage;
    const char *localName, *remoteName, *comment, *provider;
} NetResource;

/* Turns the remote name into the folder it stands for under DRIVE_ROOT. */
static void folder_of(const char *remote, char *folder, size_t size)
{
    const char *root = getenv("DRIVE_ROOT");
    const char *rest = remote;
    if (strncmp(rest, "http://", 7) == 0) rest += 7;
    else if (strncmp(rest, "https://", 8) == 0) rest += 8;
    while (*rest == '\\' || *rest == '/') rest++;
    snprintf(folder, size, "%s/%s", root ? root : ".", rest);
    for (char *p = folder; *p; p++)
        if (*p == '\\') *p = '/';
}

int WNetAddConnection2(NetResource *resource, const char *password, const char *userName, int flags)
{
    char folder[4096];
    struct stat info;
    (void)password; (void)userName; (void)flags;
    folder_of(resource->remoteName ? resource->remoteName : "", folder, sizeof folder);
    if (stat(folder, &info) != 0 || !S_ISDIR(info.st_mode))
        return ERROR_BAD_NET_NAME;
    if (resource->localName == NULL || resource->localName[0] == '\0')
        return NO_ERROR;
    if (symlink(folder[0] == '/' ? folder : realpath(folder, NULL), resource->localName) != 0)
        return errno == EEXIST ? ERROR_ALREADY_ASSIGNED : ERROR_BAD_NET_NAME;
    return NO_ERROR;
}

int WNetCancelConnection2(const char *name, int flags, int force)
{
    struct stat info;
    (void)flags; (void)force;
    if (name == NULL || lstat(name, &info) != 0 || !S_ISLNK(info.st_mode))
        return ERROR_NOT_CONNECTED;
    return unlink(name) == 0 ? NO_ERROR : ERROR_NOT_CONNECTED;
}
