/* Stand-in for user32.dll, the Windows window manager, under Mono on Linux (libuser32.so).
   Exports only the entry points that a program's start or a job's run reaches here; each answers as a
   Windows desktop with no other windows and no other processes would. */

int SetProcessDPIAware(void)
{
    return 1;
}

/* The driver parents its invoke window to the message-only parent: there is no such parent here. */
void *SetParent(void *child, void *newParent)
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
