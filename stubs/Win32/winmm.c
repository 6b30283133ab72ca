/* Stand-in for winmm.dll, the Windows multimedia timer API, under Mono on Linux (libwinmm.so).
   Exports only the entry points that a job's run reaches here. */

/* Sleeps here are as fine as the Linux timer gives them; the request for a 1 ms period succeeds (TIMERR_NOERROR). */
unsigned int timeBeginPeriod(unsigned int period)
{
    return 0;
}
