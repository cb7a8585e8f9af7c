/*
 * Spins the object around Y at 20 degrees per second of game time.
 */
using UnityEngine;

public class GemRotationByY : MonoBehaviour
{
	void Update ()
	{
		Vector3 rot = transform.rotation.eulerAngles;
		rot.y += Time.deltaTime * 20;
		transform.rotation = Quaternion.Euler (rot);
	}
}
