/*
 * Base component for audio objects that follow VolumeController broadcasts. InitListener registers
 * the component and remembers its AudioSource, and OnDestroy signs it out again. The volume hooks
 * are empty so subclasses can override them.
 */
using UnityEngine;

namespace SoundEngine {
    public class VolumeControllerListener : MonoBehaviour {
        private AudioSource _ownAudioSource;
        /// <summary>
        /// Set only when OnGamePause pauses a source that was playing. That way OnGameResume
        /// restarts just the sources the pause stopped, not ones that were already silent.
        /// </summary>
        private bool _isPausedByGameplay;
        protected bool IsPausedByGameplay {
            get { return _isPausedByGameplay;  }
            set { _isPausedByGameplay = value; }
        }

        public void InitListener(AudioSource ownAudioSource) {
			_ownAudioSource = ownAudioSource;
			VolumeController.SignUp(this);
		}

		protected virtual void OnDestroy() {
			VolumeController.SignOut(this);
		}

		public virtual void OnChangeMusicVolume(float musicVolume) {
		}

		public virtual void OnChangeSoundVolume(float soundVolume) {
		}

        public virtual void OnGamePause() {
            // Without a source from InitListener, pause and resume do nothing.
            if (null == _ownAudioSource) return;
            if (_ownAudioSource.isPlaying) {
                _ownAudioSource.Pause();
                IsPausedByGameplay = true;
            }
        }

        public virtual void OnGameResume() {
            if (null == _ownAudioSource) return;
            if (IsPausedByGameplay) {
                IsPausedByGameplay = false;
                _ownAudioSource.Play();
            }
        }
    }
}
