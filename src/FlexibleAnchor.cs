/*
 * Every frame, in the editor too, sets local X to Anchor times the HUD width and keeps Y and Z;
 * Anchor 0.5 on a 2275.56-wide HUD gives about 1137.8.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FlexibleAnchor : MonoBehaviour
{
    public float Anchor;

	private Transform _ownTransform;

    void Awake()
    {
		_ownTransform = transform;
    }

    void Update()
    {
		Vector3 pos = _ownTransform.localPosition;
        pos.x = Anchor * HUDScreenAspect.HUDScreenWidth;
		_ownTransform.localPosition = pos;
    }
}
