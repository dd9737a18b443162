/*
 * Stands in for the Windows API calls whose effect reaches windows and keys, on the X display
 * that Mono's windows live on (a window handle under Mono is the X window of its client area):
 *   RegisterHotKey / UnregisterHotKey  grab the key on the root window; a press posts WM_HOTKEY
 *                                      (wParam the id, lParam the key and modifiers) to the window;
 *                                      a key another client or another live window or id holds is
 *                                      refused.
 *   keybd_event                        presses or releases the key through the XTEST extension.
 *   AddClipboardFormatListener /       watch the CLIPBOARD selection (XFIXES); each change of its
 *   RemoveClipboardFormatListener      owner posts WM_CLIPBOARDUPDATE to the window.
 *   FlashWindowEx                      sets the urgency hint of the window's top-level window
 *                                      (FLASHW_STOP clears it).
 * A message is posted the way Mono's own PostMessage does it: a ClientMessage of type
 * _SWF_PostMessageAtom carrying hwnd, message, wParam and lParam, sent to the window. The X
 * libraries are opened with dlopen; without a display (or without XTEST / XFIXES) the calls do
 * nothing and answer as Windows would when all goes well.
 */
#include <dlfcn.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef int BOOL;
typedef unsigned long XID;

/* the parts of Xlib's event structures read or written here (LP64 layout) */
typedef struct
{
    int type;
    unsigned long serial;
    int send_event;
    void *display;
    XID window;
    XID root;
    XID subwindow;
    unsigned long time;
    int x, y, x_root, y_root;
    unsigned int state;
    unsigned int keycode;
    int same_screen;
} KeyEvent;

typedef struct
{
    int type;
    unsigned long serial;
    int send_event;
    void *display;
    XID window;
    XID message_type;
    int format;
    long l[5];
} ClientMessageEvent;

typedef union
{
    int type;
    KeyEvent key;
    ClientMessageEvent client;
    long pad[24];
} XEvent;

typedef struct
{
    int type;
    void *display;
    XID resourceid;
    unsigned long serial;
    unsigned char error_code;
} ErrorEvent;

#define KEY_PRESS 2
#define CLIENT_MESSAGE 33
#define GRAB_MODE_ASYNC 1
#define SHIFT_MASK (1 << 0)
#define LOCK_MASK (1 << 1)
#define CONTROL_MASK (1 << 2)
#define MOD1_MASK (1 << 3)
#define MOD2_MASK (1 << 4)
#define MOD4_MASK (1 << 6)
#define URGENCY_HINT (1L << 8)
#define WM_HOTKEY 0x0312
#define WM_CLIPBOARDUPDATE 0x031D

static struct
{
    void *(*OpenDisplay)(const char *);
    XID (*DefaultRootWindow)(void *);
    XID (*InternAtom)(void *, const char *, BOOL);
    unsigned char (*KeysymToKeycode)(void *, unsigned long);
    int (*GrabKey)(void *, int, unsigned, XID, BOOL, int, int);
    int (*UngrabKey)(void *, int, unsigned, XID);
    int (*Sync)(void *, BOOL);
    int (*Flush)(void *);
    int (*Pending)(void *);
    int (*NextEvent)(void *, XEvent *);
    int (*SendEvent)(void *, XID, BOOL, long, XEvent *);
    int (*QueryTree)(void *, XID, XID *, XID *, XID **, unsigned *);
    int (*GetWindowAttributes)(void *, XID, void *);
    int (*Free)(void *);
    long *(*GetWMHints)(void *, XID);
    int (*SetWMHints)(void *, XID, long *);
    int (*(*SetErrorHandler)(int (*)(void *, ErrorEvent *)))(void *, ErrorEvent *);
    int (*FakeKeyEvent)(void *, unsigned, BOOL, unsigned long);
    int (*FixesQueryExtension)(void *, int *, int *);
    void (*FixesSelectSelectionInput)(void *, XID, XID, unsigned long);
} x;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static void *display;
static XID root, post_atom, clipboard_atom;
static int fixes_event_base = -1;
static int started, failed_request;

#define MAX_ITEMS 64
static struct { void *hwnd; int id; int keycode; unsigned mask; unsigned vk; unsigned modifiers; int used; } hotkeys[MAX_ITEMS];
static void *clipboard_listeners[MAX_ITEMS];

static int (*previous_handler)(void *, ErrorEvent *);

/* Errors on this library's own connection are noted; others go to the handler Mono set. */
static int on_error(void *d, ErrorEvent *error)
{
    if (d == display)
    {
        failed_request = error->error_code;
        return 0;
    }
    return previous_handler ? previous_handler(d, error) : 0;
}

/* Posts the message; false when the window is gone (its hot keys and listening go with it). */
static int post(void *hwnd, unsigned message, long wparam, long lparam)
{
    XEvent event;
    memset(&event, 0, sizeof event);
    event.client.type = CLIENT_MESSAGE;
    event.client.window = (XID)hwnd;
    event.client.message_type = post_atom;
    event.client.format = 32;
    event.client.l[0] = (long)hwnd;
    event.client.l[1] = message;
    event.client.l[2] = wparam;
    event.client.l[3] = lparam;
    failed_request = 0;
    x.SendEvent(display, (XID)hwnd, 0, 0, &event);
    x.Sync(display, 0);
    return !failed_request;
}

static void ungrab(int i);

static volatile int listening = 1;
static pthread_t listener;

/* At exit the listening thread stops before the libraries go away. */
static void stop_listening(void)
{
    listening = 0;
    pthread_join(listener, NULL);
}

static void *listen_events(void *unused)
{
    while (listening)
    {
        pthread_mutex_lock(&lock);
        while (x.Pending(display))
        {
            XEvent event;
            x.NextEvent(display, &event);
            if (event.type == KEY_PRESS)
            {
                unsigned mask = event.key.state & (SHIFT_MASK | CONTROL_MASK | MOD1_MASK | MOD4_MASK);
                for (int i = 0; i < MAX_ITEMS; i++)
                {
                    if (hotkeys[i].used && hotkeys[i].keycode == (int)event.key.keycode && hotkeys[i].mask == mask
                        && !post(hotkeys[i].hwnd, WM_HOTKEY, hotkeys[i].id, (long)(hotkeys[i].vk << 16 | hotkeys[i].modifiers)))
                    {
                        ungrab(i);
                    }
                }
            }
            else if (fixes_event_base >= 0 && event.type == fixes_event_base)
            {
                for (int i = 0; i < MAX_ITEMS; i++)
                {
                    if (clipboard_listeners[i] && !post(clipboard_listeners[i], WM_CLIPBOARDUPDATE, 0, 0))
                    {
                        clipboard_listeners[i] = NULL;
                    }
                }
            }
        }
        pthread_mutex_unlock(&lock);
        usleep(10000);
    }
    return unused;
}

/* Opens the display and the listening thread once; false when there is no display. Call with the lock held. */
static int start(void)
{
    if (started)
    {
        return display != NULL;
    }
    started = 1;
    void *x11 = dlopen("libX11.so.6", RTLD_LAZY);
    if (!x11 || !getenv("DISPLAY"))
    {
        return 0;
    }
    x.OpenDisplay = dlsym(x11, "XOpenDisplay");
    x.DefaultRootWindow = dlsym(x11, "XDefaultRootWindow");
    x.InternAtom = dlsym(x11, "XInternAtom");
    x.KeysymToKeycode = dlsym(x11, "XKeysymToKeycode");
    x.GrabKey = dlsym(x11, "XGrabKey");
    x.UngrabKey = dlsym(x11, "XUngrabKey");
    x.Sync = dlsym(x11, "XSync");
    x.Flush = dlsym(x11, "XFlush");
    x.Pending = dlsym(x11, "XPending");
    x.NextEvent = dlsym(x11, "XNextEvent");
    x.SendEvent = dlsym(x11, "XSendEvent");
    x.QueryTree = dlsym(x11, "XQueryTree");
    x.GetWindowAttributes = dlsym(x11, "XGetWindowAttributes");
    x.Free = dlsym(x11, "XFree");
    x.GetWMHints = dlsym(x11, "XGetWMHints");
    x.SetWMHints = dlsym(x11, "XSetWMHints");
    x.SetErrorHandler = dlsym(x11, "XSetErrorHandler");
    display = x.OpenDisplay(NULL);
    if (!display)
    {
        return 0;
    }
    /* errors on this connection (a window gone meanwhile) are noted, the others handed on */
    previous_handler = x.SetErrorHandler(on_error);
    root = x.DefaultRootWindow(display);
    post_atom = x.InternAtom(display, "_SWF_PostMessageAtom", 0);
    clipboard_atom = x.InternAtom(display, "CLIPBOARD", 0);
    void *xtst = dlopen("libXtst.so.6", RTLD_LAZY);
    x.FakeKeyEvent = xtst ? dlsym(xtst, "XTestFakeKeyEvent") : NULL;
    void *xfixes = dlopen("libXfixes.so.3", RTLD_LAZY);
    x.FixesQueryExtension = xfixes ? dlsym(xfixes, "XFixesQueryExtension") : NULL;
    x.FixesSelectSelectionInput = xfixes ? dlsym(xfixes, "XFixesSelectSelectionInput") : NULL;
    int error_base;
    if (x.FixesQueryExtension && x.FixesSelectSelectionInput && x.FixesQueryExtension(display, &fixes_event_base, &error_base))
    {
        x.FixesSelectSelectionInput(display, root, clipboard_atom, 1 /* XFixesSetSelectionOwnerNotifyMask */);
    }
    else
    {
        fixes_event_base = -1;
    }
    x.Flush(display);
    if (pthread_create(&listener, NULL, listen_events, NULL) == 0)
    {
        atexit(stop_listening);
    }
    return 1;
}

/* The X key symbol of a Windows virtual-key code (letters, digits, function keys, the usual others). */
static unsigned long keysym(unsigned vk)
{
    if ((vk >= 'A' && vk <= 'Z'))
    {
        return vk - 'A' + 'a';
    }
    if ((vk >= '0' && vk <= '9') || vk == ' ')
    {
        return vk;
    }
    if (vk >= 0x70 && vk <= 0x87)
    {
        return 0xFFBE + (vk - 0x70); /* F1 ... F24 */
    }
    switch (vk)
    {
    case 0x08: return 0xFF08; /* Backspace */
    case 0x09: return 0xFF09; /* Tab */
    case 0x0D: return 0xFF0D; /* Return */
    case 0x10: case 0xA0: return 0xFFE1; /* Shift */
    case 0xA1: return 0xFFE2;
    case 0x11: case 0xA2: return 0xFFE3; /* Control */
    case 0xA3: return 0xFFE4;
    case 0x12: case 0xA4: return 0xFFE9; /* Alt */
    case 0xA5: return 0xFFEA;
    case 0x1B: return 0xFF1B; /* Escape */
    case 0x25: return 0xFF51; /* Left, Up, Right, Down */
    case 0x26: return 0xFF52;
    case 0x27: return 0xFF53;
    case 0x28: return 0xFF54;
    case 0x2E: return 0xFFFF; /* Delete */
    case 0x5B: return 0xFFEB; /* Windows key */
    default: return 0;
    }
}

static unsigned x_mask(unsigned modifiers)
{
    return (modifiers & 1 ? MOD1_MASK : 0) | (modifiers & 2 ? CONTROL_MASK : 0) | (modifiers & 4 ? SHIFT_MASK : 0) | (modifiers & 8 ? MOD4_MASK : 0);
}

/* The grab is made with and without Caps Lock and Num Lock, so the key works whatever their state. */
static const unsigned lock_masks[] = { 0, LOCK_MASK, MOD2_MASK, LOCK_MASK | MOD2_MASK };

/* Whether the window still exists (a hot key dies with the window that registered it). */
static int window_exists(void *hwnd)
{
    long attributes[64];
    failed_request = 0;
    int ok = x.GetWindowAttributes(display, (XID)hwnd, attributes);
    x.Sync(display, 0);
    return ok != 0 && !failed_request;
}

static void ungrab(int i)
{
    for (int k = 0; k < 4; k++)
    {
        x.UngrabKey(display, hotkeys[i].keycode, hotkeys[i].mask | lock_masks[k], root);
    }
    hotkeys[i].used = 0;
}

BOOL UnregisterHotKey(void *hwnd, int id)
{
    BOOL found = 0;
    pthread_mutex_lock(&lock);
    if (start())
    {
        for (int i = 0; i < MAX_ITEMS; i++)
        {
            if (hotkeys[i].used && hotkeys[i].hwnd == hwnd && hotkeys[i].id == id)
            {
                ungrab(i);
                found = 1;
            }
        }
        x.Sync(display, 0);
    }
    pthread_mutex_unlock(&lock);
    return found;
}

BOOL RegisterHotKey(void *hwnd, int id, unsigned modifiers, unsigned vk)
{
    BOOL ok = 1;
    pthread_mutex_lock(&lock);
    if (start())
    {
        unsigned long sym = keysym(vk);
        int keycode = sym ? x.KeysymToKeycode(display, sym) : 0;
        unsigned mask = x_mask(modifiers);
        int free_slot = -1;
        for (int i = 0; i < MAX_ITEMS; i++)
        {
            if (hotkeys[i].used && hotkeys[i].hwnd == hwnd && hotkeys[i].id == id)
            {
                ungrab(i);
            }
            if (hotkeys[i].used && hotkeys[i].keycode == keycode && hotkeys[i].mask == mask)
            {
                if (window_exists(hotkeys[i].hwnd))
                {
                    ok = 0; /* held by another window or id of this process */
                }
                else
                {
                    ungrab(i);
                }
            }
            if (!hotkeys[i].used && free_slot < 0)
            {
                free_slot = i;
            }
        }
        if (keycode == 0 || free_slot < 0)
        {
            ok = 0;
        }
        if (ok)
        {
            failed_request = 0;
            for (int k = 0; k < 4; k++)
            {
                x.GrabKey(display, keycode, mask | lock_masks[k], root, 0, GRAB_MODE_ASYNC, GRAB_MODE_ASYNC);
            }
            x.Sync(display, 0);
            hotkeys[free_slot].hwnd = hwnd;
            hotkeys[free_slot].id = id;
            hotkeys[free_slot].keycode = keycode;
            hotkeys[free_slot].mask = mask;
            hotkeys[free_slot].vk = vk;
            hotkeys[free_slot].modifiers = modifiers;
            hotkeys[free_slot].used = 1;
            if (failed_request)
            {
                /* BadAccess: another client holds the key */
                ungrab(free_slot);
                x.Sync(display, 0);
                ok = 0;
            }
        }
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

void keybd_event(unsigned char vk, unsigned char scan, unsigned flags, uintptr_t extra)
{
    pthread_mutex_lock(&lock);
    if (start() && x.FakeKeyEvent)
    {
        unsigned long sym = keysym(vk);
        int keycode = sym ? x.KeysymToKeycode(display, sym) : 0;
        if (keycode)
        {
            x.FakeKeyEvent(display, keycode, !(flags & 2 /* KEYEVENTF_KEYUP */), 0);
            x.Flush(display);
        }
    }
    pthread_mutex_unlock(&lock);
}

static BOOL set_clipboard_listener(void *hwnd, int add)
{
    pthread_mutex_lock(&lock);
    if (start())
    {
        for (int i = 0; i < MAX_ITEMS; i++)
        {
            if (clipboard_listeners[i] == hwnd)
            {
                clipboard_listeners[i] = NULL;
            }
        }
        for (int i = 0; add && i < MAX_ITEMS; i++)
        {
            if (!clipboard_listeners[i])
            {
                clipboard_listeners[i] = hwnd;
                break;
            }
        }
    }
    pthread_mutex_unlock(&lock);
    return 1;
}

BOOL AddClipboardFormatListener(void *hwnd) { return set_clipboard_listener(hwnd, 1); }
BOOL RemoveClipboardFormatListener(void *hwnd) { return set_clipboard_listener(hwnd, 0); }

/* FLASHWINFO: cbSize, hwnd, dwFlags, uCount, dwTimeout */
typedef struct { unsigned size; void *hwnd; unsigned flags; unsigned count; unsigned timeout; } FlashInfo;

BOOL FlashWindowEx(FlashInfo *info)
{
    pthread_mutex_lock(&lock);
    if (start() && info && info->hwnd)
    {
        /* the top-level window: the ancestor whose parent is the root */
        XID window = (XID)info->hwnd, parent = 0, root_return, *children;
        unsigned count;
        while (x.QueryTree(display, window, &root_return, &parent, &children, &count))
        {
            if (children)
            {
                x.Free(children);
            }
            if (!parent || parent == root)
            {
                break;
            }
            window = parent;
        }
        long *hints = x.GetWMHints(display, window);
        long empty[9] = { 0 };
        long *set = hints ? hints : empty;
        set[0] = info->flags ? set[0] | URGENCY_HINT : set[0] & ~URGENCY_HINT;
        x.SetWMHints(display, window, set);
        if (hints)
        {
            x.Free(hints);
        }
        x.Sync(display, 0);
    }
    pthread_mutex_unlock(&lock);
    return 1;
}
