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

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.clipLength = frequency > 0 ? (float)lengthSamples / frequency : 0f;
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public float time;

		bool playing, paused;

		public bool isPlaying { get { return playing; } }

		// The host's and tests' view of the last PlayOneShot call.
		public AudioClip LastOneShot { get; private set; }

		public void Play() { playing = true; paused = false; time = 0f; }
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { playing = paused = false; time = 0f; }
		public void Pause() { paused = paused || playing; playing = false; }
		public void UnPause() { playing = playing || paused; paused = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { LastOneShot = clip; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
		public AudioMixer audioMixer { get; internal set; }

		// Records itself as the mixer's current snapshot.
		public void TransitionTo(float timeToReach)
		{
			if (audioMixer != null)
				audioMixer.CurrentSnapshot = this;
		}
	}

	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		readonly List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();

		// The snapshot last transitioned to.
		public AudioMixerSnapshot CurrentSnapshot { get; internal set; }

		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }

		// The host's hook: give the mixer a snapshot.
		public AudioMixerSnapshot AddSnapshot(string name)
		{
			AudioMixerSnapshot snapshot = new AudioMixerSnapshot();
			snapshot.name = name;
			snapshot.audioMixer = this;
			snapshots.Add(snapshot);
			return snapshot;
		}

		public AudioMixerSnapshot FindSnapshot(string name) { return snapshots.Find(s => s.name == name); }
	}
}
