/*
 * Sizes a play grid in cells from the screen's physical size and places a camera so the grid fills
 * the view. Each public property calls CheckInited first, so the first read computes everything
 * into the static fields and later reads return those cached values even if the screen changes.
 */
using UnityEngine;

public static class ByDeviceSettings
{
	private const float INCH_PER_CELL = 0.23f;

	public static float GetScreenDPI ()
	{
		var dpi = Screen.dpi;
		// Screen.dpi is 0 when the platform cannot report it, so 160 is used instead to keep the
		// inch math from dividing by zero.
		if (dpi < 1) {
			dpi = 160; // some value by default
		}
		return dpi;
	}

	/// <summary>
	/// Gets the horizontal part of camera FOV
	/// </summary>
	/// <returns>The horizontal FOV in radians.</returns>
	private static float GetHorizontalFOV ()
	{
		// Assumes a 60-degree vertical view (half-angle PI/6) and derives the matching full
		// horizontal angle from the screen's aspect ratio.
		var alpha = Mathf.PI / 6f;
		var bB = Screen.height / 2f;
		var aC = bB / Mathf.Sin (alpha);
		var aB2 = aC * aC - bB * bB;
		var oC = Screen.width / 2f;
		var ab = Mathf.Sqrt (aB2 + oC * oC);
		return 2 * Mathf.Asin (oC / ab);
	}

	private static int _netWidth;
	private static int _netHeight;
	private static Vector3 _camPosition;
	private static float _freeBottomSpace;

	private static float GetHUDVerticalPercent ()
	{
		if (Screen.width > Screen.height) {
			// [131 / 1280] - 0.1023437500
			return 131f / 1280f;
		}
		// [131 / 1280] - 0.1023437500 (from PSD to HD Height)
		return 131f / (1280f * Screen.height / Screen.width);
	}

	private static bool _inited = false;

	private static void CheckInited ()
	{
		if (_inited) {
			return;
		}
		var dpi = GetScreenDPI ();
		var inchWidth = Screen.width / dpi;
		var inchHeight = Screen.height / dpi;
		// One cell is 0.23 inch, capped at 18 cells: a 1080-pixel width at 480 dpi is 2.25 inches,
		// which gives 10 cells.
		_netWidth = Mathf.RoundToInt (inchWidth / INCH_PER_CELL);
		_netWidth = Mathf.Clamp (_netWidth, 0, 18);
		var alpha = GetHorizontalFOV () / 2f;
		var bC = _netWidth / 2f + 0.05f;
		var aC = bC / Mathf.Sin (alpha);
		// aB is the camera height at which half the grid width, plus a 0.05 margin, just fits
		// inside the horizontal half-angle.
		var aB = Mathf.Sqrt (aC * aC - bC * bC);
		// HUD
		var hP = GetHUDVerticalPercent ();
		// Height in cells keeps the screen aspect. For 1080x1920 with 10 columns it is 17.78; the
		// HUD share of 131/2275.6 leaves 16.75, and the +0.09 before truncation gives 16 rows.
		var screenHeightInCells = inchHeight * _netWidth / inchWidth;
		var usableHeightInCells = screenHeightInCells * (1f - hP);
		_netHeight = (int)(usableHeightInCells + 0.09f);
		var bottomSpace = screenHeightInCells * hP - (screenHeightInCells - _netHeight) * 0.5f;
		_camPosition = new Vector3 (0, aB, bottomSpace);
		_freeBottomSpace = 1f - hP - _netHeight / screenHeightInCells;
		_inited = true;
	}

	public static int NetWidth {
		get {
			CheckInited ();
			return _netWidth;
		}
	}

	public static int NetHeight {
		get {
			CheckInited ();
			return _netHeight;
		}
	}

	public static Vector3 CameraPosition {
		get {
			CheckInited ();
			return _camPosition;
		}
	}

	public static float FreeBottomSpace {
		get {
			CheckInited ();
			return _freeBottomSpace;
		}
	}
}
