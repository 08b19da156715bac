/*
 * Stand-in for Windows, which these machines lack: the kernel32 and advapi32 entry points that
 * Alvovio.VELMERIX.Reusables calls (LoadLibraryW, GetProcAddress, FreeLibrary, LogonUser,
 * CloseHandle), for Mono on Linux. Alvovio.VELMERIX.Reusables.dll.config maps the DLL names here.
 * Libraries are loaded with dlopen; logons are checked against the account directory, the text
 * file named by STUB_ACCOUNTS: one account a line, its name, one space, then its password.
 * Errors are left in errno, which Mono takes as the last Win32 error.
 */
#include <dlfcn.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define ERROR_MOD_NOT_FOUND 126
#define ERROR_PROC_NOT_FOUND 127
#define ERROR_LOGON_FAILURE 1326

/* Module names arrive as UTF-16; dlopen wants UTF-8. */
static char *utf16_to_utf8(const uint16_t *text)
{
    size_t length = 0;
    while (text[length])
        length++;
    char *out = malloc(length * 3 + 1), *p = out;
    for (size_t i = 0; i < length; i++) {
        uint32_t c = text[i];
        if (c >= 0xD800 && c < 0xDC00 && text[i + 1] >= 0xDC00 && text[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (text[++i] - 0xDC00);
        if (c < 0x80) {
            *p++ = (char)c;
        } else if (c < 0x800) {
            *p++ = (char)(0xC0 | (c >> 6));
            *p++ = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            *p++ = (char)(0xE0 | (c >> 12));
            *p++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *p++ = (char)(0x80 | (c & 0x3F));
        } else {
            *p++ = (char)(0xF0 | (c >> 18));
            *p++ = (char)(0x80 | ((c >> 12) & 0x3F));
            *p++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *p++ = (char)(0x80 | (c & 0x3F));
        }
    }
    *p = '\0';
    return out;
}

void *LoadLibraryW(const uint16_t *moduleName)
{
    char *name = utf16_to_utf8(moduleName);
    void *module = dlopen(name, RTLD_NOW);
    free(name);
    if (!module)
        errno = ERROR_MOD_NOT_FOUND;
    return module;
}

void *GetProcAddress(void *module, const char *functionName)
{
    void *address = dlsym(module, functionName);
    if (!address)
        errno = ERROR_PROC_NOT_FOUND;
    return address;
}

int32_t FreeLibrary(void *module)
{
    return dlclose(module) == 0;
}

static int account_matches(const char *account, const char *password)
{
    const char *path = getenv("STUB_ACCOUNTS");
    FILE *file = path ? fopen(path, "r") : NULL;
    char *line = NULL;
    size_t capacity = 0;
    ssize_t length;
    int found = 0;
    if (!file)
        return 0;
    while (!found && (length = getline(&line, &capacity, file)) >= 0) {
        if (length > 0 && line[length - 1] == '\n')
            line[--length] = '\0';
        if (length > 0 && line[length - 1] == '\r')
            line[--length] = '\0';
        char *space = strchr(line, ' ');
        if (!space)
            continue;
        *space = '\0';
        found = strcasecmp(line, account) == 0 && strcmp(space + 1, password) == 0;
    }
    free(line);
    fclose(file);
    return found;
}

int32_t LogonUser(const char *userName, const char *domain, const char *password,
                  int32_t logonType, int32_t logonProvider, void **token)
{
    char *account = malloc(strlen(userName) + (domain ? strlen(domain) : 0) + 2);
    if (domain && *domain)
        sprintf(account, "%s\\%s", domain, userName);
    else
        strcpy(account, userName);
    int found = account_matches(account, password ? password : "");
    free(account);
    if (!found) {
        errno = ERROR_LOGON_FAILURE;
        return 0;
    }
    *token = malloc(1); /* the token handle; CloseHandle frees it */
    return 1;
}

int32_t CloseHandle(void *handle)
{
    free(handle);
    return 1;
}
