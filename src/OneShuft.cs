/*
 * A straight beam effect between two grid points: Init aims and stretches the inner transform
 * along one axis, and Update fades its tint over LifeTime of real time, then destroys the object.
 * Until Init is called, Update does nothing.
 */
using UnityEngine;

public class OneShuft : MonoBehaviour
{
	public Transform InnerOffset;
	public float LifeTime = 0.075f;
	float? _endTime;
	public float EffectWidth = 50f;
	public MeshRenderer MRenderer;
	public Color OwnColor;

	public void Init (int fromX, int fromY, int toX, int toY)
	{
		_endTime = Time.realtimeSinceStartup + LifeTime;
		InnerOffset.localPosition = new Vector3 (fromX, fromY);
		gameObject.SetActive (true);
		// Horizontal movement takes priority when both axes differ; equal endpoints leave rotation
		// and scale unchanged. Scale y is the beam length.
		if (toX > fromX) {
			InnerOffset.localRotation = Quaternion.Euler (0, 0, 270);
			InnerOffset.localScale = new Vector3 (EffectWidth, Mathf.Abs (toX - fromX), 1);
		} else if (toX < fromX) {
			InnerOffset.localRotation = Quaternion.Euler (0, 0, 90);
			InnerOffset.localScale = new Vector3 (EffectWidth, Mathf.Abs (toX - fromX), 1);
		} else if (toY > fromY) {
			InnerOffset.localRotation = Quaternion.Euler (0, 0, 0);
			InnerOffset.localScale = new Vector3 (EffectWidth, Mathf.Abs (toY - fromY), 1);
		} else if (toY < fromY) {
			InnerOffset.localRotation = Quaternion.Euler (0, 0, 180);
			InnerOffset.localScale = new Vector3 (EffectWidth, Mathf.Abs (toY - fromY), 1);
		}
	}
	
	void Update ()
	{
		if (_endTime == null) {
			return;
		}
		if (_endTime.Value <= Time.realtimeSinceStartup) {
			Destroy (gameObject);
			_endTime = null;
			return;
		}
		float t = Mathf.Clamp01 ((_endTime.Value - Time.realtimeSinceStartup) / LifeTime);
		// The tint is written to the shared material, so every renderer using that material sees
		// the fade.
		MRenderer.sharedMaterial.SetColor ("_TintColor", OwnColor * t);
	}
}
