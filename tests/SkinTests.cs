/*
 * Checks that a picked skin changes the board's material, its texture coordinates and the HUD
 * tint, and that the choice is kept through a restart. DrawnWith checks each drawn tile's vertices
 * for its sprite corner and then the renderer's material. The skin is picked first through
 * Settings and then through the pause and settings menus, and the prefs file is reloaded to
 * confirm it is kept.
 */
using System.Linq;
using Stubs;
using UnityEngine;
using Xunit;

public class SkinTests : GameTest
{
	// The board renders with the skin's material, and each drawn tile's front face starts at the
	// corner of its sprite in the skin's atlas.
	static bool DrawnWith(Skin skin)
	{
		GameplayVisual visual = Gameplay.Instance.Visual;
		GameplayVisual.VisState[,] states = visual.VisStates;
		Vector2[] uv = visual.VisibleObjectsOffset.GetComponent<MeshFilter>().mesh.uv;
		// n is the vertex count per plate: 1200 / (4·3) = 100.
		int w = states.GetLength(0), h = states.GetLength(1), n = uv.Length / (w * h);
		for (int x = 0; x < w; x++)
			for (int y = 0; y < h; y++)
			{
				int state = states[x, y].resultState;
				// Empty cells and states from STATE_SHADOW upward have no sprite to check.
				if (state <= 0 || state >= Plate.STATE_SHADOW)
					continue;
				Rect r = skin.PlatesAtlas.GetSprite(state.ToString()).inner;
				// This is the sprite's lower-left pixel corner with v flipped, which is the front
				// face's (0,0) corner.
				float u = r.xMin / skin.PlatesTexture.width, v = 1 - r.yMin / skin.PlatesTexture.height;
				if (!uv.Skip((x * h + y) * n).Take(n).Any(p => Mathf.Approximately(p.x, u) && Mathf.Approximately(p.y, v)))
					return false;
			}
		return visual.VisibleObjectsOffset.GetComponent<MeshRenderer>().material == skin.PlatesMaterial;
	}

	[Fact]
	public void PickedSkinRedrawsTheBoardAndSurvivesARestart()
	{
		Settings.CurrentSkin = Settings.SkinType.Halloween;
		StartRound();
		Assert.Equal("Halloween", SkinsController.CurrentSkin.name);
		Assert.True(DrawnWith(SkinsController.CurrentSkin));
		UILabel caption = GameObject.Find("ButtonPause").transform.FindChild("Caption").GetComponent<UILabel>();
		// The caption mixes three parts white with one part UIColor; a UIColor of (1,0,0,1) gives
		// (1,0.75,0.75,1).
		Assert.Equal((Color.white * 3 + SkinsController.CurrentSkin.UIColor) * 0.25f, caption.color);

		Do("click ButtonPause", "click ButtonSettings", "click SkinGalaxy", "click ButtonSettingsBack", "click ButtonResume", "wait 1");
		Assert.Equal("Galaxy", SkinsController.CurrentSkin.name);
		Assert.True(DrawnWith(SkinsController.CurrentSkin));
		Assert.Equal((Color.white * 3 + SkinsController.CurrentSkin.UIColor) * 0.25f, caption.color);

		Engine.Reset();
		Engine.SetPrefsFile(PrefsFile);
		// The skin is stored in PlayerPrefs as the enum's number in text form.
		Assert.Equal(((int)Settings.SkinType.Galaxy).ToString(), PlayerPrefs.GetString("CurrentSkin"));
		StartRound();
		Assert.Equal("Galaxy", SkinsController.CurrentSkin.name);
		Assert.True(DrawnWith(SkinsController.CurrentSkin));
	}
}
