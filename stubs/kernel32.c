/*
 * Stand-in for the two Windows Kernel32.dll calls that src/PerformanceCounter.cs makes, for Mono
 * on Linux, where there is no Kernel32. The build compiles it into libkernel32.so beside the exe
 * and src/App.config maps Kernel32.dll to it. The counter is the monotonic clock in nanoseconds,
 * so the frequency is 1e9 counts per second. Both return 1 (TRUE) as the Windows calls do.
 */
#include <stdint.h>
#include <time.h>

int QueryPerformanceCounter(int64_t *count)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	*count = (int64_t)ts.tv_sec * 1000000000LL + ts.tv_nsec;
	return 1;
}

int QueryPerformanceFrequency(int64_t *frequency)
{
	*frequency = 1000000000LL;
	return 1;
}
