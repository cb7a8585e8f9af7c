// Stands in for Unity's audio: AudioClip, AudioSource (play state on the frame clock) and AudioListener.
using Stubs;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
	}

	// Nothing is heard; isPlaying runs from Play until the clip's length (over pitch) has passed.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, minDistance = 1, maxDistance = 500, panLevel = 1, spread, dopplerLevel = 1;
		public bool loop, playOnAwake = true;
		public AudioRolloffMode rolloffMode;

		// Clock time at which the clip's start is (or was) heard; paused keeps the clip position.
		float _start, _pausedAt;
		bool _playing, _paused;

		float Position => (Engine.Now - _start) * pitch;
		public bool isPlaying => _playing && clip != null && (loop || Position < clip.length);

		// A source on an inactive object or disabled does not play, as in Unity.
		public void Play()
		{
			if (!gameObject.activeInHierarchy || !enabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
			_start = Engine.Now - (_paused ? _pausedAt / pitch : 0);
			_playing = true;
			_paused = false;
		}

		public void PlayDelayed(float delay)
		{
			Play();
			_start = Engine.Now + delay;
		}

		public void Pause()
		{
			if (isPlaying) { _pausedAt = Position; _paused = true; }
			_playing = false;
		}

		public void Stop() => _playing = _paused = false;

		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		void OnDisable() => Stop();
	}
}
