/*
 * Plays, pauses and resumes one AudioSource per SoundList entry, picked by the entry's position in
 * Sounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
	public enum SoundList
	{
		MenuMusic,
		SirenStinger,
		SirenWail,
		SirenYelp,
		WaterSplash
	}

	public static SoundManager Instance;
	public List<AudioSource> Sounds = new List<AudioSource>(); // One per SoundList entry, in its order

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	/// <summary>
	/// Volume, pitch and loop are set on every call, so a later call with defaults undoes earlier
	/// values.
	/// </summary>
	public void PlaySound(SoundList Sound, float Volume = 1, float Pitch = 1, bool Loop = false)
	{
		AudioSource Source = Sounds[(int)Sound];
		Source.volume = Volume;
		Source.pitch = Pitch;
		Source.loop = Loop;
		Source.Play();
	}

	public void PauseSound(SoundList Sound)
	{
		Sounds[(int)Sound].Pause();
	}

	public void UnPauseSound(SoundList Sound)
	{
		Sounds[(int)Sound].UnPause();
	}
}
