/*
 * Wraps the Windows high-resolution counter and converts its ticks to milliseconds. The
 * ticks-to-milliseconds factor is computed once, on the first call.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace QuadSequencer {
	public static class PerformanceCounter {
		[DllImport("Kernel32.dll")]
		public static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

		[DllImport("Kernel32.dll")]
		public static extern bool QueryPerformanceFrequency(out long lpFrequency);

		private static bool RateSet = false;
		private static double RateFac;

		public static long Milliseconds() {
			long c;
			PerformanceCounter.QueryPerformanceCounter(out c);
			
			if (!RateSet) {
				long f;
				QueryPerformanceFrequency(out f);
				// For a frequency of 10,000,000 ticks per second, the factor is 0.0001 ms per
				// tick.
				RateFac = (1000.0 / f);
				RateSet = true;
			}
			
			return (long) (c * RateFac);
		}
	}
}
