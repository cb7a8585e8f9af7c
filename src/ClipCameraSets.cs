/*
 * Sets the camera viewport so its side bars shrink as the screen gets taller. The aspect is mapped
 * linearly between 9:16 and 16:9, giving a side margin from 0.07 to 0.25. In play mode it applies
 * once and removes itself; in the editor it refreshes every frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ClipCameraSets : MonoBehaviour {
	
	public Camera OwnCamera;

	void Start () {
		RefreshSelf (  );
		
		if ( Application.isPlaying ) {
			DestroyImmediate (  this );
		}
	}
	
	void Update () {
		RefreshSelf();
	}

	
	void RefreshSelf()
	{
		float aspect = ((float)Screen.width) / (float)Screen.height;

        const float aspect0 = 9.0f / 16.0f;
        const float aspect1 = 16.0f / 9.0f;

        // A 4:3 screen gives wk ≈ 0.634 and a margin ≈ 0.184, which leaves a centred viewport ≈
        // 0.632 wide. The value is not clamped, so aspects outside the range extrapolate.
        float wk = (aspect - aspect0) / (aspect1 - aspect0);

        const float widthAt0 = 0.07f;
        const float widthAt1 = 0.25f;
        float narrowBlacksPart = widthAt0 + wk * (widthAt1 - widthAt0);


        OwnCamera.rect = new Rect(narrowBlacksPart, 0.0f, 1.0f - 2.0f * narrowBlacksPart, 1.0f);
	}

	private static float GetInterpolateStep( float point0, float point1, float ownPoint )
	{
		return (ownPoint - point0) / (point1 - point0);
	}
}
