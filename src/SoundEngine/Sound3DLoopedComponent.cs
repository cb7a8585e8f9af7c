/*
 * Plays one clip on a loop as a fully 3D AudioSource on its own GameObject, at a volume of
 * OwnVolume times the stored sound volume. Awake builds the source muted and registers it with
 * VolumeController. Start fetches the clip through Sound3DLoopedManager's cache, so File and
 * Radius must be set before Start runs.
 */
using UnityEngine;

namespace SoundEngine {
	public class Sound3DLoopedComponent : VolumeControllerListener {
		public string File;
		public float Radius;
		
		public float OwnVolume = 1.0f;

		private AudioSource aSource;

		protected void Awake() {
			aSource = gameObject.AddComponent<AudioSource>();
			aSource.volume = 0;
			aSource.playOnAwake = false;
			aSource.minDistance = 0;
			aSource.panLevel = 1;
			aSource.spread = 0;
			aSource.dopplerLevel = 0.005f;
			aSource.pitch = 1f;
			aSource.rolloffMode = AudioRolloffMode.Logarithmic;
			aSource.loop = true;

			InitListener(aSource);
		}
		public void SetPitch(float pitch) {
			aSource.pitch = pitch;
		}
		private void Start() {
			aSource.clip = Sound3DLoopedManager.LoadClip(File);
			aSource.maxDistance = Radius;
			OnChangeSoundVolume(Settings.SoundVolume);
			aSource.Play();
		}

		private void OnDrawGizmosSelected() {
			Gizmos.color = Color.white;
			Gizmos.DrawWireSphere(transform.position, Radius);
		}

		public void SetOwnVolume(float ownVol) {
			OwnVolume = ownVol;
			OnChangeSoundVolume(Settings.SoundVolume);
		}

		public override void OnChangeSoundVolume(float soundVolume) {
			// Called by VolumeController broadcasts and locally from Start and SetOwnVolume: an
			// OwnVolume of 0.5 at a sound volume of 0.8 gives 0.4.
			aSource.volume = OwnVolume * soundVolume;
		}
	}
}
