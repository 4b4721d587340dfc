/*
 * Named stopwatch for timing code: start resets and runs it, check reads elapsed milliseconds
 * while it runs, and stopAndLog stops it and logs the time as a warning.
 */
using System.Diagnostics;

namespace ni.time
{
	public class TimeWatcher
	{
		private readonly string myName;
		private readonly Stopwatch myStopwatch = new Stopwatch();

		public TimeWatcher(string name)
		{
			myName = name;
		}

		public void start()
		{
			myStopwatch.Reset();
			myStopwatch.Start();
		}

		public float check()
		{
			return (float)myStopwatch.Elapsed.TotalMilliseconds;
		}

		public float stopAndLog(string label)
		{
			myStopwatch.Stop();
			float elapsed = check();
			log.warn("TimeWatcher " + myName + ": " + label + " took " + elapsed.ToString("0.###") + " ms");
			return elapsed;
		}
	}
}
