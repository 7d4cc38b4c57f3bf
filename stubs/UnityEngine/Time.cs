// Stand-in for UnityEngine.Time (Unity engine). Time moves only when PlayerLoop runs a frame, by a
// fixed step (captureDeltaTime), so waits need no real time and runs are repeatable.
namespace UnityEngine
{
	public static class Time
	{
		public static float captureDeltaTime = 1f / 30f;

		public static float timeScale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = captureDeltaTime;
			deltaTime = captureDeltaTime * timeScale;
			time += deltaTime;
			unscaledTime += unscaledDeltaTime;
			realtimeSinceStartup += unscaledDeltaTime;
		}

		internal static void ResetClock()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
