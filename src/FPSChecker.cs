/*
 * Shows a smoothed frame rate. A ring of 100 timestamps gives the mean rate over the last 99
 * intervals, which is blended into a running value shown on the label.
 */
using UnityEngine;

public class FPSChecker : MonoBehaviour
{
    private const int STEPS_COUNT = 100;
    private const int STEPS_COUNT_M1 = STEPS_COUNT - 1;
    private const float fSTEPS_COUNT_M1 = STEPS_COUNT_M1;
    
    public UILabel Label;
    private int _step;
    private float _fps;
    private readonly float[] _timestamps = new float[STEPS_COUNT];

    void Awake()
    {
        for (var i = 0; i < STEPS_COUNT; i++)
        {
            _timestamps[i] = 0f;
        }
    }

	void Update ()
	{
        var now = _timestamps[_step] = Time.realtimeSinceStartup;
	    var nextStep = _step == STEPS_COUNT_M1 ? 0 : _step + 1;
        var fps = fSTEPS_COUNT_M1/(now - _timestamps[nextStep]);
        // The new sample weighs 1/20; for example, old 60 and sample 80 give 61.
        _fps = (_fps*19f + fps)*.05f;
	    Label.text = "FPS: " + _fps;
	    _step = nextStep;
	}
}
