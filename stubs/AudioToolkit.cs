// Stand-in for the audio toolkit: nothing is heard; each sound asked for is recorded for the host.
using System.Collections.Generic;
using UnityEngine;

public class AudioSource
{
	public float pitch = 1f;
}

public class AudioObject
{
	public AudioSource audio = new AudioSource();
	/// <summary>The pitch factor for a shift in semitones.</summary>
	public static float TransformPitch(float semitones) { return Mathf.Pow(2f, semitones / 12f); }
}

public static class AudioController
{
	// The sounds played since the host last read them.
	public static readonly List<string> played = new List<string>();
	public static AudioObject Play(string audioID)
	{
		played.Add(audioID);
		return new AudioObject();
	}
}
