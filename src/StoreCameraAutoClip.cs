/*
 * Each frame, and in edit mode too, the store camera's viewport is narrowed to a centred strip
 * 1137.77 units wide.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StoreCameraAutoClip : MonoBehaviour
{

	public Camera OwnCamera;
	
	void Update()
	{
		float sceneW = 1137.77f;
		float curScreenW = HUDScreenAspect.HUDScreenWidth;
		// If the HUD screen is 1600 wide, portionX is about 0.711, so the viewport starts at x ≈
		// 0.144.
		float portionX = sceneW / curScreenW;

		OwnCamera.rect = new Rect(0.5f * (1 - portionX), 0.0f, portionX, 1.0f);
	}

}
