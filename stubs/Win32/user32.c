/* Stand-in for user32.dll, the Windows window manager, under Mono on Linux (libuser32.so).
   Exports only the entry points that a program's start or a job's run reaches here; each answers as a
   Windows desktop with no other windows and no other processes would. */

#include <stdlib.h>
#include <string.h>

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
