/*
 * Keeps two clocks that _system_setTime advances: real time adds each clamped step, and gameplay
 * time adds the step times the gameplay multiplier and stands still while paused. Callers choose
 * which clock, or which last delta, to read through the isGameplayTime flag.
 */
namespace ni.time
{
	public static class TimeManager
	{
		private static float mySystemTime;
		private static bool myHasSystemTime;

		private static float myRealtime;
		private static float myGameplayTime;

		private static float myDeltaTime;
		private static float myGameplayDeltaTime;

		private static float myMultForGameplay = 1f;
		private static bool myIsPaused;

		public static bool isPaused
		{
			get
			{
				return myIsPaused;
			}
		}

		public static float deltaTime
		{
			get
			{
				return myDeltaTime;
			}
		}

		public static void setPause(bool pause)
		{
			// Setting the current state again fires no event.
			if (myIsPaused == pause)
			{
				return;
			}

			myIsPaused = pause;
			Core.eventRouter.fireEvent(new GameplayPauseEvent(pause));
		}

		public static void setMultForGameplay(float mult)
		{
			// Negative multipliers clamp to 0, which freezes gameplay time like a pause but
			// without a pause event.
			if (mult < 0f)
			{
				mult = 0f;
			}
			myMultForGameplay = mult;
		}

		public static float getMultForGameplay()
		{
			return myMultForGameplay;
		}

		public static float getRealtimeSinceStartup(bool isGameplayTime)
		{
			return isGameplayTime ? myGameplayTime : myRealtime;
		}

		public static float getDeltaTime(bool isGameplayTime)
		{
			return isGameplayTime ? myGameplayDeltaTime : myDeltaTime;
		}

		public static void _system_setTime(float systemTime)
		{
			// The first call has no previous time, so the whole value counts as the step: a first
			// call with 0.5 gives a delta of 0.5, and a next call with 0.52 gives 0.02.
			float delta = myHasSystemTime ? systemTime - mySystemTime : systemTime;
			// A system time that goes backwards adds nothing instead of moving the clocks back.
			if (delta < 0f)
			{
				delta = 0f;
			}

			mySystemTime = systemTime;
			myHasSystemTime = true;

			myDeltaTime = delta;
			myRealtime += delta;

			if (myIsPaused)
			{
				// While paused, real time still advances and only gameplay time stops.
				myGameplayDeltaTime = 0f;
			}
			else
			{
				myGameplayDeltaTime = delta * myMultForGameplay;
				myGameplayTime += myGameplayDeltaTime;
			}
		}

		public static void _system_resetTime(float systemTime)
		{
			// Moves the reference point without adding elapsed time, so the next _system_setTime
			// measures from here; the accumulated totals stay.
			mySystemTime = systemTime;
			myHasSystemTime = true;
			myDeltaTime = 0f;
			myGameplayDeltaTime = 0f;
		}
	}
}
