/*
 * Publishes the HUD size in static fields for other components and locks the UI root to that
 * height. The shorter screen side is fixed at 1280 units and the longer side is scaled by the
 * aspect ratio. In play mode it computes once in Awake and removes itself; in the editor it
 * recalculates every frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HUDScreenAspect : MonoBehaviour
{
    public UIRoot uiRoot;

	void Awake()
    {
        Refresh();

        if (Application.isPlaying)
        {
            enabled = false;
            DestroyImmediate(this);
        }
    }

    void Update()
    {
        Refresh();
	}

    /// <summary>
    /// Both stay at 1 until the first Refresh.
    /// </summary>
    public static float HUDScreenHeight = 1.0f;
    public static float HUDScreenWidth = 1.0f;

    void Refresh()
    {
        if (Screen.width > Screen.height)
        {
            HUDScreenHeight = 1280.0f;
            // 1920 × 1080 gives a width of about 2275.56; portrait 1080 × 1920 instead fixes the
            // width at 1280 and gives a height of about 2275.56, rounded to 2276 for the root.
            HUDScreenWidth = HUDScreenHeight * Screen.width / Screen.height;

            uiRoot.manualHeight = Mathf.RoundToInt(HUDScreenHeight);
            uiRoot.maximumHeight = Mathf.RoundToInt(HUDScreenHeight);
            uiRoot.minimumHeight = Mathf.RoundToInt(HUDScreenHeight);
        }
        else {
            HUDScreenWidth = 1280.0f;
            HUDScreenHeight = HUDScreenWidth * Screen.height / Screen.width;

            uiRoot.manualHeight = Mathf.RoundToInt(HUDScreenHeight);
            uiRoot.maximumHeight = Mathf.RoundToInt(HUDScreenHeight);
            uiRoot.minimumHeight = Mathf.RoundToInt(HUDScreenHeight);
        }
    }
}
