/*
 * A single positional AudioSource holding one copy of a clip for SE_Wave_3D. Create sets linear
 * rolloff reaching zero at the given radius, full 3D panning, no spread and minimal Doppler, and
 * remembers the default parent. TrackPlay either places the copy at a world position under that
 * parent or reparents it to a sound source at local zero, reactivating it if it was hidden. Update
 * moves it back under the default parent and deactivates it once playback ends, unless
 * IsPausedByGameplay is set.
 */
using UnityEngine;
using System;

namespace SoundEngine
{
    /// <summary>
    /// Дочерний объект аудио источника, используется только в SE_Wave_3D
    /// </summary>
    public class SE_Wave_3D_singleTrack : VolumeControllerListener
    {
        AudioSource track;
        Transform defParent;
        Transform ownTransform;
        float _ownVolume = 1f;

        public static SE_Wave_3D_singleTrack Create(AudioClip audioClip, String objName, Transform parent, float radius, float volume)
        {
            GameObject gameObject = new GameObject(objName);
            gameObject.transform.parent = parent;
            SE_Wave_3D_singleTrack wave = gameObject.AddComponent<SE_Wave_3D_singleTrack>();
            wave.defParent = parent;
            wave._ownVolume = volume;
            wave.track = gameObject.AddComponent<AudioSource>();
            wave.track.playOnAwake = false;
            wave.track.clip = audioClip;
            wave.track.minDistance = 0f;
            wave.track.maxDistance = radius;
            wave.track.panLevel = 1f;
            wave.track.spread = 0f;
            wave.track.dopplerLevel = 0.01f;
            wave.track.rolloffMode = AudioRolloffMode.Linear;
            wave.ownTransform = gameObject.transform;
            return wave;
        }


        private void Start()
        {
            // Start runs on the first activation, after Create has filled track and _ownVolume.
            OnChangeSoundVolume(Settings.SoundVolume);
            InitListener(track);
        }

        public override void OnChangeSoundVolume(float soundVolume)
        {
            track.volume = _ownVolume * soundVolume;
        }

        public void TrackPlay(Vector3 position)
        {
            TrackPlay(position, 1.0f);
        }

        public void TrackPlay(Vector3 position, float volume)
        {
            ownTransform.parent = defParent;
            ownTransform.position = position;

            // An active copy may still be sounding, so it is stopped and restarted. An inactive
            // one is reactivated first.
            if (gameObject.activeSelf)
                track.Stop();
            else
                gameObject.SetActive(true);

            // Per-play volume is own volume times the global setting times the argument: 0.5 × 0.8
            // × 1 gives 0.4. A later OnChangeSoundVolume drops the per-play factor.
            track.volume = _ownVolume * Settings.SoundVolume * volume;
            track.Play();
            // Cleared so that Update can hide the copy once the sound ends.
            IsPausedByGameplay = false;
        }

        public void TrackPlay(Transform sndSourceObject)
        {
            TrackPlay(sndSourceObject, 1.0f);
        }

        public void TrackPlay(Transform sndSourceObject, float volume)
        {
            // Attached to the source object, the copy follows it and is destroyed together with
            // it. SE_Wave_3D recreates such entries.
            ownTransform.parent = sndSourceObject;
            ownTransform.localPosition = Vector3.zero;

            if (gameObject.activeSelf)
                track.Stop();
            else
                gameObject.SetActive(true);

            track.volume = _ownVolume * Settings.SoundVolume * volume;
            track.Play();
            IsPausedByGameplay = false;
        }

        public void Stop()
        {
            if (null != track)
                if (track.isPlaying)
                    track.Stop();
        }

        private void Update()
        {
            if (IsPausedByGameplay)
                return;

            // Once deactivated, Update no longer runs until TrackPlay reactivates the object.
            if (!track.isPlaying)
            {
                ownTransform.parent = defParent;
                ownTransform.position = Vector3.zero;
                gameObject.SetActive(false);
            }
        }
    }
}
