/*
 * Every frame, in the editor too, replaces each flagged axis of the local scale with its factor
 * times the HUD width; unflagged axes keep their current value.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FlexibleScale : MonoBehaviour
{
    public float ScaleX = 1.0f;
    public float ScaleY = 1.0f;
    public float ScaleZ = 1.0f;

	public bool ForX = false;
	public bool ForY = false;
	public bool ForZ = false;

	private Transform _ownTransform;

    void Awake()
    {
		_ownTransform = transform;
    }

    void Update()
    {
		Vector3 scale = _ownTransform.localScale;
		
		if ( ForX ) {
			scale.x = ScaleX * HUDScreenAspect.HUDScreenWidth;
		}

		if ( ForY ) {
			// Y and Z are multiplied by the width as well, so a factor of 1 on every axis gives a
			// uniform scale.
			scale.y = ScaleY * HUDScreenAspect.HUDScreenWidth;
		}

		if ( ForZ ) {
			scale.z = ScaleZ * HUDScreenAspect.HUDScreenWidth;
		}

		_ownTransform.localScale = scale;
    }
}
