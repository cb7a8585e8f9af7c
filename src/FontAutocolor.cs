/*
 * Tints the label toward the current skin's UI colour, three parts white to one part skin, and
 * sets a black effect colour; this runs once every eleven frames, starting on the first.
 */
using UnityEngine;

public class FontAutocolor : MonoBehaviour {
    private UILabel OwnLabel;
    private int _checkStep = 10;
	// Use this for initialization
	void Awake () {
        OwnLabel = gameObject.GetComponent<UILabel>();
	}

	// Update is called once per frame
	void Update () {
        if (_checkStep < 10) { ++_checkStep; return; }
        _checkStep = 0;

        if (null != SkinsController.CurrentSkin)
        {
            // Alpha is blended the same way, so it never drops below 0.75.
            OwnLabel.color = (Color.white * 3 + SkinsController.CurrentSkin.UIColor) * 0.25f;
            OwnLabel.effectColor = Color.black;
        }
	}
}
