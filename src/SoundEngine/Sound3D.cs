/*
 * Keeps a lazily created registry of 3D one-shot sounds keyed by Waves3D, on a GameObject that
 * survives scene loads. The first use of Instance or Init builds that object, attaches this
 * component and fills the dictionary with one SE_Wave_3D per gameplay wave. The play methods pass
 * either a fixed position or a Transform, plus a volume, to the entry for the key. Stop calls Stop
 * on every entry, and TurnSelf switches the whole object on or off.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SoundEngine {
	public class Sound3D : MonoBehaviour {
		private const string OwnName = "SoundPlayer3D";
		private const string FilesPath = "Sound/wave/gameplay/";

		private static Sound3D _instance = null;

		private Dictionary<Waves3D, SE_Wave_3D> _waveCollection = new Dictionary<Waves3D, SE_Wave_3D>();

		/// <summary>
		/// Deactivating the GameObject also disables this component; calling this before any other
		/// use creates the player first.
		/// </summary>
		public static void TurnSelf(bool enabled) {
			Instance.gameObject.SetActive(enabled);
		}

		private static Sound3D Instance {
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

		public static void Init() {
			if (null == _instance) {
				CreateSelf();
			}
		}

		private static void CreateSelf() {
			GameObject go = new GameObject(OwnName);
			DontDestroyOnLoad(go);
			// Instance must be set before the loads below, because each of them goes through the
			// Instance getter, which would otherwise find _instance null and create another
			// object.
			Instance = go.AddComponent<Sound3D>();

			// Only the keys loaded here exist in the dictionary; playing any other key except none
			// makes the indexer throw KeyNotFoundException.
			Instance.loadWave(Waves3D.rainlightning,      new SE_Wave_3D(FilesPath + "rainlightning",        2, 500f, 1f));
			Instance.loadWave(Waves3D.carboom,            new SE_Wave_3D(FilesPath + "car_miniboom",         2, 100f, 1f));
			Instance.loadWave(Waves3D.coin,               new SE_Wave_3D(FilesPath + "coin",                 3, 100f, 0.5f));
			Instance.loadWave(Waves3D.fuelup,             new SE_Wave_3D(FilesPath + "fuelup",               3, 100f, 0.5f));
			Instance.loadWave(Waves3D.birdsfield,         new SE_Wave_3D(FilesPath + "birds",                1, 200f, 1f));  
			Instance.loadWave(Waves3D.klaxon1,            new SE_Wave_3D(FilesPath + "beep_1",               1, 200f, 0.7f));  
			Instance.loadWave(Waves3D.klaxon2,            new SE_Wave_3D(FilesPath + "beep_2",               1, 200f, 0.7f));  
			Instance.loadWave(Waves3D.klaxon3,            new SE_Wave_3D(FilesPath + "beep_3",               1, 200f, 0.7f));        
			Instance.loadWave(Waves3D.copflashing,        new SE_Wave_3D(FilesPath + "cop",                  1, 200f, 0.7f));
            Instance.loadWave(Waves3D.bump_bumper,        new SE_Wave_3D(FilesPath + "bump_bumper",          4, 200f, 3.0f));
            Instance.loadWave(Waves3D.bump_roadcone,      new SE_Wave_3D(FilesPath + "bump_roadcone",        4, 200f, 3.0f));
            Instance.loadWave(Waves3D.speedarrow,         new SE_Wave_3D(FilesPath + "speedarrow",           2, 200f, 2.0f));
            Instance.loadWave(Waves3D.bump_shiny,         new SE_Wave_3D(FilesPath + "shiny",                4, 250f, 2.5f));
            Instance.loadWave(Waves3D.dropcoin,           new SE_Wave_3D(FilesPath + "dropcoin",             4, 200f, 0.75f));
            Instance.loadWave(Waves3D.refill,             new SE_Wave_3D(FilesPath + "refill",               2, 200f, 1.0f));

		}

		public static void PlayStaticSound(Waves3D wave, Vector3 soundPosition) {
			PlayStaticSound(wave, soundPosition, 1.0f);
		}
		public static void PlayStaticSound(Waves3D wave, Vector3 soundPosition, float volume) {
			// none is the only key that is silently ignored.
			if (Waves3D.none == wave) return;
			Instance._waveCollection[wave].TrackPlay(soundPosition, volume);
		}

		public static void PlayMovableSound(Waves3D wave, Transform soundPositionTransform) {
			PlayMovableSound(wave, soundPositionTransform, 1.0f);
		}
		public static void PlayMovableSound(Waves3D wave, Transform soundPositionTransform, float volume) {
			if (Waves3D.none == wave) return;
			Instance._waveCollection[wave].TrackPlay(soundPositionTransform, volume);
		}

		public static void Stop() {
            foreach (Waves3D wave in Instance._waveCollection.Keys) {
                Instance._waveCollection[wave].Stop();
            }
		}

		public static Transform GetParent() {
			return Instance.transform;
		}

		private static void LoadWave(Waves3D eventType, SE_Wave_3D wave) {
			Instance.loadWave(eventType, wave);
		}

		private void loadWave(Waves3D eventType, SE_Wave_3D wave) {
			_waveCollection[eventType] = wave;
		}
	}
}
