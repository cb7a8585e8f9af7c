using UnityEngine;

/// <summary>
/// Shows the bonus time ("+3", "+50%") by the timer as a copy of its fly text template, in the
/// template's colour.
/// </summary>
public class AddTimeLabels : MonoBehaviour
{
	public FlyText OriginalFlyText;

	static AddTimeLabels _instance = null;

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		_instance = null;
	}

	public static void Show(string text)
	{
		FlyText original = _instance.OriginalFlyText;
		GameObject go = Instantiate(original.gameObject) as GameObject;
		go.transform.parent = original.transform.parent;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		go.GetComponent<FlyText>().Init(original.OwnLabel.color, text, 1f);
	}
}
