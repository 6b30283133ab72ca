/* Stand-in for kernel32.dll, the Windows base services, under Mono on Linux (libkernel32.so; the calling
   assemblies' .dll.config maps kernel32.dll to it, since Mono's own config maps it elsewhere).
   Exports only the entry points that a program's start or a job's run reaches here; each answers as a
   Windows desktop with no other windows and no other processes would. */

#include <errno.h>
#include <string.h>

/* OSVERSIONINFOEX (narrow or wide strings: the caller's dwOSVersionInfoSize tells): a fixed Windows 10
   workstation, version 10.0.19045, no service pack */
int GetVersionExW(void *info)
{
    unsigned char *p = info;
    int head[5] = { 0, 10, 0, 19045, 2 };

    memcpy(&head[0], p, sizeof head[0]);
    memset(p, 0, head[0]);
    memcpy(p, head, sizeof head);
    if (head[0] >= 156)
        p[head[0] - 2] = 1; /* wProductType: VER_NT_WORKSTATION */
    return 1;
}

int SetConsoleCtrlHandler(void *handler, int add)
{
    return 1;
}

/* the pseudo-handle of the current process */
void *GetCurrentProcess(void)
{
    return (void *)-1;
}

/* no other process can be opened */
void *OpenProcess(unsigned int access, int inherit, unsigned int processId)
{
    return 0;
}

/* a 64-bit process on a 64-bit Windows; no handle but the current process's answers */
int IsWow64Process(void *process, int *wow64)
{
    if (process != (void *)-1)
        return 0;
    *wow64 = 0;
    return 1;
}

/* no native library other than the system's exists: the module is not found (ERROR_MOD_NOT_FOUND) */
void *LoadLibraryW(const unsigned short *name)
{
    errno = 126;
    return 0;
}
