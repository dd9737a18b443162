/*
 * Stands in for the Windows API functions that this repository's code calls through DllImport
 * (user32, kernel32, shell32, gdi32, wininet, msi, shcore), for running under Mono on Linux.
 * Mono finds this library through the <dllmap> lines of dllmap.xml. Each function does the
 * plain thing that lets the code go on: window calls succeed, the machine is online, the screen
 * is 96 dpi at the X display's size, INI files are really read and written, no MSI product is
 * installed. Hot keys, key presses, the clipboard listener and window flashing are in x11.c.
 * Strings: CharSet.Unicode arrives as UTF-16, Ansi and Auto arrive as UTF-8 (Mono).
 */
#include <dlfcn.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

typedef int BOOL;
typedef uint16_t WCHAR;

#define PROCESS_HANDLE 0x40000000L
#define FILE_HANDLE 0x20000000L

/* ---------- helpers ---------- */

/* A Windows path as a Linux path: backslashes become slashes. */
static char *unix_path(const char *path)
{
    char *copy = strdup(path ? path : "");
    for (char *p = copy; *p; p++)
    {
        if (*p == '\\')
        {
            *p = '/';
        }
    }
    return copy;
}

static WCHAR *utf16_from_utf8(const char *s)
{
    size_t n = strlen(s);
    WCHAR *out = malloc((n + 1) * sizeof(WCHAR));
    size_t j = 0;
    for (size_t i = 0; i < n;)
    {
        unsigned char c = (unsigned char)s[i];
        uint32_t cp;
        int len;
        if (c < 0x80) { cp = c; len = 1; }
        else if ((c & 0xE0) == 0xC0) { cp = c & 0x1F; len = 2; }
        else if ((c & 0xF0) == 0xE0) { cp = c & 0x0F; len = 3; }
        else { cp = c & 0x07; len = 4; }
        for (int k = 1; k < len && i + k < n; k++)
        {
            cp = (cp << 6) | ((unsigned char)s[i + k] & 0x3F);
        }
        i += len;
        if (cp >= 0x10000)
        {
            cp -= 0x10000;
            out[j++] = (WCHAR)(0xD800 + (cp >> 10));
            out[j++] = (WCHAR)(0xDC00 + (cp & 0x3FF));
        }
        else
        {
            out[j++] = (WCHAR)cp;
        }
    }
    out[j] = 0;
    return out;
}

static size_t wcs16_len(const WCHAR *s)
{
    size_t n = 0;
    while (s && s[n])
    {
        n++;
    }
    return n;
}

/* ---------- user32 ---------- */

BOOL SetForegroundWindow(void *hwnd) { return 1; }
BOOL ShowWindowAsync(void *hwnd, int cmdShow) { return 1; }
int ShowWindow(void *hwnd, int cmdShow) { return 1; }
BOOL SetWindowPos(void *hwnd, void *after, int x, int y, int cx, int cy, unsigned flags) { return 1; }
BOOL ReleaseCapture(void) { return 1; }
intptr_t SendMessage(void *hwnd, unsigned msg, intptr_t wparam, intptr_t lparam) { return 0; }
BOOL PostMessage(void *hwnd, unsigned msg, intptr_t wparam, intptr_t lparam) { return 1; }
BOOL ChangeWindowMessageFilter(unsigned msg, int flags) { return 1; }
void SwitchToThisWindow(void *hwnd, BOOL altTab) { }
unsigned GetDpiForWindow(void *hwnd) { return 96; }

/* There are no Win32 windows to find. */
void *FindWindow(const char *className, const char *windowName) { return NULL; }

/* Windows cursor files cannot be loaded here: no cursor handle. */
void *LoadCursorFromFile(const char *fileName) { return NULL; }

intptr_t SendMessageTimeout(void *hwnd, unsigned msg, intptr_t wparam, const char *lparam, unsigned flags, unsigned timeout, intptr_t *result)
{
    if (result)
    {
        *result = 0;
    }
    return 1;
}

typedef struct { int x; int y; } POINT;

void *MonitorFromPoint(POINT pt, unsigned flags) { return (void *)1; }
void *GetDC(void *hwnd) { return (void *)1; }
/* A window's own device context cannot be had here (a Graphics made from one would crash
   libgdiplus): callers that draw on it skip the drawing when none is obtained. */
void *GetWindowDC(void *hwnd) { return NULL; }
int ReleaseDC(void *hwnd, void *hdc) { return 1; }

/* ---------- gdi32 ---------- */

static int screen_width, screen_height;

/* The size of the X display in DISPLAY, read once; 1920x1080 when there is none. */
static void read_screen(void)
{
    if (screen_width)
    {
        return;
    }
    screen_width = 1920;
    screen_height = 1080;
    void *x11 = dlopen("libX11.so.6", RTLD_LAZY);
    if (!x11)
    {
        return;
    }
    void *(*open_display)(const char *) = dlsym(x11, "XOpenDisplay");
    int (*default_screen)(void *) = dlsym(x11, "XDefaultScreen");
    int (*display_width)(void *, int) = dlsym(x11, "XDisplayWidth");
    int (*display_height)(void *, int) = dlsym(x11, "XDisplayHeight");
    int (*close_display)(void *) = dlsym(x11, "XCloseDisplay");
    void *display = open_display && getenv("DISPLAY") ? open_display(NULL) : NULL;
    if (display)
    {
        int screen = default_screen(display);
        screen_width = display_width(display, screen);
        screen_height = display_height(display, screen);
        close_display(display);
    }
}

int GetDeviceCaps(void *hdc, int index)
{
    switch (index)
    {
    case 88:  /* LOGPIXELSX */
    case 90:  /* LOGPIXELSY */
        return 96;
    case 8:   /* HORZRES */
    case 118: /* DESKTOPHORZRES */
        read_screen();
        return screen_width;
    case 10:  /* VERTRES */
    case 117: /* DESKTOPVERTRES */
        read_screen();
        return screen_height;
    default:
        return 0;
    }
}

/* ---------- shcore ---------- */

intptr_t GetDpiForMonitor(void *monitor, int dpiType, unsigned *dpiX, unsigned *dpiY)
{
    *dpiX = 96;
    *dpiY = 96;
    return 0;
}

/* ---------- wininet ---------- */

BOOL InternetGetConnectedState(int *flags, int reserved)
{
    *flags = 0x02; /* INTERNET_CONNECTION_LAN */
    return 1;
}

BOOL InternetSetOption(void *internet, int option, void *buffer, int length) { return 1; }

/* ---------- msi ---------- */

int MsiEnumProducts(int index, char *productBuf) { return 259; /* ERROR_NO_MORE_ITEMS */ }
int MsiGetProductInfo(const WCHAR *product, const WCHAR *property, WCHAR *valueBuf, int *len) { return 1605; /* ERROR_UNKNOWN_PRODUCT */ }

/* ---------- shell32 ---------- */

/* An item list here is a copy of the path it was made from. */
void *ILCreateFromPathW(const WCHAR *path)
{
    size_t n = (wcs16_len(path) + 1) * sizeof(WCHAR);
    void *copy = malloc(n);
    memcpy(copy, path, n);
    return copy;
}

void ILFree(void *pidl) { free(pidl); }

int SHOpenFolderAndSelectItems(void *pidl, unsigned count, void *children, unsigned flags) { return 0; }

/* Only the Downloads folder is known: $XDG_DOWNLOAD_DIR, else ~/Downloads. */
int SHGetKnownFolderPath(const unsigned char *rfid, unsigned flags, void *token, WCHAR **path)
{
    static const unsigned char downloads[16] = { 0x90, 0xE2, 0x4D, 0x37, 0x3F, 0x12, 0x65, 0x45, 0x91, 0x64, 0x39, 0xC4, 0x92, 0x5E, 0x46, 0x7B };
    *path = NULL;
    if (memcmp(rfid, downloads, 16) != 0)
    {
        return (int)0x80070002; /* file not found */
    }
    char buf[4096];
    const char *dir = getenv("XDG_DOWNLOAD_DIR");
    if (!dir)
    {
        snprintf(buf, sizeof buf, "%s/Downloads", getenv("HOME") ? getenv("HOME") : "");
        dir = buf;
    }
    *path = utf16_from_utf8(dir);
    return 0;
}

/* ---------- kernel32: handles, processes, messages ---------- */

void *_lopen(const char *pathName, int mode)
{
    char *path = unix_path(pathName);
    int access = (mode & 3) == 1 ? O_WRONLY : (mode & 3) == 2 ? O_RDWR : O_RDONLY;
    int fd = open(path, access);
    free(path);
    return fd < 0 ? (void *)(intptr_t)-1 : (void *)(FILE_HANDLE | fd);
}

void *OpenProcess(unsigned desiredAccess, BOOL inherit, int pid)
{
    char proc[64];
    snprintf(proc, sizeof proc, "/proc/%d", pid);
    return access(proc, F_OK) == 0 ? (void *)(PROCESS_HANDLE | pid) : NULL;
}

BOOL CloseHandle(void *handle)
{
    intptr_t h = (intptr_t)handle;
    if (h > 0 && (h & FILE_HANDLE))
    {
        close((int)(h & ~FILE_HANDLE));
    }
    return 1;
}

BOOL QueryFullProcessImageName(void *process, int flags, char *exeName, int *size)
{
    intptr_t h = (intptr_t)process;
    if (h <= 0 || !(h & PROCESS_HANDLE) || *size <= 1)
    {
        return 0;
    }
    char link[64];
    snprintf(link, sizeof link, "/proc/%d/exe", (int)(h & ~PROCESS_HANDLE));
    ssize_t n = readlink(link, exeName, *size - 1);
    if (n < 0)
    {
        return 0;
    }
    exeName[n] = 0;
    *size = (int)n;
    return 1;
}

/* FORMAT_MESSAGE_ALLOCATE_BUFFER: *buffer gets a new text naming the error code. */
int FormatMessage(int flags, void **source, int messageId, int languageId, char **buffer, int size, void **args)
{
    char text[64];
    int n = snprintf(text, sizeof text, "Windows error %d", messageId);
    *buffer = strdup(text);
    return n;
}

/* ---------- kernel32: INI files ---------- */

static char *read_file(const char *path, size_t *length)
{
    FILE *f = fopen(path, "rb");
    if (!f)
    {
        *length = 0;
        return calloc(1, 1);
    }
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *data = malloc(n + 1);
    *length = fread(data, 1, n, f);
    data[*length] = 0;
    fclose(f);
    return data;
}

/* The line [start, end) with spaces and tabs trimmed from both sides. */
static void trim(const char **start, const char **end)
{
    while (*start < *end && (**start == ' ' || **start == '\t'))
    {
        (*start)++;
    }
    while (*end > *start && ((*end)[-1] == ' ' || (*end)[-1] == '\t' || (*end)[-1] == '\r'))
    {
        (*end)--;
    }
}

static int same(const char *start, const char *end, const char *name)
{
    size_t n = strlen(name);
    return (size_t)(end - start) == n && strncasecmp(start, name, n) == 0;
}

/*
 * Finds section/key in the INI text. Sets the bounds of the key's whole line and of its value
 * when found (returns 1), and always the end of the section's last line (or NULL when there is
 * no such section).
 */
static int find_key(const char *data, const char *section, const char *key,
                    const char **lineStart, const char **lineEnd, const char **valueStart, const char **valueEnd,
                    const char **sectionEnd)
{
    int inSection = 0;
    *sectionEnd = NULL;
    for (const char *p = data; *p;)
    {
        const char *eol = strchr(p, '\n');
        const char *next = eol ? eol + 1 : p + strlen(p);
        const char *s = p, *e = eol ? eol : next;
        trim(&s, &e);
        if (s < e && *s == '[')
        {
            const char *ns = s + 1, *ne = e;
            if (ne > ns && ne[-1] == ']')
            {
                ne--;
            }
            trim(&ns, &ne);
            inSection = same(ns, ne, section);
            if (inSection)
            {
                *sectionEnd = next;
            }
        }
        else if (inSection)
        {
            *sectionEnd = next;
            const char *eq = memchr(s, '=', e - s);
            if (key && eq)
            {
                const char *ks = s, *ke = eq;
                trim(&ks, &ke);
                if (same(ks, ke, key))
                {
                    const char *vs = eq + 1, *ve = e;
                    trim(&vs, &ve);
                    *lineStart = p;
                    *lineEnd = next;
                    *valueStart = vs;
                    *valueEnd = ve;
                    return 1;
                }
            }
        }
        p = next;
    }
    return 0;
}

int GetPrivateProfileString(const char *appName, const char *keyName, const char *defaultValue, char *returned, int size, const char *fileName)
{
    if (size <= 0)
    {
        return 0;
    }
    char *path = unix_path(fileName);
    size_t length;
    char *data = read_file(path, &length);
    free(path);
    const char *ls, *le, *vs, *ve, *se;
    const char *value = defaultValue ? defaultValue : "";
    size_t n = strlen(value);
    if (appName && keyName && find_key(data, appName, keyName, &ls, &le, &vs, &ve, &se))
    {
        if (ve - vs >= 2 && (*vs == '"' || *vs == '\'') && ve[-1] == *vs)
        {
            vs++;
            ve--;
        }
        value = vs;
        n = ve - vs;
    }
    if (n > (size_t)size - 1)
    {
        n = size - 1;
    }
    memcpy(returned, value, n);
    returned[n] = 0;
    free(data);
    return (int)n;
}

/* A null key removes the section, a null value removes the key. */
BOOL WritePrivateProfileString(const char *appName, const char *keyName, const char *value, const char *fileName)
{
    if (!appName)
    {
        return 0;
    }
    char *path = unix_path(fileName);
    size_t length;
    char *data = read_file(path, &length);
    const char *ls, *le, *vs, *ve, *se;
    const char *cutStart, *cutEnd;
    char *insert = NULL;
    size_t insertLength = 0;
    int found = find_key(data, appName, keyName, &ls, &le, &vs, &ve, &se);
    if (keyName && found)
    {
        cutStart = ls;
        cutEnd = le;
        if (value)
        {
            insertLength = strlen(keyName) + strlen(value) + 2;
            insert = malloc(insertLength + 1);
            snprintf(insert, insertLength + 1, "%s=%s\n", keyName, value);
        }
    }
    else if (se)
    {
        if (!keyName)
        {
            /* the section runs from its header, the last one before se, to se */
            const char *p = data, *last = NULL;
            for (; p < se;)
            {
                const char *eol = strchr(p, '\n');
                const char *next = eol ? eol + 1 : p + strlen(p);
                const char *s = p, *e = eol ? eol : next;
                trim(&s, &e);
                if (s < e && *s == '[')
                {
                    last = p;
                }
                p = next;
            }
            cutStart = last ? last : data;
            cutEnd = se;
        }
        else
        {
            cutStart = cutEnd = se;
            if (value)
            {
                int needsBreak = se > data && se[-1] != '\n';
                insertLength = strlen(keyName) + strlen(value) + 2 + needsBreak;
                insert = malloc(insertLength + 1);
                snprintf(insert, insertLength + 1, "%s%s=%s\n", needsBreak ? "\n" : "", keyName, value);
            }
        }
    }
    else
    {
        cutStart = cutEnd = data + length;
        if (keyName && value)
        {
            int needsBreak = length > 0 && data[length - 1] != '\n';
            insertLength = strlen(appName) + strlen(keyName) + strlen(value) + 5 + needsBreak;
            insert = malloc(insertLength + 1);
            snprintf(insert, insertLength + 1, "%s[%s]\n%s=%s\n", needsBreak ? "\n" : "", appName, keyName, value);
        }
    }
    FILE *f = fopen(path, "wb");
    free(path);
    if (!f)
    {
        free(data);
        free(insert);
        return 0;
    }
    fwrite(data, 1, cutStart - data, f);
    if (insert)
    {
        fwrite(insert, 1, insertLength, f);
    }
    fwrite(cutEnd, 1, data + length - cutEnd, f);
    fclose(f);
    free(data);
    free(insert);
    return 1;
}
