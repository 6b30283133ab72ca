/* Stand-in for user32.dll, the Windows window manager, under Mono on Linux (libuser32.so).
   Exports only the entry points that a program's start or a job's run reaches here; each answers as a
   Windows desktop with no other windows (but the ones this process creates) and no other processes would. */

#include <errno.h>
#include <pthread.h>
#include <stdlib.h>
#include <stdint.h>
#include <string.h>
#include <sys/syscall.h>
#include <unistd.h>

int SetProcessDPIAware(void)
{
    return 1;
}

/* The driver parents its invoke window to the message-only parent: there is no such parent here. */
void *SetParent(void *child, void *newParent)
{
    return 0;
}

/* the desktop window, the only window there is (the handle Windows gives its desktop) */
#define DESKTOP_WINDOW ((void *)0x10010)

void *GetDesktopWindow(void)
{
    return DESKTOP_WINDOW;
}

/* Windows this process creates through RegisterClassExW and CreateWindowExW: class, parent, thread and process
   (no message reaches their window procedures). No other window exists besides the desktop. */
typedef struct
{
    unsigned int cbSize, style;
    void *lpfnWndProc;
    int cbClsExtra, cbWndExtra;
    void *hInstance, *hIcon, *hCursor, *hbrBackground;
    const unsigned short *lpszMenuName, *lpszClassName;
    void *hIconSm;
} WNDCLASSEXW;

static unsigned short *class_names[256];
static int class_count;
static struct { int class_index; void *parent; unsigned int thread; int alive; } windows[1024];
static int window_count;
static pthread_mutex_t windows_lock = PTHREAD_MUTEX_INITIALIZER;

#define WINDOW_HANDLE(i) ((void *)(intptr_t)(0x30002 + 2 * (i)))

static int same_name(const unsigned short *a, const unsigned short *b);

static int find_class(const unsigned short *name)
{
    int i;
    for (i = 0; i < class_count; i++)
        if (same_name(class_names[i], name))
            return i;
    return -1;
}

static int find_window(void *hwnd)
{
    intptr_t i = ((intptr_t)hwnd - 0x30002) / 2;
    return (intptr_t)hwnd >= 0x30002 && i < window_count && WINDOW_HANDLE(i) == hwnd && windows[i].alive ? (int)i : -1;
}

/* ERROR_CLASS_ALREADY_EXISTS for a name registered before */
unsigned short RegisterClassExW(const WNDCLASSEXW *wc)
{
    int len, atom = 0;
    pthread_mutex_lock(&windows_lock);
    if (find_class(wc->lpszClassName) >= 0)
        errno = 1410;
    else if (class_count < 256) {
        for (len = 0; wc->lpszClassName[len]; len++)
            ;
        class_names[class_count] = malloc((len + 1) * sizeof(unsigned short));
        memcpy(class_names[class_count], wc->lpszClassName, (len + 1) * sizeof(unsigned short));
        atom = 0xC000 + class_count++;
    }
    pthread_mutex_unlock(&windows_lock);
    return (unsigned short)atom;
}

/* ERROR_CANNOT_FIND_WND_CLASS for a class not registered by name */
void *CreateWindowExW(unsigned int exStyle, const unsigned short *className, const unsigned short *windowName,
                      unsigned int style, int x, int y, int width, int height, void *parent, void *menu,
                      void *instance, void *param)
{
    int c;
    void *hwnd = 0;
    pthread_mutex_lock(&windows_lock);
    c = (uintptr_t)className > 0xFFFF ? find_class(className) : -1;
    if (c < 0)
        errno = 1407;
    else if (window_count < 1024) {
        windows[window_count].class_index = c;
        windows[window_count].parent = parent == DESKTOP_WINDOW ? 0 : parent;
        windows[window_count].thread = (unsigned int)syscall(SYS_gettid);
        windows[window_count].alive = 1;
        hwnd = WINDOW_HANDLE(window_count++);
    }
    pthread_mutex_unlock(&windows_lock);
    return hwnd;
}

/* ERROR_INVALID_WINDOW_HANDLE for a window that is not there */
int DestroyWindow(void *hwnd)
{
    int i;
    pthread_mutex_lock(&windows_lock);
    i = find_window(hwnd);
    if (i >= 0)
        windows[i].alive = 0;
    else
        errno = 1400;
    pthread_mutex_unlock(&windows_lock);
    return i >= 0;
}

int IsWindow(void *hwnd)
{
    return hwnd == DESKTOP_WINDOW || find_window(hwnd) >= 0;
}

/* the first child (GW_CHILD) and the next sibling (GW_HWNDNEXT) among the created windows; no other relation */
void *GetWindow(void *hwnd, unsigned int cmd)
{
    void *parent;
    int i, from;
    if (cmd == 5) {
        parent = hwnd == DESKTOP_WINDOW ? 0 : hwnd;
        from = 0;
    } else if (cmd == 2 && (from = find_window(hwnd)) >= 0) {
        parent = windows[from++].parent;
    } else
        return 0;
    for (i = from; i < window_count; i++)
        if (windows[i].alive && windows[i].parent == parent)
            return WINDOW_HANDLE(i);
    return 0;
}

/* the class name as the caller's narrow (UTF-8) string; the desktop's class is "#32769" */
int GetClassName(void *hwnd, char *name, int size)
{
    static const unsigned short desktop[] = { '#', '3', '2', '7', '6', '9', 0 };
    const unsigned short *wide = hwnd == DESKTOP_WINDOW ? desktop : 0;
    int i = find_window(hwnd), n;
    if (i >= 0)
        wide = class_names[windows[i].class_index];
    if (!wide || size <= 0) {
        errno = 1400;
        return 0;
    }
    for (n = 0; wide[n] && n < size - 1; n++)
        name[n] = wide[n] < 128 ? (char)wide[n] : '?';
    name[n] = 0;
    return n;
}

/* the thread that created the window and this process; 0 for the desktop (its owner is no process here) */
unsigned int GetWindowThreadProcessId(void *hwnd, unsigned int *processId)
{
    int i = find_window(hwnd);
    if (processId)
        *processId = i >= 0 ? (unsigned int)getpid() : 0;
    return i >= 0 ? windows[i].thread : 0;
}

/* Synthesized input is accepted; no window is there to receive it. */
unsigned int SendInput(unsigned int count, void *inputs, int size)
{
    return count;
}

/* No keyboard layout is loaded: no translation. */
unsigned int MapVirtualKey(unsigned int code, unsigned int mapType)
{
    return 0;
}

/* registered message ids (0xC000..0xFFFF), one per distinct UTF-16 name, as Windows hands them out */
static unsigned short *registered_names[0x4000];
static int registered_count;

static int same_name(const unsigned short *a, const unsigned short *b)
{
    while (*a && *a == *b) {
        a++;
        b++;
    }
    return *a == *b;
}

unsigned int RegisterWindowMessageW(const unsigned short *name)
{
    int i, len;

    if (name == 0 || *name == 0)
        return 0;
    for (i = 0; i < registered_count; i++)
        if (same_name(registered_names[i], name))
            return 0xC000 + i;
    if (registered_count == 0x4000)
        return 0;
    for (len = 0; name[len]; len++)
        ;
    registered_names[registered_count] = malloc((len + 1) * sizeof *name);
    memcpy(registered_names[registered_count], name, (len + 1) * sizeof *name);
    return 0xC000 + registered_count++;
}

/* Messages to the windows of this process (Mono's own windows here) go unanswered: 0, as for a message
   the window does not handle. */
long SendMessageW(void *hwnd, unsigned int msg, void *wParam, void *lParam)
{
    return 0;
}

long SendMessage(void *hwnd, unsigned int msg, void *wParam, void *lParam)
{
    return 0;
}

/* Low-level input hooks: the hook is installed, but no input reaches it, since no device reports through this
   desktop. The hook thread's message loop receives the messages posted to it (WM_QUIT ends it). */
void *SetWindowsHookEx(int idHook, void *proc, void *module, unsigned int threadId)
{
    static long next_hook = 0x20000;
    return (void *)__sync_add_and_fetch(&next_hook, 4);
}

int UnhookWindowsHookEx(void *hook)
{
    return 1;
}

void *CallNextHookEx(void *hook, int code, void *wParam, void *lParam)
{
    return 0;
}

typedef struct
{
    void *hwnd;
    unsigned int message;
    void *wParam;
    void *lParam;
    unsigned int time;
    int x;
    int y;
} MSG;

#define WM_QUIT 0x0012

/* messages posted to threads, in order; a thread's id is the system's (as the kernel32 stand-in gives it) */
static struct { unsigned int thread; MSG msg; } posted[256];
static int posted_count;
static pthread_mutex_t posted_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t posted_changed = PTHREAD_COND_INITIALIZER;

int PostThreadMessage(unsigned int threadId, unsigned int message, void *wParam, void *lParam)
{
    int ok = 0;
    pthread_mutex_lock(&posted_lock);
    if (posted_count < 256)
    {
        memset(&posted[posted_count], 0, sizeof posted[0]);
        posted[posted_count].thread = threadId;
        posted[posted_count].msg.message = message;
        posted[posted_count].msg.wParam = wParam;
        posted[posted_count].msg.lParam = lParam;
        posted_count++;
        ok = 1;
        pthread_cond_broadcast(&posted_changed);
    }
    pthread_mutex_unlock(&posted_lock);
    return ok;
}

/* waits for the next message posted to the calling thread; 0 for WM_QUIT */
int GetMessage(MSG *msg, void *hwnd, unsigned int filterMin, unsigned int filterMax)
{
    unsigned int self = (unsigned int)syscall(SYS_gettid);
    int i;
    pthread_mutex_lock(&posted_lock);
    for (;;)
    {
        for (i = 0; i < posted_count; i++)
        {
            if (posted[i].thread != self)
                continue;
            *msg = posted[i].msg;
            memmove(&posted[i], &posted[i + 1], (posted_count - i - 1) * sizeof posted[0]);
            posted_count--;
            pthread_mutex_unlock(&posted_lock);
            return msg->message != WM_QUIT;
        }
        pthread_cond_wait(&posted_changed, &posted_lock);
    }
}

int TranslateMessage(const MSG *msg)
{
    return 0;
}

/* thread messages have no window to go to */
long DispatchMessage(const MSG *msg)
{
    return 0;
}
