/*
 * Fades the global AudioListener volume linearly to zero over a duration measured in real time,
 * using a temporary singleton GameObject. Fade records the volume from before the first fade in
 * DefVolume. Update scales that volume down, and the object destroys itself near zero. The
 * listener then stays silent until ResetNormalVolume restores the saved volume.
 */
using UnityEngine;

namespace SoundEngine {
	public class SoundFader : MonoBehaviour {
		private const string OwnName = "SoundFader";
		
		private static SoundFader _instance = null;

		private float _fadeStartTime;
		private float _fadeEndTime;

		private static float? DefVolume;

		private static SoundFader Instance {
			get {
				if (null == _instance) {
					CreateSelf();
				}

				return _instance;
			}
			set {
				_instance = value;
			}
		}

		private static void CreateSelf() {
			GameObject go = new GameObject(OwnName);
			Instance = go.AddComponent<SoundFader>();
		}

		public static void Fade(float duration) {
			Instance.fade(duration);
		}

		public static void ResetNormalVolume() {
			if (DefVolume.HasValue) {
				AudioListener.volume = DefVolume.Value;
			}

			DefVolume = null;

			if (null != _instance) {
				GameObject.Destroy(_instance.gameObject);
				_instance = null;
			}
		}

		private void fade(float duration) {
			_fadeStartTime = Time.realtimeSinceStartup;
			// The floor keeps the division in Update from dividing by zero.
			if (duration < 0.001f) duration = 0.001f;
			_fadeEndTime = _fadeStartTime + duration;

			// Captured only when nothing is saved yet, so a second Fade keeps the volume from before
			// the first.
			if (!DefVolume.HasValue) DefVolume = AudioListener.volume;
		}

		private void Update() {
            if (!DefVolume.HasValue) return;

            // pos runs from 1 to 0: with a duration of 2, half a second in gives 1.5 / 2 = 0.75 of
            // the saved volume. A new Fade resets the start time, so the volume jumps back to the
            // full saved level and fades again.
            float pos = Mathf.Clamp01((_fadeEndTime - Time.realtimeSinceStartup) / (_fadeEndTime - _fadeStartTime));
            AudioListener.volume = DefVolume.Value * pos;
            if (pos < 0.001f)
            {
                DestroySelf();
            }
		}

		private void DestroySelf() {
			Instance = null;
			GameObject.Destroy(gameObject);
		}
	}
}
