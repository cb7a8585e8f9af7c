/*
 * Runs an action once after a delay: Create spawns a dedicated GameObject carrying the timer,
 * Update counts the delay down by frame time each frame, and the object destroys itself right
 * after firing, so a delay of zero or less fires on the first Update.
 */
using System;
using UnityEngine;

public class DefferedActionTimer : MonoBehaviour {
    public static DefferedActionTimer Create(Action action, float delay) {
        GameObject     obj      = new GameObject("DefferedActionTimer");
        DefferedActionTimer daTimer     = obj.AddComponent<DefferedActionTimer>();
        daTimer._action   = action;
        daTimer._actionDelay = delay;

        return daTimer;
    }

    static public void DestroyTimer(ref DefferedActionTimer daTimer) {
        if (null != daTimer) {
            daTimer.DestroySelf();

            daTimer = null;
        }
    }

    private float _actionDelay = 0;
    private Action _action;
    
    private void Update() {
        _actionDelay -= Time.deltaTime;

        if (_actionDelay <= 0)
        {
            _action();
            DestroySelf();
        }
    }

    public void DestroySelf() {
        // Swapping in an empty delegate keeps a cancelled timer from firing, because Unity's
        // Destroy only takes effect at the end of the frame and Update may still run once more.
        _action = delegate() {};
        Destroy(gameObject);
    }
}
