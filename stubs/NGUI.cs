// Stands in for NGUI: the widgets (UILabel, UISprite), UIAtlas, UIRoot, UIScrollBar, UIPopupList,
// SpringPanel, Localization and UILocalize. Nothing is drawn; the state a renderer would read is kept.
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

// Languages are TextAssets named after the language, of "key = value" lines; currentLanguage picks
// one of them as the dictionary, keeps its name in PlayerPrefs ("Language") and sends OnLocalize to
// the UI. On waking it takes the saved language, else the first one.
public class Localization : MonoBehaviour
{
	public static Localization instance { get; private set; }

	public TextAsset[] languages;
	[SerializeField] string _currentLanguage;
	Dictionary<string, string> _dictionary = new Dictionary<string, string>();

	public string currentLanguage
	{
		get { return _currentLanguage; }
		set
		{
			TextAsset asset = languages == null ? null : Array.Find(languages, l => l != null && l.name == value);
			if (asset == null) return;
			_currentLanguage = value;
			_dictionary = new Dictionary<string, string>();
			foreach (string line in asset.text.Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq > 0) _dictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
			}
			PlayerPrefs.SetString("Language", value);
			foreach (UnityEngine.Object o in FindObjectsOfType(typeof(UILocalize))) ((UILocalize)o).gameObject.SendMessage("OnLocalize", this);
		}
	}

	// The current language's value for key, or null.
	public string Get(string key)
	{
		string value;
		return key != null && _dictionary.TryGetValue(key, out value) ? value : null;
	}

	void Awake()
	{
		instance = this;
		currentLanguage = PlayerPrefs.GetString("Language", languages != null && languages.Length > 0 ? languages[0].name : null);
	}

	void OnDestroy() { if (instance == this) instance = null; }
}

// On a UILabel: sets its text to the current language's value for key when it is enabled and on
// OnLocalize; a key the dictionary lacks leaves the text as it is.
public class UILocalize : MonoBehaviour
{
	public string key;

	void OnEnable() { OnLocalize(Localization.instance); }

	void OnLocalize(Localization loc)
	{
		string value = loc == null ? null : loc.Get(key);
		if (value != null) GetComponent<UILabel>().text = value;
	}
}
