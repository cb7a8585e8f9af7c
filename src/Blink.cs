using UnityEngine;

/// <summary>
/// A copy of an inactive template: Init shows it, then its sprite fades out and it destroys itself.
/// </summary>
public class Blink : MonoBehaviour
{
	public UISprite OwnSprite;
	public float LifeTime = 0.5f;

	private float _time;

	public void Init()
	{
		_time = 0f;
		gameObject.SetActive(true);
	}

	void Update()
	{
		_time += Time.deltaTime;
		Color c = OwnSprite.color;
		c.a = 1f - Mathf.Clamp01(_time / LifeTime);
		OwnSprite.color = c;
		if (_time > LifeTime)
			Destroy(gameObject);
	}
}
