/* Stand-in for user32.dll, the Windows window manager, under Mono on Linux (libuser32.so).
   Exports only the entry points that a program's start or a job's run reaches here; each answers as a
   Windows desktop with no other windows and no other processes would. */

int SetProcessDPIAware(void)
{
    return 1;
}
