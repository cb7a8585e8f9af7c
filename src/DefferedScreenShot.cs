/*
 * Takes a screenshot a few frames after it is requested. CreateShot spawns a host object whose
 * component counts down from 12 on each Update, captures at 6 and destroys itself at 1.
 */
using UnityEngine;

public class DefferedScreenShot : MonoBehaviour
{
    private int _superSize;
    private string _filename;
    private int? _step;

    public static void CreateShot(int superSize, string filename)
    {
        var go = new GameObject("DefferedScreenShot");
        var comp = go.AddComponent<DefferedScreenShot>();
        comp.Init(superSize, filename);

    }
    private void Init(int superSize, string filename)
    {
        _superSize = superSize;
        _filename = filename;
        _step = 12;
    }
    private void Update()
    {
        if(!_step.HasValue)
            return;
        
        _step--;

        // The step reaches 6 on the sixth Update after Init, and 1 on the eleventh.
        if (_step == 6)
        {
            Application.CaptureScreenshot(_filename, _superSize);
        }

        if (_step == 1)
        {
            _step = null;
            Destroy(gameObject);
            return;
        }
    }
    
}
