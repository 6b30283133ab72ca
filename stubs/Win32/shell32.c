/* Stand-in for shell32.dll, the Windows shell, under Mono on Linux (libshell32.so).
   Exports only the entry points that a program's start or a job's run reaches here. */

/* The taskbar groups windows by this id; there is no taskbar here: accepted (S_OK). */
int SetCurrentProcessExplicitAppUserModelID(const unsigned short *appId)
{
    return 0;
}
