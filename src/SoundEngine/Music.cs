/*
 * Music player that is created on first use and persists across scenes. Static methods forward to
 * a single hidden instance whose playlist holds SE_Mp3Track objects. On first use, CreateSelf
 * makes the object, applies Settings.MusicVolume and indexes every AudioClip under Resources
 * "Sound/music/" by its lowercased name plus ".wav", so tracks are requested by that file-style
 * name. LoadPlaylist rebuilds the list only when the names differ from the previous rebuild, then
 * optionally shuffles, sets AutoNext and plays from the current index. Each frame, Update moves to
 * the next track when the current one has stopped while the player still counts as playing, or
 * clears the playing flag when AutoNext is off.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

namespace SoundEngine
{
    public class Music : MonoBehaviour
    {
        const string OwnName = "MusicPlayer";
        const string FilesPath = "Sound/music/";
        /// <summary>
        /// Holds the names given to the last LoadPlaylist that rebuilt the list. It stays null
        /// until the first load.
        /// </summary>
        static List<string> prevtracks = null;

        static float volume = 1f;
        public static float Volume
        {
            get
            {
                return volume;
            }
            set
            {
                // Clamps the value, so 1.5 becomes 1 and -0.2 becomes 0. Inside CreateSelf this
                // setter reaches Instance without recursing, because _instance is assigned before
                // Volume is set.
                volume = Mathf.Clamp01(value);

                if (IsCurrentIndexValid())
                    Instance.playList[Instance.currentTrackIndex].Volume = Instance.playList[Instance.currentTrackIndex].Volume;
            }
        }


        static Dictionary<string, string> _musicList = new Dictionary<string, string>();

        static Music _instance = null;

        private static void SaveToPrevList(List<string> newtracks)
        {
            prevtracks = new List<string>();
            for (int i = 0; i < newtracks.Count; i++)
                prevtracks.Add(newtracks[i]);
        }

        private static bool CheckPlaylist(List<string> newtracks)
        {
            // Returns true only when the new names match the saved ones in count and order. With
            // no saved list, a rebuild always happens.
            if (null == prevtracks)
                return false;

            if (prevtracks.Count != newtracks.Count)
                return false;

            for (int i = 0; i < newtracks.Count; i++)
                if (newtracks[i] != prevtracks[i])
                    return false;

            return true;
        }

        public static void LoadPlaylist(List<string> tracks, bool shuffle)
        {
            LoadPlaylist(tracks, shuffle, true);
        }

        public static void LoadPlaylist(List<string> tracks, bool shuffle, bool autoNext)
        {
            // When the same names arrive again, the existing tracks and the current index are
            // kept, so playback resumes at the same position; shuffle still applies if requested.
            if (!CheckPlaylist(tracks))
            {
                SaveToPrevList(tracks);
                ClearPlayList();
                for (int i = 0; i < tracks.Count; i++)
                    AddTrackToList(tracks[i]);
            }

            if (shuffle)
                Shuffle();

            AutoNext = autoNext;
            Play();
        }

        private static Music Instance
        {
            get
            {
                // Any static member therefore creates the player on first access.
                if (null == _instance)
                    CreateSelf();
                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        private static void CreateSelf()
        {
            GameObject obj = new GameObject(OwnName);
            // Keeps the player and its tracks alive across scene loads.
            DontDestroyOnLoad(obj);
            Instance = obj.AddComponent<Music>();
            Volume = Settings.MusicVolume;
            LoadMusicList();
        }

        static void LoadMusicList()
        {
            _musicList.Clear();
            // A clip named "Theme" is stored under the key "theme.wav" with the value "Theme".
            // When two clips share a name, the one loaded later wins.
            foreach (AudioClip clip in Resources.LoadAll(FilesPath, typeof(AudioClip)))
                _musicList[(clip.name + ".wav").ToLower()] = clip.name;
        }


        static string GetFilePath(string trackId)
        {
            string path = string.Empty;
            // The lookup is case-insensitive through ToLower. An unknown ID gives an empty string,
            // which AddTrackToList appends to FilesPath unchanged.
            if (_musicList.TryGetValue(trackId.ToLower(), out path))
            {
                return path;
            }
            return string.Empty;
        }

        static bool IsCurrentIndexValid()
        {
            // Only the upper bound is checked: currentTrackIndex is only ever set to 0 or to a
            // modulo result, so it never goes negative. An empty list gives false.
            return Instance.playList.Count > Instance.currentTrackIndex;
        }
        // доступ к GameObject
        public static Transform GetTransform()
        {
            return Instance.transform;
        }

        /// <summary>
        /// Добавление трека по его имени присутвующего в декларированной папке Music
        /// </summary>
        /// <param name="TrackID">Имя трека - не забываем указывать расширение</param>
        public static void AddTrackToList(String TrackID)
        {
            AddTrackToList(TrackID, 1f);
        }

        public static void AddTrackToList(String TrackID, float volume)
        {
            // For example, "Theme.WAV" resolves to "Theme" and becomes the resource path
            // "Sound/music/Theme".
            Instance.addTrackToList(FilesPath + GetFilePath(TrackID), volume);
        }

        public static void ClearPlayList()
        {
            Instance.clearPlayList();
        }

        public static int TrackCount
        {
            get
            {
                return Instance.trackCount;
            }
        }

        public static string CurrentTrackName
        {
            get
            {
                return Instance.currentTrackName;
            }
        }

        public static bool AutoNext
        {
            get
            {
                return Instance.autoNext;
            }
            set
            {
                Instance.autoNext = value;
            }
        }

        public static bool IsPlaying()
        {
            return Instance.isPlaying;
        }

        public static void Shuffle()
        {
            Instance.shuffle();
        }
        public static void Play()
        {
            Instance.play();
        }

        public static void Stop()
        {
            Instance.stop();
        }

        public static void Pause()
        {
            Instance.pause();
        }

        public static void Next()
        {
            Instance.next();
        }

        void addTrackToList(string TrackPath, float volume)
        {
            SE_Mp3Track track = SE_Mp3Track.Create(TrackPath, volume);
            // Tracks for which Create returns null are dropped, so TrackCount can be lower than
            // the number of names loaded.
            if (track != null)
                playList.Add(track);
        }

        void clearPlayList()
        {
            // Stopping first clears isPlaying before the tracks are destroyed. The index is reset
            // so the next playlist starts at its first track.
            stop();
            foreach (SE_Mp3Track track in playList)
                track.DestroySelf();
            playList.Clear();
            currentTrackIndex = 0;
        }

        int currentTrackIndex = 0;

        int trackCount
        {
            get
            {
                return playList.Count;
            }
        }

        string currentTrackName
        {
            get
            {
                return IsCurrentIndexValid() ? playList[currentTrackIndex].TrackName : "no tracks loaded";
            }
        }

        int CurrentTrackIndex
        {
            get
            {
                return currentTrackIndex;
            }
        }

        bool isPlaying = false;

        List<SE_Mp3Track> playList = new List<SE_Mp3Track>();

        bool autoNext = true;

        void Update()
        {
            // isPlaying is true only after play() and false after stop or pause. A track that ends
            // by itself is therefore told apart from one the player stopped.
            if (IsCurrentIndexValid() && !playList[currentTrackIndex].isPlaying && isPlaying)
                if (autoNext)
                    Next();
                else
                    isPlaying = false;
        }

        void shuffle()
        {
            stop();
            int count = playList.Count;
            if (count == 0)
                return;
            // Makes 100 swaps of two random positions, each index drawn as Range(0, 1000) modulo
            // count. currentTrackIndex is not reset, so whatever track now sits at that position
            // plays next.
            for (int i = 0; i < 100; i++)
            {
                int index1 = UnityEngine.Random.Range(0, 1000) % count;
                int index2 = UnityEngine.Random.Range(0, 1000) % count;

                SE_Mp3Track tmp = playList[index1];
                playList[index1] = playList[index2];
                playList[index2] = tmp;
            }
        }

        void play()
        {
            if (IsCurrentIndexValid())
            {
                playList[currentTrackIndex].Play();
                isPlaying = true;
            }
        }

        void stop()
        {
            if (IsCurrentIndexValid())
            {
                playList[currentTrackIndex].Stop();
                isPlaying = false;
            }
        }

        void pause()
        {
            if (IsCurrentIndexValid())
            {
                playList[currentTrackIndex].Pause();
                isPlaying = false;
            }
        }

        void next()
        {
            stop();
            // Wraps from the last track to the first: with 3 tracks, index 2 becomes 0.
            currentTrackIndex = (currentTrackIndex + 1) % TrackCount;
            play();
        }
    }
}
