/*
 * Builds a button from its child widgets: it finds the optional background, pressed-background and
 * caption, sizes both backgrounds to Width × Height, and makes sure a BoxCollider exists whose
 * size is the tap-zone factors times those dimensions. Press events from ButtonHelper show the
 * pressed background only while the button is held. Because of ExecuteInEditMode, Awake also runs
 * in the editor, so the layout is applied there too.
 */
using UnityEngine;


[ExecuteInEditMode]
public class Button : ButtonHelper
{
	private void Awake() {
		CheckChanges();
	}

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// The base call runs first, so IsPressed and the tap or release delegate fire before the
    /// pressed sprite toggles.
    /// </summary>
    protected override void OnPress(bool pressed) {
		base.OnPress( pressed );

		if ( pressed ) {
			if ( null != _backgroundPressedSprite ) {
				_backgroundPressedSprite.gameObject.SetActive( true );
			}
		} else {
			if ( null != _backgroundPressedSprite ) {
				_backgroundPressedSprite.gameObject.SetActive( false );
			}
		}
	}
	
	/// <summary>
	/// Expects children named "Background", "BackgroundPressed" and "Caption"; any of them may be
	/// missing.
	/// </summary>
	private void CheckChanges() {
        Transform t = null;

		t = transform.FindChild("Background");
		_backgroundSprite = (null == t) ? null : t.gameObject.GetComponent<UISprite>();
		
		t = transform.FindChild("BackgroundPressed");
		_backgroundPressedSprite = (null == t) ? null : t.gameObject.GetComponent<UISprite>();
		
		t = transform.FindChild("Caption");
		_ownCaptionLabel = (null == t) ? null : t.gameObject.GetComponent<UILabel>();
		
		// An existing collider is reused, so a second one is never added.
		BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
		if ( null == boxCollider ) {
			boxCollider = gameObject.AddComponent<BoxCollider>();
		}
		
		if ( null != _backgroundSprite ) {
			_backgroundSprite.transform.localScale = new Vector3( Width, Height, 1.0f );
		}
		
		if ( null != _backgroundPressedSprite ) {
			_backgroundPressedSprite.transform.localScale = new Vector3( Width, Height, 1.0f );
		}
		
		// The pressed look starts hidden; OnPress shows it only while the button is held.
		if ( null != _backgroundPressedSprite ) {
			_backgroundPressedSprite.gameObject.SetActive( false );
		}
		
		boxCollider.center = Vector3.zero;
		// Width 500 with TapZoneXScaleFactor 1.2 gives a collider 600 wide, centred on the button.
		float s_x = TapZoneXScaleFactor * Width;
		float s_y = TapZoneYScaleFactor * Height;
		boxCollider.size = new Vector3( s_x, s_y, 1.0f );
	}

	public float Width = 500.0f;
	public float Height = 216.0f;
	
	public float TapZoneXScaleFactor = 1.0f;
	public float TapZoneYScaleFactor = 1.0f;

    private UISprite _backgroundSprite;
    private UISprite _backgroundPressedSprite;
    private UILabel _ownCaptionLabel;

    public string Caption
    {
        // Reads as an empty string, and ignores writes, when no Caption child was found.
        get { return (null == _ownCaptionLabel) ? string.Empty : _ownCaptionLabel.text; }
        set { if (null != _ownCaptionLabel) _ownCaptionLabel.text = value; }
    }
}
