/*
 * Runs the game without a window as a text session. Main sizes the screen, picks the prefs file
 * and has SceneBuilder build the scene. It then loops: read one command line, act on it through
 * Execute, print ScreenText. Every command that acts is followed by a fixed batch of frames
 * through Run, so the printout shows the settled result. ScreenText reads the live components
 * (HUDManager, Danger, the window anchor and the board's visual states) afresh each time, and
 * nothing is kept between commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Stubs;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The start: arguments [width height dpi [prefs file]]. Builds the scene, runs frames at a fixed
/// step, reads typed commands from standard input and prints the screen as text after each.
/// </summary>
public static class Program
{
	/// <summary>
	/// Seconds per frame; Run and the wait command both count time in these steps.
	/// </summary>
	const float STEP = 1f / 30f;
	// Frames run after each other command (a third of a second), so that a new window starts and a
	// sliding panel arrives before the screen is printed.
	const int SETTLE_FRAMES = 10;

	static void Main(string[] args)
	{
		// Defaults apply to each missing argument separately, so "800" alone gives 800 x 1280 at
		// 320 dpi.
		Engine.SetScreen(Arg(args, 0, 720), Arg(args, 1, 1280), Arg(args, 2, 320));
		Engine.SetPrefsFile(args.Length > 3 ? args[3] : "game.prefs");
		SceneBuilder.Build();
		// Two frames run before the first print, so the first screen shows the scene after its
		// first frames rather than straight after building.
		Run(2);
		Console.Write(ScreenText());
		string line;
		// The loop ends at end of input or when Execute returns false after quit, and quit prints
		// no final screen.
		while ((line = Console.ReadLine()) != null && Execute(line))
			Console.Write(ScreenText());
	}

	static int Arg(string[] args, int index, int byDefault)
	{
		// int.Parse throws on a non-numeric argument, so a bad argument stops the program before
		// the scene is built.
		return args.Length > index ? int.Parse(args[index], CultureInfo.InvariantCulture) : byDefault;
	}

	public static void Run(int frames)
	{
		for (int i = 0; i < frames; i++)
			Engine.Step(STEP);
	}

	/// <summary>
	/// One typed command; false after quit.
	/// </summary>
	public static bool Execute(string line)
	{
		// A null separator splits on any whitespace and empty entries are dropped, so "  tap  3
		// 5 " gives the words tap, 3 and 5.
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string command = w.Length > 0 ? w[0] : "";
		string name = w.Length > 1 ? w[1] : "";
		// Everything after the second word is rejoined with single spaces, which lets select take
		// an item whose name contains spaces.
		string rest = w.Length > 2 ? string.Join(" ", w, 2, w.Length - 2) : "";
		float a, b;
		// Both parses are tried for every command: "tap 3 5" gives a = 3 and b = 5, while "tap 3 5
		// 7" leaves b unparsed because rest is "5 7".
		bool aIsNumber = float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out a);
		bool bIsNumber = float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out b);
		switch (command)
		{
			case "click":
				// When several objects share the name, LastOrDefault picks the one on top, since
				// later colliders lie above earlier ones.
				Touch(Clickables().LastOrDefault(go => go.name == name), name);
				break;
			case "tap":
				if (!aIsNumber || !bIsNumber)
					return Usage("tap X Y");
				// The floats are truncated and padded to two digits, so "tap 3.7 12" looks up
				// TouchObj_03_12.
				Touch(GameObject.Find(string.Format("TouchObj_{0:00}_{1:00}", (int)a, (int)b)), "cell " + name + " " + rest);
				break;
			case "scroll":
				UIScrollBar bar = Find<UIScrollBar>(name);
				if (bar == null || !bIsNumber)
					return Usage("scroll NAME VALUE (a scroll bar on screen, 0..1)");
				// The value is assigned as typed; it is not clamped to 0..1 here.
				bar.scrollValue = b;
				break;
			case "select":
				UIPopupList list = Find<UIPopupList>(name);
				if (list == null || !list.items.Contains(rest))
					return Usage("select NAME ITEM (a list on screen and one of its items)");
				list.selection = rest;
				break;
			case "wait":
				if (!aIsNumber)
					return Usage("wait SECONDS");
				// Seconds become whole frames: "wait 1" runs 30 frames and "wait 0.05" rounds 1.5
				// to 2. A negative time runs none, and no settle frames follow.
				Run(Mathf.RoundToInt(a / STEP));
				return true;
			case "background":
				Engine.SendApplicationPause(true);
				break;
			case "foreground":
				Engine.SendApplicationPause(false);
				break;
			case "quit":
				PlayerPrefs.Save();
				return false;
			default:
				return Usage("click NAME | tap X Y | scroll NAME VALUE | select NAME ITEM | wait SECONDS | background | foreground | quit");
		}
		// A rejected command returns before this, so it runs no frames, though Main still prints
		// the screen.
		Run(SETTLE_FRAMES);
		return true;
	}

	static bool Usage(string usage)
	{
		Console.WriteLine("? " + usage);
		// Returning true keeps the session going after a bad command.
		return true;
	}

	static void Touch(GameObject go, string what)
	{
		if (go == null)
			Console.WriteLine("? nothing to touch: " + what);
		else
			Engine.Touch(go);
	}

	static T Find<T>(string name) where T : Component
	{
		// Only active objects are searched, and the last match wins, as in click.
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().LastOrDefault(c => c.name == name);
	}

	// Active objects with a collider, but the board's cells; later ones lie on top.
	static List<GameObject> Clickables()
	{
		// Distinct drops repeats when one object carries several colliders.
		return Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Select(c => c.gameObject)
			.Where(go => go.GetComponent<TouchCell>() == null).Distinct().ToList();
	}

	/// <summary>
	/// The screen as text: the board, the HUD, each window, and what can be clicked.
	/// </summary>
	public static string ScreenText()
	{
		StringBuilder s = new StringBuilder();
		Board(s);
		HUDManager hud = HUDManager.Instance;
		s.Append("HUD:");
		if (hud.TimerPanel.activeInHierarchy)
			s.Append(" time ").Append(Mathf.RoundToInt(hud.TimeBar.localScale.x * 100)).Append("%");
		// The Danger component must be found, since the result is cast and used at once. The
		// danger state is shown as "on" when its first sprite is active.
		if (((Danger)Object.FindObjectOfType(typeof(Danger))).OwnSprites[0].gameObject.activeInHierarchy)
			s.Append(" DANGER");
		s.AppendLine();
		Labels(s, hud.transform);
		Transform anchor = UIMessages.GetMessageBoxesParent();
		for (int i = 0; i < anchor.childCount; i++)
		{
			Transform box = anchor.GetChild(i);
			if (!box.gameObject.activeInHierarchy)
				continue;
			MessageBox mbox = box.GetComponent<MessageBox>();
			// A window is named after its first content child with "(Clone)" removed, so
			// "X(Clone)" prints "X". A box with no content prints its own name.
			s.Append("window: ").AppendLine(mbox.ContentParent.childCount > 0 ? mbox.ContentParent.GetChild(0).name.Replace("(Clone)", "") : box.name);
			Labels(s, box);
			foreach (UIScrollBar bar in box.GetComponentsInChildren<UIScrollBar>())
				s.Append("  scroll ").Append(bar.name).Append(' ').AppendLine(bar.scrollValue.ToString("0.00", CultureInfo.InvariantCulture));
			foreach (UIPopupList list in box.GetComponentsInChildren<UIPopupList>())
				s.Append("  select ").Append(list.name).Append(' ').Append(list.selection).Append(" of ").AppendLine(string.Join(", ", list.items));
		}
		s.Append("click: ").AppendLine(string.Join(" ", Clickables().Select(go => go.name)));
		return s.AppendLine().ToString();
	}

	static void Labels(StringBuilder s, Transform root)
	{
		// Inactive labels are left out by GetComponentsInChildren and empty ones by the test. Each
		// line shows parent/label, with line breaks turned into " / ".
		foreach (UILabel label in root.GetComponentsInChildren<UILabel>())
			if (label.text != "")
				s.Append("  ").Append(label.transform.parent.name).Append('/').Append(label.name).Append(": ").AppendLine(label.text.Replace("\n", " / "));
	}

	// Top row first: each cell's drawn tile number, ## a stone, . empty, R Y B a crystal lying on
	// it, * after a selected cell.
	static void Board(StringBuilder s)
	{
		GameplayVisual visual = Gameplay.Instance.Visual;
		GameplayVisual.VisState[,] states = visual.VisStates;
		// The board counts as hidden until visual states exist and the touch objects are active.
		if (states == null || !visual.TouchObjectsOffset.gameObject.activeInHierarchy)
		{
			s.AppendLine("board: hidden");
			return;
		}
		int w = states.GetLength(0), h = states.GetLength(1);
		// The selection vector holds up to two cells, (x, y) and (z, w), which are compared with
		// the loop's indices below.
		Vector4 sel = SkinsController.CurrentSkin.PlatesMaterial.GetVector("_SelectionIndex");
		Dictionary<(int, int), char> crystals = new Dictionary<(int, int), char>();
		foreach (SpawnObject so in SpawnObject.OriginalSpawnObject.transform.parent.GetComponentsInChildren<SpawnObject>())
		{
			Vector3 p = so.transform.localPosition;
			// Local positions are centred on the board: with w = 6, x = -2.5 maps to column 0 and
			// 2.5 to column 5. The letter is the first character of the view's name. A later
			// crystal on the same cell overwrites an earlier one.
			crystals[(Mathf.RoundToInt(p.x + w * 0.5f - 0.5f), Mathf.RoundToInt(p.z + h * 0.5f - 0.5f))] = so.transform.GetChild(0).name[0];
		}
		s.Append("board ").Append(w).Append('x').Append(h).AppendLine(" (tap X Y)");
		s.Append("   ");
		for (int x = 0; x < w; x++)
			s.Append(x.ToString().PadLeft(3)).Append(' ');
		s.AppendLine();
		// Rows count down from h - 1, so the top row prints first.
		for (int y = h - 1; y >= 0; y--)
		{
			s.Append(y.ToString().PadLeft(3));
			for (int x = 0; x < w; x++)
			{
				int state = states[x, y].resultState;
				char crystal;
				// STATE_HACK is tested first. Other positive states print their number and
				// negative ones "?". Only a zero state shows a crystal letter or ".".
				string cell = state == Plate.STATE_HACK ? "##" : state > 0 ? state.ToString() : state < 0 ? "?" : crystals.TryGetValue((x, y), out crystal) ? crystal.ToString() : ".";
				bool selected = (sel.x == x && sel.y == y) || (sel.z == x && sel.w == y);
				s.Append(cell.PadLeft(3)).Append(selected ? '*' : ' ');
			}
			s.AppendLine();
		}
	}
}
