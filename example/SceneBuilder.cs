/*
 * Creates the scene's objects in code and fills their references by hand. It relies on one rule:
 * components under an inactive root get no Awake until that root is activated. Build first makes
 * the always-on controllers as active objects. It then assembles each larger part under a root
 * from Root, sets every field while the part sleeps, and only then calls SetActive(true). This way
 * each Awake finds its fields filled and the earlier parts already awake. The helpers below all
 * build sleeping children the same way.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds in code what the game's scene held, with its fields wired. Each part is built under an
/// inactive root and woken in the order the components' Awake needs: the controllers, the board
/// with its templates, the UI (HUD and the windows' anchor), then Gameplay.
/// </summary>
public static class SceneBuilder
{
	public static void Build()
	{
		// These three are added to active objects, so each wakes as soon as it is added, before
		// any of the parts below exist.
		new GameObject("SkinsController").AddComponent<SkinsController>();
		new GameObject("LocalNotificationsManager").AddComponent<LocalNotificationsManager>();
		new GameObject("GoogleIABEventListener").AddComponent<GoogleIABEventListener>();
		GameObject localization = Root("Localization");
		Localization loc = localization.AddComponent<Localization>();
		// Resources.Load gives null for a missing asset, and the as-cast then leaves a null entry
		// in languages.
		loc.languages = new[] { Resources.Load("Localization/English") as TextAsset, Resources.Load("Localization/Russian") as TextAsset };
		// The languages are set before activation so that Localization's Awake finds them.
		localization.SetActive(true);

		// The board: cameras, the plates and their touch cells, the crystals and their templates.
		GameObject board = Root("Board");
		Transform cameras = Child("Cameras", board.transform).transform;
		Camera camera = Child("VisualCamera", cameras).AddComponent<Camera>();
		// A 90 degree turn about x points the camera's forward axis straight down.
		camera.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		camera.fieldOfView = 60f;
		GameplayVisual visual = Child("GameplayVisual", board.transform).AddComponent<GameplayVisual>();
		visual.TouchObjectsOffset = Child("TouchObjects", visual.transform).transform;
		visual.VisibleObjectsOffset = Child("Plates", visual.transform);
		// The selector sits on GameplayVisual's own object, not on a child.
		visual.visualSelector = visual.gameObject.AddComponent<VisualSelector>();
		visual.visualSelector.DefaultShader = Shader.Find("Plates/Default");
		visual.visualSelector.RotatingShader = Shader.Find("Plates/Rotating");
		visual.VisualCamera = camera;
		Transform spawns = Child("Spawns", board.transform).transform;
		visual.SpawnObjectsOriginal = Child("SpawnObject", spawns).AddComponent<SpawnObject>();
		Child("SpawnGemFlashing", spawns).AddComponent<SpawnGemFlashing>();
		// Kept inactive, so the crystal views act as prefabs.
		Transform views = Child("CrystalViews", spawns).transform;
		// Cloning copies each object's own active flag, and the views themselves are active. So
		// copies come out live, although these originals never wake.
		views.gameObject.SetActive(false);
		visual.SpawnObjectsOriginal.RedCrystalPrefab = CrystalView("RedCrystal", views);
		visual.SpawnObjectsOriginal.YellowCrystalPrefab = CrystalView("YellowCrystal", views);
		visual.SpawnObjectsOriginal.BlueCrystalPrefab = CrystalView("BlueCrystal", views);
		// Activating the root wakes everything under Board in one pass: each object's components
		// in the order they were added, then its children.
		board.SetActive(true);

		// The UI: the HUD, its effects, and the anchor that holds the windows.
		GameObject ui = Root("UI Root");
		// Both components sit on the root, and the UIRoot reference is set before the root wakes.
		ui.AddComponent<HUDScreenAspect>().uiRoot = ui.AddComponent<UIRoot>();
		ui.AddComponent<AudioListenerVolume>();
		HUDManager hud = Child("HUD", ui.transform).AddComponent<HUDManager>();
		hud.Panel = Child("Panel", hud.transform).transform;
		hud.ButtonPause = MakeButton("ButtonPause", hud.Panel, "II");
		UILabel labelDifficulty = Label("LabelDifficulty", hud.Panel, "");
		labelDifficulty.gameObject.AddComponent<FontAutocolor>();
		hud.TimerPanel = Child("TimerPanel", hud.Panel);
		// Program reads this transform's x scale as the remaining time fraction.
		hud.TimeBar = Child("TimeBar", hud.TimerPanel.transform).transform;
		Child("Sprite", hud.TimeBar).AddComponent<UISprite>();
		AddTimeLabels addTime = Child("AddTimeLabels", hud.TimerPanel.transform).AddComponent<AddTimeLabels>();
		// Green marks this added-time text; the FXController's copy below is white.
		addTime.OriginalFlyText = MakeFlyText(addTime.transform, Color.green);
		hud.InventoryPanel = Child("InventoryPanel", hud.Panel);
		hud.ButtonRedCrystal = CrystalButton("ButtonRedCrystal", hud.InventoryPanel.transform, Inventory.InventoryItemType.RedCrystal);
		hud.ButtonYellowCrystal = CrystalButton("ButtonYellowCrystal", hud.InventoryPanel.transform, Inventory.InventoryItemType.YellowCrystal);
		hud.ButtonBlueCrystal = CrystalButton("ButtonBlueCrystal", hud.InventoryPanel.transform, Inventory.InventoryItemType.BlueCrystal);

		FXController fx = Child("FX", hud.transform).AddComponent<FXController>();
		hud.fxController = fx;
		// The blink template's sprite is on the same object and is assigned through OwnSprite.
		fx.OriginalBlink = Template("Blink", fx.transform).AddComponent<Blink>();
		fx.OriginalBlink.OwnSprite = fx.OriginalBlink.gameObject.AddComponent<UISprite>();
		fx.OriginalRedShuft = Shuft("RedShuft", fx.transform, Color.red);
		fx.OriginalBlueShuft = Shuft("BlueShuft", fx.transform, new Color(0f, 0f, 1f, 1f));
		fx.OriginalRedRingSplash = Effect("RedRingSplash", fx.transform, 0.5f);
		fx.OriginalBlueRingSplash = Effect("BlueRingSplash", fx.transform, 0.5f);
		fx.OriginalHint = Effect("Hint", fx.transform, 2f);
		fx.OriginalGoodShot = Effect("GoodShot", fx.transform, 0.5f);
		fx.OriginalFlyText = MakeFlyText(fx.transform, Color.white);
		fx.CombosOriginal = new List<GameObject>();
		// Three combo templates, Combo2 to Combo4, so CombosOriginal[0] is the x2 one and
		// CombosOriginal[2] the x4 one.
		for (int i = 2; i <= 4; i++)
		{
			GameObject combo = Effect("Combo" + i, fx.transform, 1f);
			Label("Text", combo.transform, "COMBO x" + i);
			fx.CombosOriginal.Add(combo);
		}

		Danger danger = Child("Danger", hud.transform).AddComponent<Danger>();
		danger.OwnLabel = Label("Label", danger.transform, "HURRY UP!");
		// Hidden from the start. The top and bottom sprites are also inactive templates, and
		// Program reports DANGER once the first is shown.
		danger.OwnLabel.gameObject.SetActive(false);
		danger.OwnSprites = new List<UISprite> { Template("Top", danger.transform).AddComponent<UISprite>(), Template("Bottom", danger.transform).AddComponent<UISprite>() };
		Child("Gorilla", hud.transform).AddComponent<GorillaEmotions>();
		Child("Anchor", ui.transform).AddComponent<UIMessages>();
		ui.SetActive(true);

		GameObject gameplayRoot = Root("Gameplay");
		Gameplay gameplay = gameplayRoot.AddComponent<Gameplay>();
		gameplay.LabelDifficulty = labelDifficulty;
		gameplay.CamerasTransform = cameras;
		gameplay.Visual = visual;
		// Gameplay wakes last, after the board and UI, with its three references already set.
		gameplayRoot.SetActive(true);
	}

	static GameObject Root(string name)
	{
		GameObject go = new GameObject(name);
		// New objects start active. Deactivating this one before anything is added means no
		// component on it or below it wakes until SetActive(true).
		go.SetActive(false);
		return go;
	}

	static GameObject Child(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		// A child made under an inactive parent stays asleep along with it.
		Utils.AddChild(go.transform, parent);
		return go;
	}

	// Starts inactive: a template that FXController copies, or a part shown later.
	static GameObject Template(string name, Transform parent)
	{
		GameObject go = Child(name, parent);
		go.SetActive(false);
		return go;
	}

	static GameObject Effect(string name, Transform parent, float lifeTime)
	{
		GameObject go = Template(name, parent);
		go.AddComponent<UISprite>();
		// The lifetime goes to TimedSelfDestroyer: 0.5 for the splashes and the good shot, 1 for
		// combos, 2 for the hint.
		go.AddComponent<TimedSelfDestroyer>().LifeTime = lifeTime;
		return go;
	}

	static OneShuft Shuft(string name, Transform parent, Color color)
	{
		OneShuft shuft = Template(name, parent).AddComponent<OneShuft>();
		// The renderer sits on an "Inner" child, and each call creates a new additive particle
		// material, so every shuft template has its own material.
		shuft.InnerOffset = Child("Inner", shuft.transform).transform;
		shuft.MRenderer = shuft.InnerOffset.gameObject.AddComponent<MeshRenderer>();
		shuft.MRenderer.material = new Material(Shader.Find("Particles/Additive"));
		shuft.OwnColor = color;
		return shuft;
	}

	static FlyText MakeFlyText(Transform parent, Color color)
	{
		FlyText fly = Template("FlyText", parent).AddComponent<FlyText>();
		fly.OwnLabel = Label("Text", fly.transform, "");
		fly.OwnLabel.color = color;
		return fly;
	}

	static UILabel Label(string name, Transform parent, string text)
	{
		UILabel label = Child(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	// Button reads its "Background" sprite and "Caption" label when it wakes. The HUD's buttons
	// lie over the skin's background, so their captions take the skin's colour.
	static Button MakeButton(string name, Transform parent, string caption)
	{
		GameObject go = Child(name, parent);
		Child("Background", go.transform).AddComponent<UISprite>();
		Label("Caption", go.transform, caption).gameObject.AddComponent<FontAutocolor>();
		// Button is added after its Background and Caption children, so they exist when it wakes
		// even under an active parent.
		return go.AddComponent<Button>();
	}

	static Button CrystalButton(string name, Transform parent, Inventory.InventoryItemType type)
	{
		Button button = MakeButton(name, parent, "");
		// The icon is a child of the button with its crystal type set before waking; its sprite is
		// one level further down.
		CrystalPoom icon = Child("Icon", button.transform).AddComponent<CrystalPoom>();
		icon.OwnType = type;
		Child("Sprite", icon.transform).AddComponent<UISprite>();
		return button;
	}

	static GameObject CrystalView(string name, Transform parent)
	{
		SpawnedGem gem = Child(name, parent).AddComponent<SpawnedGem>();
		// The returned object serves as the prefab; GemTransform points to its separate "Gem"
		// child.
		gem.GemTransform = Child("Gem", gem.transform).transform;
		return gem.gameObject;
	}
}
