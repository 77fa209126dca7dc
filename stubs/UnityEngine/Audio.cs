// Part of the stand-in for the Unity engine (stubs/UnityEngine): audio state (AudioClip, AudioSource); no sound is made.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }

		AudioClip() { }

		// A blank clip.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c.samples = lengthSamples;
			c.frequency = frequency;
			return c;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float panStereo;
		[NonSerialized] bool playing;
		[NonSerialized] int position;   // at startTime
		[NonSerialized] float startTime;

		public bool isPlaying { get { return playing; } }

		// Advances with real time while playing, looping over the clip.
		public int timeSamples
		{
			get
			{
				if (!playing || clip == null) return position;
				long s = position + (long)((Time.unscaledTime - startTime) * clip.frequency);
				return (int)(clip.samples > 0 ? s % clip.samples : s);
			}
			set { position = value; startTime = Time.unscaledTime; }
		}

		public void Play() { timeSamples = timeSamples; playing = true; }
		public void Pause() { timeSamples = timeSamples; playing = false; }
		public void Stop() { playing = false; timeSamples = 0; }
		// No sound is made, and a one-shot leaves no state behind.
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
	}
}
