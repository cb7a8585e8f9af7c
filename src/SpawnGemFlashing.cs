using UnityEngine;

public class SpawnGemFlashing:MonoBehaviour {
		// this is a mono behavior that dies after 1 second.  It's used for spawning cool VFX FX when a gem collects.
		private float? lifeTime;
		private Vector3 position;

		public static GameObject OriginalSpawnObject = null;
		
		public static void Spawn(Vector3 pos) {

			var obj = Instantiate(OriginalSpawnObject) as GameObject;
			obj.transform.parent = OriginalSpawnObject.transform.parent;
			// Local y is fixed so the flash sits just above the board.
			pos.y = 0.35f;
			obj.transform.localPosition = pos;
			obj.SetActive(true);
		}
		
		/// <summary>
		/// Awake sets up the static reference to the spawned object, and starts a new lifetime timer.
		/// </summary>
		void Awake() {
			// The first instance to wake becomes the hidden template and never gets a lifetime, so
			// it persists; clones wake while the template is inactive but the static is already
			// set, so they start timing.
			if (null == OriginalSpawnObject) {
				OriginalSpawnObject = gameObject;
				OriginalSpawnObject.SetActive(false);
				return;
			}

			lifeTime = 0;

		}
		
		void Update() {
			// Null lifetime marks the template, which must never destroy itself.
			if (false == lifeTime.HasValue) {
				return;
			}
			
			lifeTime+= Time.deltaTime;
			if (lifeTime.Value > 1.0f) {
				lifeTime = null;
				gameObject.SetActive(false);
				Destroy(gameObject);
			}
		}
}
