/*
 * Destroys its GameObject once LifeTime seconds of real time, unaffected by timeScale, have passed
 * since Start.
 */
using UnityEngine;

public class TimedSelfDestroyer : MonoBehaviour
{
	public float LifeTime;
	float DieTime;
	void Start(){
		DieTime = Time.realtimeSinceStartup + LifeTime;
	}
	void Update (){
		if (DieTime < Time.realtimeSinceStartup) {
			enabled = false;
			Destroy(gameObject);
		}
	}
}
