/*
 * Owner of all 2D effects, created on first use and kept across scenes. On first static access it
 * creates its object and loads a fixed set of SE_Wave_2D clips from Resources "SFX/", keyed by
 * Waves2D values. Play starts a clip by key, Stop stops every loaded clip, and GetParent returns
 * the transform that SE_Wave_2D objects are placed under. CreateSelf assigns Instance before
 * creating the waves, so the GetParent call inside SE_Wave_2D.Create finds the new instance
 * instead of starting another creation.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SoundEngine
{
    /*
    Design Pattern Singleton
    */

    public class Sound2D : MonoBehaviour
    {
        const string OwnName = "SoundPlayer2D";
        const string FilesPath = "SFX/";


        static Sound2D _instance = null;

        public static void TurnSelf(bool enabled)
        {
            // Deactivating this object also deactivates the SE_Wave_2D objects parented under it.
            Instance.gameObject.SetActive(enabled);
        }

        static Sound2D Instance
        {
            get
            {
                if (null == _instance)
                    CreateSelf();
                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        static void CreateSelf()
        {
            GameObject obj = new GameObject(OwnName);
            DontDestroyOnLoad(obj);
            Instance = obj.AddComponent<Sound2D>();
            // The second argument is each effect's own volume factor. For example, Tick at 10 with
            // a sound setting of 0.05 gives a track volume of 0.5.
            Instance.loadWave(Waves2D.Button, SE_Wave_2D.Create(FilesPath + "UI_ButtonShort", 2f));
            Instance.loadWave(Waves2D.SwitchWindow, SE_Wave_2D.Create(FilesPath + "UI_Switch", 2f));
            Instance.loadWave(Waves2D.BadShot, SE_Wave_2D.Create(FilesPath + "BadShot", 4f));
            Instance.loadWave(Waves2D.GoodShot, SE_Wave_2D.Create(FilesPath + "GoodShot", 3f));
            Instance.loadWave(Waves2D.SimpleTap, SE_Wave_2D.Create(FilesPath + "SimpleTap", 3f));
            Instance.loadWave(Waves2D.SpawnCrystal, SE_Wave_2D.Create(FilesPath + "SpawnCrystal", 2f));
            Instance.loadWave(Waves2D.CollectCrystall, SE_Wave_2D.Create(FilesPath + "CollectCrystall", 2f));
            Instance.loadWave(Waves2D.UseRedCrystal, SE_Wave_2D.Create(FilesPath + "UseRedCrystal", 2f));
            Instance.loadWave(Waves2D.UseYellowCrystal, SE_Wave_2D.Create(FilesPath + "UseYellowCrystal", 2f));
            Instance.loadWave(Waves2D.UseBlueCrystal, SE_Wave_2D.Create(FilesPath + "UseBlueCrystal", 2f));
            Instance.loadWave(Waves2D._321, SE_Wave_2D.Create(FilesPath + "321", 1f));
            Instance.loadWave(Waves2D._go, SE_Wave_2D.Create(FilesPath + "go", 1f));
            Instance.loadWave(Waves2D.Swish, SE_Wave_2D.Create(FilesPath + "swish", 1f));
            Instance.loadWave(Waves2D.Lose, SE_Wave_2D.Create(FilesPath + "lose", 1f));
            Instance.loadWave(Waves2D.Win, SE_Wave_2D.Create(FilesPath + "win", 1f));
            Instance.loadWave(Waves2D.PanelMove, SE_Wave_2D.Create(FilesPath + "panelmove", 1f));
            Instance.loadWave(Waves2D.Tick, SE_Wave_2D.Create(FilesPath + "tick", 10f));
            Instance.loadWave(Waves2D.DailyTadam, SE_Wave_2D.Create(FilesPath + "daily_tadam", 1f));
            Instance.loadWave(Waves2D.Firework, SE_Wave_2D.Create(FilesPath + "firework", 4f));
        }

        #region NecessaryFunctions

        // разные лоад вейвы
        private Dictionary<Waves2D, SE_Wave_2D> _waveCollection = new Dictionary<Waves2D, SE_Wave_2D>();

        public static void Play(Waves2D wave)
        {
            // None is ignored. A value that CreateSelf did not load makes the dictionary indexer
            // throw KeyNotFoundException.
            if (wave == Waves2D.None)
                return;

            Instance._waveCollection[wave].TrackPlay();
        }

        /// <summary>
        /// Остановка всех обычных треков
        /// </summary>
        public static void Stop()
        {
            // The loop only reads values and does not change the dictionary during enumeration.
            foreach (Waves2D key in Instance._waveCollection.Keys)
                Instance._waveCollection[key].Stop();
        }

        // доступ к GameObject
        public static Transform GetParent()
        {
            return Instance.transform;
        }

        // загрузка папки с трэкам
        // все должно содержаться в Resources
        private static void LoadWave(Waves2D eventType, SE_Wave_2D wave)
        {
            Instance.loadWave(eventType, wave);
        }
        #endregion

        void loadWave(Waves2D eventType, SE_Wave_2D wave)
        {
            // Assignment rather than Add, so loading a key again replaces its wave.
            _waveCollection[eventType] = wave;
        }
    }
}
