/* Stand-in for kernel32.dll, the Windows base services, under Mono on Linux (libkernel32.so; the calling
   assemblies' .dll.config maps kernel32.dll to it, since Mono's own config maps it elsewhere).
   Exports only the entry points that a program's start or a job's run reaches here; each answers as a
   Windows desktop with no other windows and no other processes would. */

#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/syscall.h>
#include <sys/un.h>
#include <unistd.h>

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

/* Named pipes: the client end of "\\.\pipe\NAME" is the Unix socket through which .NET's pipe server serves NAME
   here ($TMPDIR or /tmp, "CoreFxPipe_NAME"); the handle is the socket. No other file is opened (ERROR_FILE_NOT_FOUND). */
void *CreateFileW(const unsigned short *name, unsigned int access, unsigned int share, void *security,
                  unsigned int disposition, unsigned int flags, void *templateFile)
{
    static const char prefix[] = "\\\\.\\pipe\\";
    char pipe[200];
    struct sockaddr_un address;
    const char *tmp = getenv("TMPDIR");
    size_t i;
    int fd;

    for (i = 0; name[i] && i < sizeof pipe - 1; i++)
        pipe[i] = name[i] < 128 ? (char)name[i] : '_';
    pipe[i] = 0;
    errno = 2;
    if (strncmp(pipe, prefix, sizeof prefix - 1) != 0)
        return (void *)-1;
    memset(&address, 0, sizeof address);
    address.sun_family = AF_UNIX;
    snprintf(address.sun_path, sizeof address.sun_path, "%s/CoreFxPipe_%s",
             tmp && *tmp ? tmp : "/tmp", pipe + sizeof prefix - 1);
    fd = socket(AF_UNIX, SOCK_STREAM, 0);
    if (fd < 0)
        return (void *)-1;
    if (connect(fd, (struct sockaddr *)&address, sizeof address) != 0) {
        close(fd);
        errno = 2;
        return (void *)-1;
    }
    return (void *)(intptr_t)fd;
}

int ReadFile(void *file, void *buffer, int count, int *read, void *overlapped)
{
    ssize_t n = recv((int)(intptr_t)file, buffer, count, 0);
    if (n < 0)
        return 0;
    *read = (int)n;
    return 1;
}

int WriteFile(void *file, const void *buffer, int count, int *written, void *overlapped)
{
    int done = 0;
    while (done < count) {
        ssize_t n = send((int)(intptr_t)file, (const char *)buffer + done, count - done, MSG_NOSIGNAL);
        if (n <= 0)
            return 0;
        done += (int)n;
    }
    *written = done;
    return 1;
}

/* only the pipe handles above are closed (the standard streams and the pseudo-handles are left alone) */
int CloseHandle(void *handle)
{
    intptr_t fd = (intptr_t)handle;
    return fd > 2 && close((int)fd) == 0;
}

/* the calling thread's id: the system's id of the thread (the user32 stand-in's thread messages use the same) */
unsigned int GetCurrentThreadId(void)
{
    return (unsigned int)syscall(SYS_gettid);
}

/* the program's own module (null name): the base address Windows loads a program at; no other module is loaded */
void *GetModuleHandle(const unsigned short *name)
{
    return name ? 0 : (void *)0x400000;
}
