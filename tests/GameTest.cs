using System;
using System.IO;
using System.Linq;
using Stubs;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh scene, a fresh prefs file and a 160x160 screen at 160 dpi (a 4x3
/// board). The game's static caches outlive a test, so a test sets what it relies on through the
/// game's own setters. An exception logged by the engine fails the test.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
	readonly StringWriter _errors = new StringWriter();

	protected GameTest()
	{
		Engine.Reset();
		Engine.SetScreen(160, 160, 160);
		Engine.SetPrefsFile(PrefsFile);
		Console.SetError(_errors);
		// A fresh install's crystals, so that a round deals the same board whatever ran before.
		SetCount(Inventory.InventoryItemType.RedCrystal, 1);
		SetCount(Inventory.InventoryItemType.YellowCrystal, 3);
		SetCount(Inventory.InventoryItemType.BlueCrystal, 5);
		SetCount(Inventory.InventoryItemType.FullGameVersion, 0);
	}

	protected static void SetCount(Inventory.InventoryItemType item, int count)
	{
		Inventory.AddItem(item, count - Inventory.GetHaveItemCount(item));
	}

	public void Dispose()
	{
		Engine.Reset();
		File.Delete(PrefsFile);
		Assert.False(_errors.ToString().Contains("Exception"), _errors.ToString());
	}

	/// <summary>
	/// The board as the start prints it, top row first: a tile's number, "." empty, R Y B a crystal,
	/// "*" after a selected cell.
	/// </summary>
	protected static string[][] PrintedBoard(string screen)
	{
		string[] lines = screen.Split('\n');
		int top = Array.FindIndex(lines, l => l.StartsWith("board ")) + 2;
		return lines.Skip(top).Take(Plate.GetHeight())
			.Select(l => Enumerable.Range(0, Plate.GetWidth()).Select(x => l.Substring(3 + x * 4, 4).Trim()).ToArray()).ToArray();
	}

	protected static void Wait(float seconds)
	{
		Program.Run(Mathf.RoundToInt(seconds * 30f));
	}

	/// <summary>
	/// Commands as a player types them at the start; returns the screen printed after the last.
	/// </summary>
	protected static string Do(params string[] commands)
	{
		foreach (string command in commands)
			Program.Execute(command);
		return Program.ScreenText();
	}

	/// <summary>
	/// Launches the game as the start does, at the main menu; the daily bonus is not due unless asked.
	/// </summary>
	protected static void Launch(bool dailyBonusDue = false)
	{
		if (!dailyBonusDue)
			PlayerPrefs.SetInt("DAILYBONUS", (int)(DateTime.Now - new DateTime(2000, 1, 1)).TotalMinutes + 1440);
		Gameplay.CurrentStatus = Gameplay.PlayStatus.SelectGame;
		SceneBuilder.Build();
		Program.Run(2);
	}

	/// <summary>
	/// A Normal round at level 1 started from the menu, past the countdown, tutorial passed.
	/// </summary>
	protected static void StartRound()
	{
		Settings.TutorialPassed = true;
		Settings.CurrentGameMode = Settings.GameMode.Normal;
		Settings.PlayerLevel = 1;
		Settings.BoardLevel = 1;
		Launch();
		Do("click ButtonNewGame", "click ButtonStart", "wait 3.5");
	}
}
