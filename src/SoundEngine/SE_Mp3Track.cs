/*
 * Loads a music clip from Resources and wraps it in a new object under Music's transform, with its
 * own AudioSource. Playback calls pass straight through to that source.
 */
using UnityEngine;
using System;

namespace SoundEngine
{
    /// <summary>
    /// A music track: its own object under Music, playing through its own AudioSource.
    /// The heard volume is Volume * Music.Volume.
    /// </summary>
    public class SE_Mp3Track : MonoBehaviour
    {
        AudioSource track;
        float _ownVolume = 1f;

        public static SE_Mp3Track Create(String trackPath, float volume)
        {
            AudioClip audioClip = Resources.Load(trackPath) as AudioClip;
            // A missing or non-audio resource gives null, and no object is created.
            if (audioClip == null)
                return null;

            GameObject gameObject = new GameObject(String.Format("MusicTrack - '{0}'", audioClip.name));
            gameObject.transform.parent = Music.GetTransform();
            SE_Mp3Track mp3Track = gameObject.AddComponent<SE_Mp3Track>();

            mp3Track.track = gameObject.AddComponent<AudioSource>();
            // Turned off so the track stays silent until Play is called.
            mp3Track.track.playOnAwake = false;
            mp3Track.track.clip = audioClip;
            // Set only after track is assigned, because the setter writes to it. For example,
            // volume 0.5 with Music.Volume 0.8 gives 0.4.
            mp3Track.Volume = volume;

            return mp3Track;
        }

        public float Volume
        {
            get
            {
                return _ownVolume;
            }
            set
            {
                // The track's own factor is stored apart, so the getter returns it without Music's
                // share.
                _ownVolume = value;
                track.volume = _ownVolume * Music.Volume;
            }
        }

        public string TrackName
        {
            get
            {
                return track.clip.name;
            }
        }

        public bool isPlaying
        {
            get
            {
                return track.isPlaying;
            }
        }

        public void Play()
        {
            track.Play();
        }

        public void Stop()
        {
            track.Stop();
        }

        public void Pause()
        {
            track.Pause();
        }

        public void DestroySelf()
        {
            // Removes the whole object, AudioSource included; Unity performs Destroy at the end of
            // the frame.
            Destroy(gameObject);
        }
    }
}
