// Stand-in for the Unity engine's audio (plain, not the engine): sources keep their state, nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public float volume = 1f, pitch = 1f;
		public bool loop;
		bool playing, paused;

		public bool isPlaying => playing && !paused;
		public void Play() { playing = true; paused = false; }
		public void Stop() { playing = paused = false; }
		public void Pause() => paused = playing;
		public void UnPause() => paused = false;
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		public bool SetFloat(string name, float value)
		{
			values[name] = value;
			return true;
		}
		public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
	}
}
