/*
 * Non-positional sound effect. Create loads a clip from Resources, places a new object under
 * Sound2D's transform, gives it an AudioSource that does not play on awake, and returns the
 * component. The track volume is its own volume multiplied by the global sound volume, recomputed
 * whenever OnChangeSoundVolume is called.
 */
using UnityEngine;
using System;

namespace SoundEngine
{
    /// <summary>
    /// 2D звук, всегда применяется ко всем динамикам
    /// </summary>
    public class SE_Wave_2D : VolumeControllerListener
    {
        AudioSource track;
        float _ownVolume;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="trackPath">Путь к файлу</param>
        /// <param name="volume">Громкость</param>
        public static SE_Wave_2D Create(String trackPath, float volume)
        {
            AudioClip audioClip = Resources.Load(trackPath) as AudioClip;
            // A missing clip is only logged. The object is still created, with a null clip, and is
            // named after the path.
            if (audioClip == null)
            {
                Debug.LogError(String.Format("Track '{0}' not found.", trackPath));
            }

            GameObject gameObject = new GameObject(String.Format("Audio2DObject - '{0}'", audioClip != null ? audioClip.name : trackPath));
            gameObject.transform.parent = Sound2D.GetParent();
            SE_Wave_2D wave = gameObject.AddComponent<SE_Wave_2D>();


            wave.track = gameObject.AddComponent<AudioSource>();
            wave.track.playOnAwake = false;
            wave.track.clip = audioClip;

            wave._ownVolume = volume;
            // The initial volume is set from the current setting before the listener is
            // initialised. For example, own volume 2 times a setting of 0.5 gives 1.
            wave.OnChangeSoundVolume(Settings.SoundVolume);
            wave.InitListener(null);

            return wave;
        }

        public void Stop()
        {
            track.Stop();
        }

        public void TrackPlay()
        {
            track.Play();
        }

        public void TrackPlayDelayed(float delay)
        {
            track.PlayDelayed(delay);
        }

        public override void OnChangeSoundVolume(float soundVolume)
        {
            // Called with the new global volume, so the own factor set in Create is kept across
            // changes.
            track.volume = _ownVolume * soundVolume;
        }

        public float Pitch
        {
            get
            {
                return track.pitch;
            }
            set
            {
                track.pitch = value;
            }
        }
    }
}
