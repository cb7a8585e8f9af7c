/*
 * Plays a looped sound in three parts: a prelude, a looping body and an ending. The clips are
 * loaded for the chosen SoundTrack from Resources "Sound/looped/<name>/<prefix><name>". The TurnOn
 * field is polled every frame. Switching on runs off, then off_To_On, which plays the prelude and
 * starts the body once the prelude finishes. Switching off runs on, then on_To_Off, which plays
 * the ending and returns to off. During a transition, oldState records whether that transition's
 * clip has been started yet. Volume changes are pushed to all three sources whenever they differ
 * from the last applied value.
 */
using UnityEngine;

namespace SoundEngine
{
    public class SE_LoopSoundComponent : MonoBehaviour
    {
        private const string FilesPath = "Sound/looped/";
        private const string prelude_prefix = "pre_";
        private const string body_prefix = "body_";
        private const string ending_prefix = "end_";

        public SE_LoopedWaveEnum SoundTrack;
        AudioSource prelude;
        AudioSource body;
        AudioSource ending;

        public bool TurnOn = false;

        private float volume = 1.0f;
        public float Volume
        {
            get
            {
                return volume;
            }
            set
            {
                volume = Mathf.Clamp01(value);
            }
        }

        private float oldVolume = 1f;
        private enum StateType { off, on, off_To_On, on_To_Off };
        private StateType oldState = StateType.off;
        private StateType state = StateType.off;

        private void Start()
        {
            oldVolume = Volume;
            prelude = gameObject.AddComponent<AudioSource>();
            body = gameObject.AddComponent<AudioSource>();
            ending = gameObject.AddComponent<AudioSource>();

            Debug.Log(string.Format("{0}{1}/{2}{3}", FilesPath, SoundTrack, prelude_prefix, SoundTrack));

            // For SoundTrack alarm, the three paths are "Sound/looped/alarm/pre_alarm",
            // ".../body_alarm" and ".../end_alarm".
            AudioClip preludeAudioClip = Resources.Load(string.Format("{0}{1}/{2}{3}", FilesPath, SoundTrack, prelude_prefix, SoundTrack)) as AudioClip;
            AudioClip bodyAudioClip = Resources.Load(string.Format("{0}{1}/{2}{3}", FilesPath, SoundTrack, body_prefix, SoundTrack)) as AudioClip;       
            AudioClip endingAudioClip = Resources.Load(string.Format("{0}{1}/{2}{3}", FilesPath, SoundTrack, ending_prefix, SoundTrack)) as AudioClip;

            // If any part is missing, Start returns with the three sources added but without
            // clips.
            if (null == preludeAudioClip || null == bodyAudioClip || null == endingAudioClip)
            {
                Debug.LogError("Error loading track from resources");
                return;
            }

            prelude.clip = preludeAudioClip;
            prelude.volume = Volume;

            body.clip = bodyAudioClip;
            body.volume = Volume;

            ending.clip = endingAudioClip;
            ending.volume = Volume;
                
            // Only the body loops. The prelude and ending play once, and the state machine waits
            // until they stop.
            body.loop = true;
        }

        private void stopAll()
        {
            prelude.Stop();
            body.Stop();
            ending.Stop();
        }

        private void Update()
        {
            // Volume is pushed only when it has changed. oldVolume is captured in Start, so a
            // change made before Start is also caught by the first comparison.
            if (!Mathf.Approximately(Volume, oldVolume))
            {
                prelude.volume = Volume;
                body.volume = Volume;
                ending.volume = Volume;
                oldVolume = Volume;
            }

            // TurnOn is acted on only in the steady on and off states. A change made during a
            // transition takes effect on the frame after that transition finishes.
            if (TurnOn && state == StateType.off)
            {
                SwitchOn();
            }

            if (!TurnOn && state == StateType.on)
            {
                SwitchOff();
            }

            switch (state)
            {
                case StateType.off_To_On:
                    {
                        // The second check is not an else. If the prelude is not playing right
                        // after Play, the body starts in the same frame.
                        if (oldState == StateType.off && !prelude.isPlaying)
                        {
                            stopAll();
                            prelude.Play();
                            oldState = StateType.off_To_On;
                        }
                        if (oldState == StateType.off_To_On && !prelude.isPlaying)
                        {
                            state = StateType.on;
                            oldState = StateType.on;
                            body.Play();
                        }
                    }
                    break;
                case StateType.on_To_Off:
                    {
                        // This is an else-if, so the move to off happens on a later frame than the
                        // one that starts the ending. stopAll has already silenced the body.
                        if (oldState == StateType.on && !ending.isPlaying)
                        {
                            stopAll();
                            ending.Play();
                            oldState = StateType.on_To_Off;
                        }
                        else if (oldState == StateType.on_To_Off && !ending.isPlaying)
                        {
                            state = StateType.off;
                            oldState = StateType.off;
                        }
                    }
                    break;
            }
        }

        public void SwitchOn()
        {
            // SwitchOn and SwitchOff reset oldState so that the transition's first branch starts
            // its clip. If TurnOn disagrees with the call, Update reverses the change once the
            // resulting steady state is reached.
            oldState = StateType.off;
            state = StateType.off_To_On;
        }

        public void SwitchOff()
        {
            oldState = StateType.on;
            state = StateType.on_To_Off;
        }

        /// <summary>
        /// string.Format turns these value names into the folder and file names, so renaming a
        /// value changes the resource path.
        /// </summary>
        public enum SE_LoopedWaveEnum
        {
            ventilator,
            magnet,
            alarm
        }
    }
}
