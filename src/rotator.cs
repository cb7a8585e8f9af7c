/*
 * Spins the object about its Y axis at 120 degrees per second.
 */
using UnityEngine;

public class rotator : MonoBehaviour {
   
	void Update ()
	{
	    transform.Rotate (0f, Time.deltaTime * 120f, 0f);
	}
}
