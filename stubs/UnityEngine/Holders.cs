// Stand-in for the Unity engine's plain holders (not the engine): camera, particles, flares, textures,
// materials, wheel colliders, screen, application and the debug log. Nothing is drawn.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f;
		public bool orthographic;

		// World point to pixels (x, y from the bottom left) and depth along the camera's view.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = orthographic ? orthographicSize : v.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float w = Screen.width, ht = Screen.height;
			return new Vector3((v.x / (h * w / ht) * 0.5f + 0.5f) * w, (v.y / h * 0.5f + 0.5f) * ht, v.z);
		}
	}

	public class ParticleSystem : Component
	{
		bool playing;
		float started;
		public bool isPlaying => playing;
		public float time => Time.time - started; // since the last Play
		public void Play() { playing = true; started = Time.time; }
		public void Stop() => playing = false;
	}

	public class LensFlare : Behaviour { }

	public class WheelCollider : Component { }

	public class Texture : Object { }

	public class RenderTexture : Texture { }

	public class Material : Object { }

	public static class Screen
	{
		public static int width => 1920;
		public static int height => 1080;
		public static float dpi => 320f;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Application
	{
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string identifier => "com.example.truckdelivery";
		public static void OpenURL(string url) => EngineHost.Say("open: " + url);
		public static void Quit()
		{
			EngineHost.QuitRequested = true;
			EngineHost.Say("quit");
		}
	}

	// Written to standard error, so that the host's own lines on standard output stay clean.
	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
	}
}
