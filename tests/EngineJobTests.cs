/*
 * Runs the game's board mesh, scene-hierarchy helpers, seeded Randomizer, screen-driven camera and
 * HUD layout, frame-counted timers, prefs persistence and leaderboard fallback through the
 * simulated engine, then reads the results back. Tests that need a live scene call StartRound or
 * Launch from GameTest first, then advance frames with Program.Run or seconds with Do("wait ...").
 * The mesh checks depend on the fixed per-plate layout in PLATE and FRONT. The prefs test imitates
 * a second start by resetting the engine and loading the same PrefsFile again.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MeshCreatorsGeometry;
using Stubs;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's own jobs that rest on the engine stand-in: the board mesh, the hierarchy helpers,
/// Randomizer, the board sized from the screen, the layout components, the deferred timer and
/// screenshot, the prefs file and Game Center.
/// </summary>
public class EngineJobTests : GameTest
{
	// One plate: 8 rim lines of 11 vertices, then the 4-vertex front face, then 8 back vertices.
	const int PLATE = 100, FRONT = 88;

	[Fact]
	public void RoundBoardIsOneMeshOfPlatesShownByTangentWAndMappedIntoTheirSprites()
	{
		StartRound();
		// The whole 4 by 3 board is one mesh, so every plate's data is found by slicing shared
		// arrays.
		Mesh mesh = Gameplay.Instance.Visual.VisibleObjectsOffset.GetComponent<MeshFilter>().mesh;
		int[] tris = mesh.triangles;
		// Assumes all 12 plates add the same number of triangle indices and are laid out in plate
		// order.
		int plateTris = tris.Length / 12;
		Assert.Equal(12 * PLATE, mesh.vertices.Length);
		// Plate k's triangles may only index its own vertex block; for k = 2 that is vertices 200
		// to 299.
		for (int k = 0; k < 12; k++)
			Assert.All(tris.Skip(k * plateTris).Take(plateTris), i => Assert.InRange(i, k * PLATE, k * PLATE + PLATE - 1));

		Skin skin = SkinsController.CurrentSkin;
		Texture2D tex = skin.PlatesTexture;
		Vector2[] uv = mesh.uv;
		for (int x = 0; x < 4; x++)
			for (int y = 0; y < 3; y++)
			{
				// Plates are numbered column by column with a height of 3: cell (2,1) is plate 7,
				// whose first vertex is 700.
				int first = (x * 3 + y) * PLATE, state = Plate.GetCellState(x, y);
				Assert.True(state > 0 && state < Plate.STATE_SHADOW, "a new board is full of tiles");
				// On an idle board, every vertex of the plate carries its cell in tangent x and y,
				// 1 in z and 0 in w.
				Assert.All(PlateTangents(mesh, x, y), t => Assert.Equal(new Vector4(x, y, 1, 0), t));
				// The atlas sprite is named by the state number, and its inner rect is in texture
				// pixels.
				Rect r = skin.PlatesAtlas.GetSprite(state.ToString()).inner;
				// The front face's corners (1,0) (1,1) (0,1) (0,0) land on the sprite's corners, v flipped.
				float[,] corners = { { 1, 0 }, { 1, 1 }, { 0, 1 }, { 0, 0 } };
				for (int c = 0; c < 4; c++)
				{
					Vector2 t = uv[first + FRONT + c];
					// u is the corner's pixel x over the texture width; for r.x 64, width 32, a
					// 256-pixel texture and corner x 1, u = 96/256 = 0.375.
					Assert.Equal((r.x + corners[c, 0] * r.width) / tex.width, t.x, 4);
					Assert.Equal(1 - (r.y + corners[c, 1] * r.height) / tex.height, t.y, 4);
				}
			}

		// The Vector4 packs the hinted pair as (x0, y0, x1, y1), which the loop below unpacks into
		// two cells.
		Vector4 pair = EffectTests.MatchHintedPair();
		Program.Run(1);
		foreach (Vector2 cell in new[] { new Vector2(pair.x, pair.y), new Vector2(pair.z, pair.w) })
			Assert.All(PlateTangents(mesh, (int)cell.x, (int)cell.y), t => Assert.Equal(new Vector4(cell.x, cell.y, 1, -1000), t));
	}

	[Fact]
	public void PlateMeshesCombineAsSubmeshesAndSplitBack()
	{
		// Two identical plate premeshes, with the second moved so that its vertices differ from
		// the first's.
		MCG_PreMesh a = MeshConstructor.GetMesh(), b = MeshConstructor.GetMesh();
		b.OffsetPreMesh(new Vector3(1, 0, 2));
		// The null between them adds no vertices, because the combined mesh holds exactly two
		// plates.
		Mesh mesh = MCG_Base.CombineMeshes(a.ConvertToMesh(), null, b.ConvertToMesh());
		Assert.Equal(2 * PLATE, mesh.vertices.Length);
		// The first submesh keeps a's index list unchanged.
		Assert.Equal(a.indexes, mesh.GetTriangles(0));
		MCG_PreMesh back = MCG_PreMesh.CreateBySubmesh(mesh, 1);
		Assert.Equal(b.indexes.Length, back.indexes.Length);
		// Vertices are compared through the indexes, because the split-back premesh may number
		// them differently.
		for (int i = 0; i < b.indexes.Length; i++)
			Assert.Equal(b.vertices[b.indexes[i]], back.vertices[back.indexes[i]]);
		// A premesh made from bare vertices, with no texcoords, copies.
		Assert.Equal(b.vertices, MCG_PreMesh.CreateByCopy(MCG_PreMesh.CreateByVerticesList(new List<Vector3>(b.vertices))).vertices);
	}

	static IEnumerable<Vector4> PlateTangents(Mesh mesh, int x, int y)
	{
		// Uses the same column-major plate block as the round-board test: (x * 3 + y) * 100.
		return mesh.tangents.Skip((x * 3 + y) * PLATE).Take(PLATE);
	}

	[Fact]
	public void HierarchyHelpersWalkTheSceneAsBuilt()
	{
		StartRound();
		HUDManager hud = HUDManager.Instance;
		Transform caption = hud.ButtonPause.transform.FindChild("Caption");
		Transform ui = hud.transform.parent;
		// The path is built from the scene root down and includes the object's own name.
		Assert.Equal("UI Root/HUD/Panel/ButtonPause/Caption", Utils.GetFullObjectPathInHierarchy(caption.gameObject));
		// FindMajorParentTransform climbs to the topmost ancestor, which here is UI Root.
		Assert.Same(ui, Utils.FindMajorParentTransform(caption));
		// The parent list runs from the root down to the direct parent and leaves out the
		// transform itself.
		Assert.Equal(new[] { ui, hud.transform, hud.Panel, hud.ButtonPause.transform }, GeometryUtils.GetParentList(caption));
		// Panel is the nearest common ancestor of the pause caption and the difficulty label.
		Assert.Same(hud.Panel, GeometryUtils.FindMinorGeneralParent(caption.gameObject, Gameplay.Instance.LabelDifficulty.gameObject));
		// The visual object shares no ancestor with the caption, so the result is null.
		Assert.Null(GeometryUtils.FindMinorGeneralParent(caption.gameObject, Gameplay.Instance.Visual.gameObject));

		// Active objects only, each parent before its children, each once.
		GameObject[] active = Utils.GetAllActiveChilds(hud.gameObject, hud.gameObject);
		Assert.Contains(caption.gameObject, active);
		Assert.DoesNotContain(hud.fxController.OriginalHint, active);
		Assert.DoesNotContain(hud.fxController.OriginalRedShuft.InnerOffset.gameObject, active);
		Assert.Equal(active.Length, active.Distinct().Count());
		// Skip(1) leaves out the hud object itself, which is the first entry and whose parent is
		// not in the array.
		Assert.All(active.Skip(1), go => Assert.True(System.Array.IndexOf(active, go.transform.parent.gameObject) < System.Array.IndexOf(active, go)));

		Transform fx = hud.fxController.transform;
		Assert.Same(hud.fxController.OriginalRedShuft.InnerOffset, Utils.FindTransform(fx, "Inner"));
		// Looked up by the same name, FindComponent returns null here while FindTransform finds
		// Inner; the true flag on the next call is what lets FindComponent reach OriginalBlink.
		Assert.Null(Utils.FindComponent<Transform>(fx, "Inner"));
		Assert.Same(hud.fxController.OriginalBlink, Utils.FindComponent<Blink>(fx, "Blink", true));

		// Sorted by world distance: the parent's position and scale count.
		Transform parent = new GameObject("P").transform;
		parent.localPosition = new Vector3(10, 0, 0);
		parent.localScale = new Vector3(2, 2, 2);
		GameObject[] objs = new[] { 1f, -4f, 3f }.Select(x =>
		{
			GameObject go = new GameObject("x" + x);
			go.transform.parent = parent;
			go.transform.localPosition = new Vector3(x, 0, 0);
			return go;
		}).ToArray();
		// The children's world x values are 10 + 2·1 = 12, 10 + 2·(-4) = 2 and 10 + 2·3 = 16,
		// which lie 3, 13 and 1 away from x = 15, so the order is x3, x1, x-4.
		Assert.Equal(new[] { "x3", "x1", "x-4" }, Utils.SortObjectsByDistance(objs, new Vector3(15, 0, 0)).Select(go => go.name));
	}

	[Fact]
	public void RandomizerRepeatsItsSequenceForASeedAndKeepsItsRanges()
	{
		Randomizer a = new Randomizer(20140601, true), b = new Randomizer(20140601, true), c = new Randomizer(7, true);
		int[] sa = Enumerable.Range(0, 50).Select(i => a.GetInt()).ToArray();
		// Two generators built with the same arguments give the same 50 ints, and a different seed
		// gives a different run.
		Assert.Equal(sa, Enumerable.Range(0, 50).Select(i => b.GetInt()));
		Assert.NotEqual(sa, Enumerable.Range(0, 50).Select(i => c.GetInt()));

		HashSet<int> seen = new HashSet<int>();
		for (int i = 0; i < 500; i++)
		{
			int v = a.GetInt(-2, 2);
			Assert.InRange(v, -2, 2);
			seen.Add(v);
			Assert.InRange(a.GetFloat01(), 0f, 1f);
		}
		// Both ends of GetInt(-2, 2) are inclusive: all five values from -2 to 2 turn up within
		// 500 draws.
		Assert.Equal(5, seen.Count);
		Assert.Equal(1f, a.GetUnitVector().magnitude, 4);
	}

	[Fact]
	public void BoardIsSizedAndCameraPlacedFromTheScreen()
	{
		StartRound();
		Assert.Equal(4, ByDeviceSettings.NetWidth);
		Assert.Equal(3, ByDeviceSettings.NetHeight);
		Assert.Equal(ByDeviceSettings.CameraPosition, Gameplay.Instance.CamerasTransform.localPosition);
		// The board's width and a 0.05 cell margin a side fill the screen's width, and the board
		// lies under the HUD's top band (131 of 1280).
		Camera camera = Gameplay.Instance.Visual.VisualCamera;
		// The screen is 160 pixels wide; the 4-cell board plus a 0.05 margin on each side spans x
		// from -2.05 to 2.05, which maps to 0 through 160.
		Assert.Equal(0f, camera.WorldToScreenPoint(new Vector3(-2.05f, 0, 0)).x, 2);
		Assert.Equal(160f, camera.WorldToScreenPoint(new Vector3(2.05f, 0, 1)).x, 2);
		// The top row's edge at z = 1.5 must lie above mid-screen (80) and below 160·(1 -
		// 131/1280) ≈ 143.6, so that it stays under the HUD band.
		Assert.InRange(camera.WorldToScreenPoint(new Vector3(0, 0, 1.5f)).y, 80f, 160f * (1 - 131f / 1280f));
		Assert.InRange(camera.WorldToScreenPoint(new Vector3(0, 0, -1.5f)).y, 0f, 80f);
	}

	[Theory]
	[InlineData(320, 180, 2275.56f, 1280f, 0.25f, 0.25f)]
	[InlineData(180, 320, 1280f, 2275.56f, 0.07f, 0.0555f)]
	public void LayoutComponentsFitTheHudToTheScreen(int width, int height, float hudW, float hudH, float sideBar, float storeX)
	{
		Engine.SetScreen(width, height, 160);
		GameObject go = new GameObject("UI");
		// The object stays inactive while components are added and their fields are wired, so that
		// their start-up runs only on activation below, with the fields already set.
		go.SetActive(false);
		UIRoot root = go.AddComponent<UIRoot>();
		go.AddComponent<HUDScreenAspect>().uiRoot = root;
		FlexibleAnchor anchor = go.AddComponent<FlexibleAnchor>();
		anchor.Anchor = 0.25f;
		FlexibleScale scale = go.AddComponent<FlexibleScale>();
		scale.ScaleX = 0.5f;
		scale.ForX = true;
		GameObject full = new GameObject("Full");
		full.AddComponent<FullScreenWidget>();
		Camera clip = new GameObject("Clip").AddComponent<Camera>();
		clip.gameObject.AddComponent<ClipCameraSets>().OwnCamera = clip;
		Camera store = new GameObject("Store").AddComponent<Camera>();
		store.gameObject.AddComponent<StoreCameraAutoClip>().OwnCamera = store;
		go.SetActive(true);
		Program.Run(1);

		Assert.Equal(hudW, HUDScreenAspect.HUDScreenWidth, 1);
		Assert.Equal(hudH, HUDScreenAspect.HUDScreenHeight, 1);
		// Manual, minimum and maximum height all become the rounded HUD height, which is 1280 or
		// 2276.
		Assert.Equal(new[] { Mathf.RoundToInt(hudH) }, new[] { root.manualHeight, root.minimumHeight, root.maximumHeight }.Distinct());
		// HUDScreenAspect removes itself once it has applied the size, and ClipCameraSets does the
		// same below.
		Assert.Null(go.GetComponent<HUDScreenAspect>());
		// The anchor places x at 0.25 of the HUD width, for example 0.25 · 2275.56 ≈ 568.9 in
		// landscape.
		Assert.Equal(0.25f * hudW, go.transform.localPosition.x, 1);
		Assert.Equal(0.5f * hudW, go.transform.localScale.x, 1);
		// With ForX set, only x is scaled: 0.5 · HUD width, while y stays at 1.
		Assert.Equal(1f, go.transform.localScale.y);
		Assert.Equal(hudW, full.transform.localScale.x, 1);
		Assert.Equal(hudH, full.transform.localScale.y, 1);
		Assert.Equal(sideBar, clip.rect.x, 3);
		Assert.Equal(1 - 2 * sideBar, clip.rect.width, 3);
		Assert.Null(clip.GetComponent<ClipCameraSets>());
		Assert.Equal(storeX, store.rect.x, 3);
		Assert.Equal(1 - 2 * storeX, store.rect.width, 3);
	}

	[Fact]
	public void DeferredActionRunsOnceAfterItsDelayAndCanBeCancelled()
	{
		int fired = 0, cancelled = 0;
		// Timers are advanced in frames: after 5 + 9 = 14 frames the 0.5 s action has not fired,
		// and after 16 it has.
		DefferedActionTimer.Create(() => fired++, 0.5f);
		DefferedActionTimer timer = DefferedActionTimer.Create(() => cancelled++, 0.2f);
		Program.Run(5);
		// The 0.2 s timer is destroyed at frame 5, before its delay has run out, so its action
		// never fires.
		DefferedActionTimer.DestroyTimer(ref timer);
		Program.Run(9);
		Assert.Equal(0, fired);
		Program.Run(2);
		Assert.Equal(1, fired);
		// After firing, the timer removes its own GameObject.
		Assert.Null(GameObject.Find("DefferedActionTimer"));
		Program.Run(30);
		Assert.Equal(1, fired);
		Assert.Equal(0, cancelled);
	}

	[Fact]
	public void DeferredScreenShotWritesItsFileAFewFramesLater()
	{
		string file = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".png");
		DefferedScreenShot.CreateShot(2, file);
		Program.Run(5);
		// The shot is still unwritten after 5 frames and is on disk after the 6th.
		Assert.False(File.Exists(file));
		Program.Run(1);
		byte[] png = File.ReadAllBytes(file);
		File.Delete(file);
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
		// These are the first four bytes of the PNG signature; the header stores width and height
		// as big-endian 32-bit values, so bytes 18–19 and 22–23 are their low halves, both 320.
		Assert.Equal(320, png[18] << 8 | png[19]);
		Assert.Equal(320, png[22] << 8 | png[23]);
		Program.Run(5);
		Assert.Null(GameObject.Find("DefferedScreenShot"));
	}

	[Fact]
	public void SettingsAndTheDailyBonusAreKeptInThePrefsFileAcrossTwoStarts()
	{
		// Settings are static, so the volume is set to a known value first and restored at the end
		// for other tests.
		Settings.SoundVolume = 1f;
		Launch(dailyBonusDue: true);
		Assert.Contains("window: DailyBonusMessage", Program.ScreenText());
		Do("click ButtonSettings", "scroll VolumeScrollBar 0.25", "quit");

		// Resetting the engine and loading the same prefs file imitates a second start of the
		// game.
		Engine.Reset();
		Engine.SetPrefsFile(PrefsFile);
		// The stored 0.25 is returned, and the default of 1 is used only when the key is missing.
		Assert.Equal(0.25f, StorageHelper.Get("SoundVolume", 1f));
		StorageHelper.Set("Spot", new Vector3(1.5f, -2f, 3f));
		Assert.Equal(new Vector3(1.5f, -2f, 3f), StorageHelper.GetVector3("Spot", Vector3.zero));
		Launch(dailyBonusDue: true);
		string screen = Do("click ButtonSettings");
		// The bonus was already taken in the first start, so a second start with the bonus due
		// shows no message.
		Assert.DoesNotContain("DailyBonusMessage", screen);
		Assert.Contains("scroll VolumeScrollBar 0.25", screen);
		Settings.SoundVolume = 1f;
	}

	[Fact]
	public void LeaderboardsAnswerNotAvailableWhenGameCenterRefuses()
	{
		Launch();
		// ShowLeaderboards reports false at once, and the message window only appears after a
		// short wait.
		Assert.False(GCScoringSender.ShowLeaderboards());
		string screen = Do("wait 0.3");
		Assert.Contains("window: SimpleMessage", screen);
		Assert.Contains("Game Center is not / available now", screen);
	}
}
