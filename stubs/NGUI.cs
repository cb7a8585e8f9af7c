// Stands in for NGUI: the widgets (UILabel, UISprite), UIAtlas, UIRoot, UIScrollBar, UIPopupList,
// SpringPanel and Localization. Nothing is drawn; the state a renderer would read is kept.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
	public Color effectColor = Color.black;
}

public class UISprite : UIWidget { }

public class UIAtlas : MonoBehaviour
{
	[Serializable]
	public class Sprite
	{
		public string name;
		public Rect outer;
		public Rect inner;
	}

	public enum Coordinates { Pixels, TexCoords }

	public Material spriteMaterial;
	public List<Sprite> spriteList = new List<Sprite>();
	public Coordinates coordinates;

	public Sprite GetSprite(string name) => spriteList.Find(s => s.name == name);
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight;
	public int minimumHeight;
	public int maximumHeight;
}

public class UIScrollBar : MonoBehaviour
{
	public delegate void OnScrollBarChange(UIScrollBar sb);

	public OnScrollBarChange onChange;
	[SerializeField] float _scrollValue;

	// Clamped to 0..1; onChange hears every change.
	public float scrollValue
	{
		get { return _scrollValue; }
		set
		{
			value = Mathf.Clamp01(value);
			if (_scrollValue == value) return;
			_scrollValue = value;
			if (onChange != null) onChange(this);
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName;
	[SerializeField] string _selection;

	// A new selection is sent to eventReceiver's functionName.
	public string selection
	{
		get { return _selection; }
		set
		{
			if (_selection == value) return;
			_selection = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}

// Eases its transform's local position to target, then disables itself.
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	void Update()
	{
		Transform t = transform;
		t.localPosition = Vector3.Lerp(t.localPosition, target, 1 - (float)Math.Exp(-strength * Time.deltaTime));
		if ((t.localPosition - target).sqrMagnitude < 0.01f)
		{
			t.localPosition = target;
			enabled = false;
		}
	}
}

// Languages are TextAssets named after the language; currentLanguage picks one of them.
public class Localization : MonoBehaviour
{
	public static Localization instance { get; private set; }

	public TextAsset[] languages;
	[SerializeField] string _currentLanguage;

	public string currentLanguage
	{
		get { return _currentLanguage ?? (languages != null && languages.Length > 0 ? languages[0].name : null); }
		set
		{
			if (languages != null && Array.Exists(languages, l => l != null && l.name == value)) _currentLanguage = value;
		}
	}

	void Awake() { instance = this; }
	void OnDestroy() { if (instance == this) instance = null; }
}
