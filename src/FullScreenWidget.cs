/*
 * Scales the object once at Start to the HUD width and height, so HUDScreenAspect's static sizes
 * must already be set.
 */
using UnityEngine;

public class FullScreenWidget : MonoBehaviour {

    // Use this for initialization
    void Start () {
        transform.localScale = new Vector3 (HUDScreenAspect.HUDScreenWidth, HUDScreenAspect.HUDScreenHeight, 1.0f);
	}
}
