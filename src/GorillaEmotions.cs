/*
 * Animates this object's local rotation as a constant idle sway that a positive or negative
 * emotion can briefly override. SetEmotion reaches the last instance that ran Awake and sets a
 * signed target: +2 for positive, -2 for negative, 0 for idle. Update moves that target back
 * toward zero by deltaTime, so an emotion fades over about two seconds. The smoothed target then
 * weights a blend from the idle pose toward a pitch nod (positive) or a yaw-and-roll shake
 * (negative).
 */
using UnityEngine;

public class GorillaEmotions : MonoBehaviour {
    public enum EmotionType { Idle, Negative, Positive };
    private const float NegativeAmplitude = 20;
    private const float NegativeFrequency = 2.5f;

    private const float PositiveAmplitude = 20;
    private const float PositiveFrequency = 3.5f;

    private const float IdleAmplitude = 7;
    private const float IdleFrequency = 0.85f;

    private const float PosNegDuration = 2;

    private Transform _ownTransform;
    /// <summary>
    /// Signed countdown in seconds. Its sign picks the emotion and its size the remaining strength;
    /// a value within 0.01 of zero is not decayed further.
    /// </summary>
    private float     _posNegTarget;
    private float     _posNegFloater;
    
	private static GorillaEmotions _instance = null;
	public static void SetEmotion(EmotionType emotion) {
        if (null == _instance) return;

        if (emotion == EmotionType.Positive) {
            _instance._posNegTarget = PosNegDuration;
        }
        if (emotion == EmotionType.Negative) {
            _instance._posNegTarget = -PosNegDuration;
        }
        if (emotion == EmotionType.Idle) {
            _instance._posNegTarget = 0f;
        }
	}

    void Awake() {
        _instance = this;
        _ownTransform = this.transform;
    }

    void OnDestroy() {
        if (_instance == this) _instance = null;
    }
    /// <summary>
    /// Inspector triggers that are consumed on the next Update. If both are set in the same frame,
    /// Negative is applied second and wins.
    /// </summary>
    public bool POSITIVE;
    public bool NEGATIVE;
    
    float _time;
    float _posTime;
    float _negTime;
    void Update() {
        _time = Time.realtimeSinceStartup;

        if(POSITIVE) {
            SetEmotion(EmotionType.Positive);
            POSITIVE = false;
        }

        if(NEGATIVE) {
            SetEmotion(EmotionType.Negative);
            NEGATIVE = false;
        }

        // POSITIVE - (+) / NEGATIVE - (-)
        if (_posNegTarget > 0.01f) {
            _posNegTarget -= Time.deltaTime;
            if(_posNegTarget < 0) _posNegTarget = 0;
        }
        if (_posNegTarget < -0.01f) {
            _posNegTarget += Time.deltaTime;
            if(_posNegTarget > 0) _posNegTarget = 0;
        }

        // Per-frame exponential smoothing, so it depends on frame rate: from 0 with a target of 2,
        // the floater is about 0.1 after one frame.
        _posNegFloater = _posNegFloater * 0.95f + _posNegTarget * 0.05f;

        // mid swings between 0 and 3 on a cycle of roughly nine seconds and scales both shake
        // speeds. Accumulating phase in _negTime and _posTime keeps the waves continuous while
        // that speed changes.
        float mid = Mathf.Sin(_time * 0.7f) * 1.5f + 1.5f;
        _negTime += Time.deltaTime * NegativeFrequency * mid;
        float negVal = Mathf.Sin(_negTime) * NegativeAmplitude;
        Quaternion negTarget = Quaternion.Euler(0f, -negVal * 0.8f, negVal);
        float negFactor = _posNegFloater < 0 ? -_posNegFloater : 0f;

        _posTime += Time.deltaTime * PositiveFrequency * mid;
        float posVal = Mathf.Sin(_posTime) * PositiveAmplitude;
        Quaternion posTarget = Quaternion.Euler(posVal, 0, 0);
        float posFactor = _posNegFloater > 0 ? _posNegFloater : 0f;

        float idleVal = Mathf.Sin(_time * IdleFrequency) * IdleAmplitude;
        Quaternion idleRot = Quaternion.Euler(idleVal, -idleVal, idleVal * 0.7f);

        _ownTransform.localRotation = idleRot;

        // Slerp clamps its weight to 0..1, so a floater above 1 gives the full pose. The floater
        // has only one sign at a time, so at most one of the two blends moves the rotation.
        _ownTransform.localRotation = Quaternion.Slerp(_ownTransform.localRotation, negTarget, negFactor);
        _ownTransform.localRotation = Quaternion.Slerp(_ownTransform.localRotation, posTarget, posFactor);
    }

}
