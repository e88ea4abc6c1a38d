/*
 * Stand-in for the Windows kernel32 library: only GetPrivateProfileString, as
 * SSLEnabler's ReadIniValue calls it through DllImport("kernel32").
 * Built into libkernel32.so by stubs/run.
 */
#include <ctype.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

static char *trim(char *text)
{
    char *end;
    while (isspace((unsigned char) *text))
        text++;
    end = text + strlen(text);
    while (end > text && isspace((unsigned char) end[-1]))
        *--end = '\0';
    return text;
}

/* Copies the value of key in [section] of the INI file at path, or def, into buffer; returns its length. */
int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *buffer, int size, const char *path)
{
    char file[4096], line[4096];
    const char *value = def ? def : "";
    char found[4096];
    int inSection = 0, length;
    FILE *ini;
    char *p;

    snprintf(file, sizeof file, "%s", path);
    for (p = file; *p; p++)
        if (*p == '\\')
            *p = '/';

    ini = fopen(file, "r");
    if (ini) {
        while (fgets(line, sizeof line, ini)) {
            char *text = trim(line);
            if (*text == '[') {
                char *close = strchr(text, ']');
                if (close)
                    *close = '\0';
                inSection = strcasecmp(trim(text + 1), section) == 0;
            } else if (inSection && (p = strchr(text, '=')) != NULL) {
                *p = '\0';
                if (strcasecmp(trim(text), key) == 0) {
                    snprintf(found, sizeof found, "%s", trim(p + 1));
                    value = found;
                    break;
                }
            }
        }
        fclose(ini);
    }

    if (size <= 0)
        return 0;
    length = (int) strlen(value);
    if (length > size - 1)
        length = size - 1;
    memcpy(buffer, value, length);
    buffer[length] = '\0';
    return length;
}
