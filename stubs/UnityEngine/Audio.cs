// Stand-in for the Unity engine: AudioClip and AudioSource (playing state only, no sound). Not the real engine.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		bool playing, paused;

		public AudioClip clip;
		public bool mute;
		public float pitch = 1;
		public bool playOnAwake = true;
		public float volume = 1;
		public bool loop;
		public float time;
		// The last clip given to PlayOneShot (for tests).
		public AudioClip lastOneShot;

		// Ends at the clip's end unless it loops.
		public bool isPlaying { get { return playing && !paused; } }

		public void Play()
		{
			if (clip == null)
				return;
			if (!paused)
				time = 0;
			playing = true;
			paused = false;
		}
		public void Stop() { playing = paused = false; time = 0; }
		public void Pause() { if (playing) paused = true; }
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }

		internal override void OnAwake()
		{
			if (playOnAwake && clip != null)
				Play();
		}

		internal override void Cloned() { Stop(); }

		internal void Advance(float dt)
		{
			if (!isPlaying)
				return;
			time += dt * Mathf.Abs(pitch);
			if (time < clip.length)
				return;
			if (loop && clip.length > 0)
				time %= clip.length;
			else
				Stop();
		}
	}
}
