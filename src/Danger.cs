/*
 * Drives a danger warning through a single static instance. SetFlashing changes the mode, the
 * property setter shows or hides the sprites and the label, and Update fades the sprites in and
 * pulses both along a sine wave whose speed depends on the mode. Calls made while no instance
 * exists are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class Danger : MonoBehaviour {
    public enum FlashingType {
        NoSet,
        NoFlashing,
        DangerMedium,
        DangerHard,
    }

    public UILabel OwnLabel;
    public List<UISprite> OwnSprites;
    public float FlashingPeriodMedium = 3.0f;
    public float FlashingPeriodHard = 9.0f;
    private FlashingType _flashingType;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; a later instance replaces an earlier one.
    /// </summary>
    static Danger _instance = null;

    private void Awake() {
        _instance = this;
    }

    private void OnDestroy() {
        _instance = null;
    }

    public static void SetFlashing(FlashingType flashingType) {

        if (null == _instance) { return; }

        _instance.flashingType = flashingType;
    }

    private FlashingType flashingType
    {
        get { return _flashingType; }
        set {
            // Objects are toggled only on a real change. Because the field starts at NoSet,
            // setting NoSet first does nothing.
            if ( _flashingType != value ) {
                _flashingType = value;

                for( int i = 0; i < OwnSprites.Count; ++i ) {
                    // NoSet also counts as visible here; only NoFlashing hides the sprites.
                    OwnSprites[i].gameObject.SetActive( FlashingType.NoFlashing != _flashingType );
                }

                bool showLabel = FlashingType.NoFlashing != _flashingType;
                // The label shows only in the Dynamic game mode; the sprites show in any mode
                // except NoFlashing.
                if (Settings.CurrentGameMode != Settings.GameMode.Dynamic)
                {
                    showLabel = false;
                }

                OwnLabel.gameObject.SetActive(showLabel);
            }
        }
    }

    private float amplify;

    private void Update() {


        float period = 1.0f;

        switch( flashingType ) {
        case FlashingType.NoSet:
            // Resetting amplify makes the next flashing mode fade in from zero again.
            amplify = 0.0f;
            return;
        case FlashingType.NoFlashing:
            amplify = 0.0f;
            return;
        case FlashingType.DangerMedium:
            // The value multiplies time inside the sine, so the default 9 for hard flashes three
            // times as fast as 3 for medium.
            period = FlashingPeriodMedium;
            break;
        case FlashingType.DangerHard:
            period = FlashingPeriodHard;
            break;
        }


        // The wave runs on unscaled real time, while the fade-in uses scaled deltaTime.
        float t = Time.realtimeSinceStartup;
        float s = Mathf.Sin(t * period);
        // Grows with frame time, so it reaches 1 about five seconds after flashing starts.
        amplify = Mathf.Clamp01( amplify + Time.deltaTime * 0.2f);


        // Needs at least one sprite; the first sprite's colour is the template for all of them.
        Color c = OwnSprites[0].color;
        // Sprite alpha swings between 0 and 0.25 × amplify.
        c.a = amplify * 0.25f * (0.5f + 0.5f * s);
        for( int i = 0; i < OwnSprites.Count; ++i ) {
            OwnSprites[i].color = c;
        }


        // Label alpha is (1 − s)⁴ capped at 1: fully opaque while s ≤ 0, 0.0625 at s = 0.5 and
        // zero at s = 1.
        s = Mathf.Clamp01(1.0f - s);
        s *= s;
        s *= s;

        Color cc = OwnLabel.color;
        cc.a = s;
        OwnLabel.color = cc;

    }
}
