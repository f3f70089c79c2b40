// Stand-in for the Unity engine's Time (plain, not the engine): game time advances only as the host runs frames.
namespace UnityEngine
{
	public static class Time
	{
		internal static double now, fixedNow, unscaledNow;
		static float frameDelta, unscaledFrameDelta;
		static bool inFixed;

		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime => 0.02f;
		public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta;
		public static float unscaledDeltaTime => unscaledFrameDelta;
		public static float time => (float)(inFixed ? fixedNow : now);
		internal static int frameCount;

		internal static void BeginFrame(float unscaled)
		{
			unscaledFrameDelta = unscaled;
			frameDelta = unscaled * timeScale;
			now += frameDelta;
			unscaledNow += unscaled;
			frameCount++;
		}

		// Next fixed step due by scaled time; while it runs, deltaTime is fixedDeltaTime.
		internal static bool NextFixedStep()
		{
			inFixed = fixedNow + fixedDeltaTime <= now + 1e-7;
			if (inFixed)
				fixedNow += fixedDeltaTime;
			return inFixed;
		}

		internal static void Reset()
		{
			now = fixedNow = unscaledNow = 0;
			frameDelta = unscaledFrameDelta = 0;
			inFixed = false;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
