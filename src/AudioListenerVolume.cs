/*
 * Copies Settings.SoundVolume into AudioListener.volume on the first Update and every sixth frame
 * after that.
 */
using UnityEngine;

public class AudioListenerVolume : MonoBehaviour
{
    private int _checkStep = 5;

    private void Update()
    {
        if (_checkStep < 5)
        {
            _checkStep++;
            return;
        }
        _checkStep = 0;

        AudioListener.volume = Settings.SoundVolume;
    }
}
