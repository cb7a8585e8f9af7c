/*
 * Pool of SE_Wave_3D_singleTrack copies of one clip, so several instances of the same effect can
 * overlap. Each TrackPlay moves round-robin to the next copy, recreates it if it has been
 * destroyed, and plays it either at a world point or attached to a transform. With copyCount
 * copies, play number copyCount+1 restarts the first copy even if it is still sounding.
 */
using UnityEngine;
using System;
using System.IO;

namespace SoundEngine
{
    /// <summary>
    /// 3D звук - для управления несколькими экземплярами одного и того же звука.
    /// Рекомендую использовать для коротких экспловзивных эффектов - например выстрел
    /// </summary>
    public class SE_Wave_3D
    {

        SE_Wave_3D_singleTrack[] tracks;
        /// <summary>
        /// Starts at -1 so that the first processTrack lands on index 0.
        /// </summary>
        int nextTrackIndex = -1;
        AudioClip audioClip;
        float radius, volume;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="trackPath">Путь к трэку</param>
        /// <param name="copyCount">Количество копий трэка</param>
        /// <param name="radius">Радиус, в котором срабатываем звуки</param>
        public SE_Wave_3D(String trackPath, int copyCount, float radius, float volume)
        {
            audioClip = Resources.Load(trackPath) as AudioClip;
            this.radius = radius;
            this.volume = volume;
            // When the clip is missing, tracks stays null and no copies are created.
            if (audioClip == null)
            {
                Debug.LogError(String.Format("Track '{0}' not found.", trackPath));
                return;
            }
            tracks = new SE_Wave_3D_singleTrack[copyCount];
            for (int i = 0; i < copyCount; i++)
            {
                tracks[i] = SE_Wave_3D_singleTrack.Create(audioClip, String.Format("TmpAudioObject - '{0}' Copy {1}", audioClip.name, i + 1), Sound3D.GetParent(), radius, volume);
            }
        }

        private void processTrack()
        {
            // With copyCount 3, successive plays use indexes 0, 1, 2, 0 and so on.
            nextTrackIndex = (nextTrackIndex + 1) % tracks.Length;
            // A copy played on an object is destroyed with that object, so it is made again.
            if (null == tracks[nextTrackIndex])
                tracks[nextTrackIndex] = SE_Wave_3D_singleTrack.Create(audioClip, String.Format("TmpAudioObject - '{0}' Copy {1}", audioClip.name, nextTrackIndex + 1), Sound3D.GetParent(), radius, volume);
        }


        public void Stop()
        {
            for (int i = 0; i < tracks.Length; i++)
            {
                tracks[i].Stop();
            }
        }

        public void TrackPlay(Vector3 position)
        {
            TrackPlay(position, 1.0f);
        }

        public void TrackPlay(Vector3 position, float volume)
        {
            processTrack();
            // The volume argument is a per-play factor applied on top of the volume set at
            // construction.
            tracks[nextTrackIndex].TrackPlay(position, volume);
        }

        public void TrackPlay(Transform sndSourceObject)
        {
            TrackPlay(sndSourceObject, 1.0f);
        }

        public void TrackPlay(Transform sndSourceObject, float volume)
        {
            processTrack(); 
            tracks[nextTrackIndex].TrackPlay(sndSourceObject, volume);
        }
    }
}
