/* Stand-in for user32.dll, the Windows window manager, under Mono on Linux (libuser32.so).
   Exports only the entry points that a program's start or a job's run reaches here; each answers as a
   Windows desktop with no other windows and no other processes would. */

#include <pthread.h>
#include <stdlib.h>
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

/* no window exists besides the desktop */
int IsWindow(void *hwnd)
{
    return hwnd == DESKTOP_WINDOW;
}

/* related windows (child, next, owner, ...): the desktop has no top-level windows */
void *GetWindow(void *hwnd, unsigned int cmd)
{
    return 0;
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
