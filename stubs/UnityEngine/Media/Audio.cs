// Stand-in for the Unity engine (not rebuilt): AudioSource, AudioClip and the audio mixer
// (UnityEngine.Audio). Nothing is heard: sources keep their clip and play state, mixers keep their values.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		float clipLength;

		public float length { get { return clipLength; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public bool mute;

		bool playing, paused;

		public bool isPlaying { get { return playing; } }

		public void Play() { playing = true; paused = false; }
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { playing = paused = false; }
		public void Pause() { paused = paused || playing; playing = false; }
		public void UnPause() { playing = playing || paused; paused = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
		public void TransitionTo(float timeToReach)
		{
		}
	}

	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();

		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
	}
}
