/*
 * Broadcasts volume changes and pause state to every registered VolumeControllerListener, in
 * registration order. The volume broadcasts read the current value from Settings once and pass it
 * to each listener.
 */
using System.Collections.Generic;

namespace SoundEngine {
	public static class VolumeController {
		private static List<VolumeControllerListener> _vcListeners = new List<VolumeControllerListener>();
		
		public enum SoundActionType { 
			MusicVolumeChange, 
			SoundVolumeChange,
			GamePause,
			GameResume,
		};

		public static void SignUp(VolumeControllerListener listener) {
			// There is no duplicate check: a listener signed up twice gets every call twice, and
			// SignOut removes one entry at a time.
			_vcListeners.Add(listener);
		}

		public static void SignOut(VolumeControllerListener listener) {
			_vcListeners.Remove(listener);
		}

		public static void OnChangeMusicVolume() {
			float musicVolume = Settings.MusicVolume;
			for (int i = 0; i<_vcListeners.Count; i++) {
				_vcListeners[i].OnChangeMusicVolume(musicVolume);
			}
		}

		public static void OnChangeSoundVolume() {
			float soundVolume = Settings.SoundVolume;
			for (int i = 0; i<_vcListeners.Count;i++) {
				_vcListeners[i].OnChangeSoundVolume(soundVolume);
			}
		}

        public static void OnGamePause() {
            for (int i = 0; i < _vcListeners.Count; i++) {
                _vcListeners[i].OnGamePause();
            }
        }

        public static void OnGameResume() {
            for (int i = 0; i < _vcListeners.Count; i++) {
                _vcListeners[i].OnGameResume();
            }
        }
    }
}
