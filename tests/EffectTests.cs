/*
 * Runs the game's effect components inside a full round, in the results window or on bare objects,
 * and checks where their copies appear on the HUD, how they move, grow and fade, and when they are
 * destroyed. MatchHintedPair is the step most tests share: it gives the player a yellow crystal,
 * spends it through its button and taps the two cells the hint marked. Tests then place each
 * effect from the returned coordinates using Cell and Hud. Clones finds effect copies under the
 * HUD by their "(Clone)" names, and AssertAt compares only the x and y of their local positions.
 */
using System.Globalization;
using System.Linq;
using Stubs;
using UnityEngine;
using Xunit;

/// <summary>
/// The effect components, run as a round and the windows run them, or on objects of their own.
/// </summary>
public class EffectTests : GameTest
{
	/// <summary>
	/// Uses a yellow crystal as the player does, then taps the hinted pair; returns it (x0, y0, x1, y1).
	/// </summary>
	public static Vector4 MatchHintedPair()
	{
		// The item is added first so that the button has a crystal to spend.
		Inventory.AddItem(Inventory.InventoryItemType.YellowCrystal, 1);
		Do("click ButtonYellowCrystal");
		// Clicking the crystal puts the hinted pair into this material vector as (x0, y0, x1, y1),
		// which is where the cell coordinates come from.
		Vector4 pair = SkinsController.CurrentSkin.PlatesMaterial.GetVector("_SelectionIndex");
		Engine.Touch(Cell(pair.x, pair.y));
		Engine.Touch(Cell(pair.z, pair.w));
		return pair;
	}

	static GameObject Cell(float x, float y)
	{
		// Coordinates are truncated and padded to two digits; cell (3, 7) is looked up as
		// "TouchObj_03_07".
		return GameObject.Find(string.Format("TouchObj_{0:00}_{1:00}", (int)x, (int)y));
	}

	// Where a cell shows on the 1280-wide HUD: the camera fits the 4-cell board and 0.05 a side
	// into the HUD's width.
	static Vector3 Hud(float x, float y)
	{
		// The board's four cells plus 0.05 on each side make 4.1 units, and half of that, 2.05,
		// fills half the HUD's 1280 width. Cells are centred about 1.5, so x 0 gives 640 × -1.5 /
		// 2.05 ≈ -468.29 and x 3 gives ≈ 468.29.
		return new Vector3(640f * (x - 1.5f) / 2.05f, 640f * (y - 1f - ByDeviceSettings.CameraPosition.z) / 2.05f, 0);
	}

	static GameObject[] Clones(string name)
	{
		// Only instantiated copies match, because the search is for the name followed by "(Clone)"
		// among everything under the HUD.
		return HUDManager.Instance.GetComponentsInChildren<Transform>().Select(t => t.gameObject).Where(g => g.name == name + "(Clone)").ToArray();
	}

	static void AssertAt(Vector3 expected, GameObject go)
	{
		// Two decimal places only; z is not compared.
		Assert.Equal(expected.x, go.transform.localPosition.x, 2);
		Assert.Equal(expected.y, go.transform.localPosition.y, 2);
	}

	[Fact]
	public void HintMatchBeamRingsAndTimedEffectsShowWhereTheCellsAre()
	{
		StartRound();
		Vector4 p = MatchHintedPair();
		GameObject[] hints = Clones("Hint");
		// One hint is shown for each cell of the pair, in the same order as the pair's
		// coordinates.
		Assert.Equal(2, hints.Length);
		AssertAt(Hud(p.x, p.y), hints[0]);
		AssertAt(Hud(p.z, p.w), hints[1]);
		AssertAt(Hud(p.z, p.w), Clones("BlueRingSplash").Single());
		AssertAt(Hud(p.z, p.w), Clones("GoodShot").Single());

		// The beam runs from the first cell to the second, rounded to whole HUD units, and fades.
		OneShuft beam = Clones("BlueShuft").Single().GetComponent<OneShuft>();
		Vector3 from = Hud(p.x, p.y), to = Hud(p.z, p.w);
		Assert.Same(beam.transform, beam.InnerOffset.parent);
		Assert.Equal(new Vector3(Mathf.RoundToInt(from.x), Mathf.RoundToInt(from.y), 0), beam.InnerOffset.localPosition);
		// The y scale is the beam's length, the sum of the x and y gaps between the rounded ends.
		// Cells at x 0 and x 1 on one row give -468 and -156, so the length is 312.
		Assert.Equal(new Vector3(50, Mathf.Abs(Mathf.RoundToInt(to.x) - Mathf.RoundToInt(from.x)) + Mathf.Abs(Mathf.RoundToInt(to.y) - Mathf.RoundToInt(from.y)), 1), beam.InnerOffset.localScale);
		Program.Run(1);
		Assert.InRange(beam.MRenderer.sharedMaterial.GetColor("_TintColor").b, 0.1f, 0.9f);
		Program.Run(2);
		// A destroyed object compares equal to null, which is how removal is checked here and
		// below.
		Assert.True(beam == null);
		Assert.Empty(Clones("RedShuft"));

		// The splash and the "good shot" marker go away before the hints do, and the hints last
		// longer still.
		Program.Run(15);
		Assert.Empty(Clones("BlueRingSplash"));
		Assert.Empty(Clones("GoodShot"));
		Assert.Equal(2, Clones("Hint").Length);
		Program.Run(45);
		Assert.Empty(Clones("Hint"));
	}

	[Fact]
	public void QuickSecondMatchShowsComboAndBonusTimeFlyText()
	{
		StartRound();
		MatchHintedPair();
		// The first match adds one second, shown as "+1"; the second quick match shows "+2" and a
		// Combo2.
		FlyText fly = Clones("FlyText").Select(g => g.GetComponent<FlyText>()).Single(t => t.OwnLabel.text == "+1");
		Assert.Empty(Clones("Combo2"));
		Program.Run(15);
		// Halfway through its life the text has grown and begun to fade.
		Assert.InRange(fly.OwnLabel.transform.localScale.x, 80f, 105f);
		Assert.InRange(fly.OwnLabel.color.a, 0.5f, 0.99f);
		Assert.Equal(Color.green.g, fly.OwnLabel.color.g);

		Vector4 p = MatchHintedPair();
		GameObject combo = Clones("Combo2").Single();
		// Pushed toward the screen's middle: a portrait screen's shifts.
		Vector3 at = Hud(p.z, p.w);
		// A cell right of the middle, at x 468.29, places the combo at 268.29, and one left of it
		// moves the combo 250 to the right. The vertical shift is 600 toward the middle.
		AssertAt(new Vector3(at.x + (at.x > 0 ? -200 : 250), at.y + (at.y > 0 ? -600 : 600), 0), combo);
		Assert.Contains(Clones("FlyText"), g => g.GetComponent<FlyText>().OwnLabel.text == "+2");
		Program.Run(20);
		Assert.True(fly == null);
	}

	[Fact]
	public void GorillaNodsAfterAGoodShot()
	{
		StartRound();
		Transform gorilla = Object.FindObjectOfType(typeof(GorillaEmotions)) is GorillaEmotions g ? g.transform : null;
		// The idle gorilla already has a turn about y, so a y of zero after the match can only
		// come from the nod.
		Assert.NotEqual(0f, gorilla.localRotation.y);
		MatchHintedPair();
		// The nod's weight passes 1 after about 0.7 s; the blend then holds the nod alone.
		Program.Run(25);
		Quaternion q = gorilla.localRotation;
		Assert.Equal(0f, q.y, 5);
		Assert.Equal(0f, q.z, 5);
		Assert.NotEqual(0f, q.x);
		Program.Run(90);
		Assert.NotEqual(0f, gorilla.localRotation.y);
	}

	[Fact]
	public void CrystalButtonIconPulsesWhenItsCountChanges()
	{
		StartRound();
		Transform icon = HUDManager.Instance.ButtonYellowCrystal.transform.FindChild("Icon");
		Inventory.AddItem(Inventory.InventoryItemType.YellowCrystal, 1);
		float max = 0;
		// The peak of the pulse is sampled across fifteen runs, because it passes between single
		// samples.
		for (int i = 0; i < 15; i++)
		{
			Program.Run(1);
			max = Mathf.Max(max, icon.localScale.x);
		}
		// The icon swells to about 1.55 and is back at its normal size of 1 by the end.
		Assert.Equal(1.55f, max, 2);
		Assert.Equal(1f, icon.localScale.x, 4);
	}

	[Fact]
	public void ScoreCountsUpInTheResultsWindow()
	{
		Launch();
		UIMessages.CreatePostgameplayMessage(new PostgameplayMessage.PostgameplayInfo { IsWin = true, OldTotalScore = 20, NewTotalScore = 120 });
		Program.Run(1);
		// The score is read from the screen text line that holds "/TotalScore: ", taking the
		// number after the colon.
		int Score() => int.Parse(Program.ScreenText().Split('\n').Single(l => l.Contains("/TotalScore: ")).Split(':')[1]);
		int start = Score();
		Program.Run(29);
		int middle = Score();
		// The count starts near the old total of 20, is about halfway to the new total of 120
		// after the next 29 runs, and reaches 120 exactly by the end.
		Assert.InRange(start, 20, 25);
		Assert.InRange(middle, 65, 75);
		Program.Run(40);
		Assert.Equal(120, Score());
	}

	[Fact]
	public void SpawnedCrystalSpinsSwellsAndFlashes()
	{
		Launch();
		SpawnObject.Spawn(0.5f, -0.5f, 2, 1, SpawnObject.ObjType.BlueCrystal);
		SpawnObject crystal = SpawnObject.OriginalSpawnObject.transform.parent.GetComponentsInChildren<SpawnObject>().Single();
		Transform gem = crystal.GetComponentsInChildren<SpawnedGem>().Single().GemTransform;
		Program.Run(1);
		GameObject flash = SpawnGemFlashing.OriginalSpawnObject.transform.parent.GetComponentsInChildren<SpawnGemFlashing>().Single().gameObject;
		Vector3 f = flash.transform.localPosition;
		// The flash is placed at height 0.35 and within 0.15 of x 0.5 and z -0.5, the first two
		// values passed to Spawn.
		Assert.Equal(0.35f, f.y);
		Assert.InRange(f.x, 0.35f, 0.65f);
		Assert.InRange(f.z, -0.65f, -0.35f);
		// Swells to 1.25 by 0.4 s while spinning fast, and settles back to size.
		Program.Run(11);
		Assert.Equal(1.25f, gem.localScale.x, 2);
		Assert.InRange(gem.rotation.eulerAngles.z, 60f, 180f);
		Program.Run(20);
		Assert.True(flash == null);
		Program.Run(30);
		Assert.Equal(1f, gem.localScale.x, 2);
	}

	[Fact]
	public void RotatorsTurnAtTheirRates()
	{
		Transform r = new GameObject("rotator").AddComponent<rotator>().transform;
		Transform g = new GameObject("gem").AddComponent<GemRotation>().transform;
		// Only the gem's z turns over the runs; x and y keep their starting 30 and 45.
		g.rotation = Quaternion.Euler(30, 45, 0);
		Program.Run(45);
		// After these runs the rotator has turned half a circle about y.
		Assert.Equal(180f, r.localRotation.eulerAngles.y, 2);
		Vector3 e = g.rotation.eulerAngles;
		Assert.Equal(30f, e.x, 2);
		Assert.Equal(45f, e.y, 2);
		Assert.Equal(30f, e.z, 2);
	}

	[Fact]
	public void BigMeshShowsOnePlateOfItsGridEveryHalfSecond()
	{
		Launch();
		GameObject go = new GameObject("bigmesh");
		// Atlas is set while the object is inactive, so it is in place before the component is
		// enabled.
		go.SetActive(false);
		go.AddComponent<bigmesh>().Atlas = SkinsController.CurrentSkin.PlatesAtlas;
		go.SetActive(true);
		Program.Run(1);
		Mesh mesh = go.GetComponent<MeshFilter>().mesh;
		// The grid has 18 by 12 plates of 100 vertices each, so it holds 21,600 vertices.
		Assert.Equal(18 * 12 * 100, mesh.vertices.Length);
		// The x extent runs from -9.485 to 8.485, a width of 17.97 across 18 plates. It starts
		// with every vertex hidden, with alpha 0.
		Assert.Equal(-9.485f, mesh.vertices.Min(v => v.x), 3);
		Assert.Equal(8.485f, mesh.vertices.Max(v => v.x), 3);
		Assert.Equal(-6.485f, mesh.vertices.Min(v => v.z), 3);
		Assert.All(mesh.colors, c => Assert.Equal(0f, c.a));
		Program.Run(15);
		// The mesh it replaced is destroyed.
		Assert.True(mesh == null);
		Color[] colors = go.GetComponent<MeshFilter>().mesh.colors;
		int first = System.Array.FindIndex(colors, c => c.a == 1);
		// Exactly one plate's block of 100 vertices is opaque, and the block starts on a multiple
		// of 100.
		Assert.Equal(0, first % 100);
		Assert.Equal(100, colors.Count(c => c.a == 1));
		Assert.All(colors.Skip(first).Take(100), c => Assert.Equal(1f, c.a));
	}

	[Fact]
	public void FpsCheckerShowsTheFrameRate()
	{
		GameObject go = new GameObject("FPS");
		// The label is set before the component is enabled, the same way bigmesh's Atlas is.
		go.SetActive(false);
		FPSChecker fps = go.AddComponent<FPSChecker>();
		fps.Label = go.AddComponent<UILabel>();
		go.SetActive(true);
		for (int i = 0; i < 300; i++)
			Engine.Step(1f / 60f);
		Assert.StartsWith("FPS: ", fps.Label.text);
		// Three hundred steps of 1/60 second should show 60 to one decimal place after "FPS: ".
		Assert.Equal(60f, float.Parse(fps.Label.text.Substring(5), CultureInfo.InvariantCulture), 1);
	}
}
