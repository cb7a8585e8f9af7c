/*
 * Animates a freshly spawned gem with a spin burst and a scale pulse, and spawns flash effects
 * near it at random intervals.
 */
using UnityEngine;

public class SpawnedGem : MonoBehaviour
{
	public Transform GemTransform;
	float Lifetime;
	float flashTime;
	Vector3 defScale = Vector3.one;

	void Awake ()
	{
		defScale = GemTransform.localScale;
	}

	void Update ()
	{
		Lifetime += Time.deltaTime;
		// Over about the first 1.57 seconds the sine runs one full cycle: speed goes 20, 520,
		// -480, 20 and scale goes 1, 1.25, 0.75, 1, then both stay near those resting values.
		float speedCoeff = Mathf.Sin (Mathf.Clamp (Lifetime, 0, 1.570750f) * 4);
		float speed = speedCoeff * 500 + 20;
		Vector3 rot = GemTransform.rotation.eulerAngles;
		rot.z += Time.deltaTime * speed;
		GemTransform.rotation = Quaternion.Euler (rot);

		GemTransform.localScale = defScale * (speedCoeff * 0.25f + 1f);

		flashTime -= Time.deltaTime;
		if (flashTime < 0) {
			flashTime = Random.Range (0.1f, 1f);
			// Waits 10 * (1 - r^2) for r in 0.1..1, so between 0 and 9.9 seconds; the first frame
			// always flashes because flashTime starts at 0.
			flashTime = 1 - flashTime * flashTime;
			flashTime *= 10;

			var offsetFlashing = new Vector3 (Random.Range (-0.15f, 0.15f), 0, Random.Range (-0.15f, 0.15f));
			SpawnGemFlashing.Spawn (transform.position + offsetFlashing);
		}
	}
}
