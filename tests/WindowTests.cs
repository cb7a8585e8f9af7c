/*
 * Checks the game's windows by launching it, sending screen commands through Do and reading the
 * printed screen, the inventory, the settings and the store panel's position. Part finds a window
 * element by name, shown or hidden, and the store tests use it too. Most tests set settings and
 * crystal counts before Launch so the game starts with them.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Item = Inventory.InventoryItemType;

/// <summary>
/// The windows as the game opens them: the main menu, the daily bonus, the tutorial, the results,
/// the start price check and the full-version gates.
/// </summary>
public class WindowTests : GameTest
{
	// The full version sits at the store's end, past the blue, yellow and red sections.
	const float FULL_VERSION_SECTION = -5f * (1120f + 1255f + 1099f);

	// A part of the open windows, shown or not.
	internal static Transform Part(string name)
	{
		// Inactive parts are included, and of several with the same name the last in hierarchy
		// order wins.
		return UIMessages.GetMessageBoxesParent().GetComponentsInChildren<Transform>(true).Last(t => t.name == name);
	}

	[Fact]
	public void MenuButtonsReachTheirPagesAndBack()
	{
		Launch();
		foreach (string[] page in new[] { new[] { "NewGame", "NEW GAME" }, new[] { "Settings", "SETTINGS" }, new[] { "Store", "STORE" } })
		{
			string screen = Do("click Button" + page[0]);
			Assert.Contains("Content/Caption: " + page[1], screen);
			Assert.DoesNotContain("ButtonNewGame/Caption", screen);
			// Back returns to the main menu, whose clickable list names the three menu buttons.
			Assert.Contains("click: ButtonNewGame ButtonSettings ButtonStore", Do("click Button" + page[0] + "Back"));
		}
	}

	[Fact]
	public void ButtonWithoutABackgroundTakesItsTapBoxFromItsSize()
	{
		GameObject go = new GameObject("Bare");
		// The button is added while inactive so the scale factor is set before activation sizes
		// its collider; with no background the expected box is 600 by 216.
		go.SetActive(false);
		go.AddComponent<Button>().TapZoneXScaleFactor = 1.2f;
		go.SetActive(true);
		Assert.Equal(new Vector3(600f, 216f, 1f), go.GetComponent<BoxCollider>().size);
	}

	[Fact]
	public void DailyBonusSpinsAndGivesItsPrize()
	{
		Launch(dailyBonusDue: true);
		Assert.Contains("window: DailyBonusMessage", Program.ScreenText());
		Item[] crystals = { Item.RedCrystal, Item.YellowCrystal, Item.BlueCrystal };
		int[] before = crystals.Select(Inventory.GetHaveItemCount).ToArray();
		string screen = Do("click ButtonGo", "wait 12");
		// Gain per crystal is the after count minus the before count; exactly one kind may change,
		// and only that kind's caption and the gain total show in the prize window.
		int[] gain = crystals.Select((c, i) => Inventory.GetHaveItemCount(c) - before[i]).ToArray();
		string[] won = crystals.Where((c, i) => gain[i] != 0).Select(c => c.ToString()).ToArray();
		Assert.Single(won);
		Assert.DoesNotContain("window: DailyBonusMessage", screen);
		Assert.Contains("window: CollectPrizeMessage", screen);
		Assert.Equal(won, crystals.Select(c => c.ToString()).Where(c => screen.Contains(c + "/Caption")));
		Assert.Contains("LabelCount: " + gain.Sum(), screen);
		screen = Do("click ButtonCollect");
		Assert.Contains("Come back tomorrow", screen);
		// The trailing newline makes Button1 the last clickable while the farewell message is
		// open, and the check after closing it uses the same newline to show Button1 is gone.
		Assert.Contains("click: ButtonNewGame ButtonSettings ButtonStore Button1" + System.Environment.NewLine, screen);
		screen = Do("click Button1", "wait 1");
		Assert.Contains("click: ButtonNewGame ButtonSettings ButtonStore" + System.Environment.NewLine, screen);
	}

	[Fact]
	public void FirstRoundWalksTheTutorialAndResumes()
	{
		Settings.TutorialPassed = false;
		Settings.CurrentGameMode = Settings.GameMode.Normal;
		Launch();
		Assert.Contains("window: TutorialMessage1", Do("click ButtonNewGame", "click ButtonStart", "wait 3.5"));
		Assert.Equal(Gameplay.PlayStatus.Pause, Gameplay.CurrentStatus);
		// Tutorial windows 1 to 4 follow one another; the fifth Next closes them and resumes play.
		for (int step = 2; step <= 4; step++)
			Assert.Contains("window: TutorialMessage" + step, Do("click ButtonNext"));
		string screen = Do("click ButtonNext");
		Assert.DoesNotContain("window:", screen);
		Assert.Equal(Gameplay.PlayStatus.Running, Gameplay.CurrentStatus);
		Assert.True(Settings.TutorialPassed);
		// The prefs file stores the flag as a tab-separated name and value.
		Assert.Contains("TutorialPassed\tTrue", File.ReadAllText(PrefsFile));
	}

	[Fact]
	public void RoundEndShowsResultsAndContinueLeadsToTheNextRound()
	{
		StartRound();
		// Waiting 125 seconds without a move ends the round in a loss.
		string screen = Do("wait 125");
		Assert.Contains("window: PostgameplayMessage", screen);
		Assert.Contains("/Lose: TIME IS UP!", screen);
		Assert.DoesNotContain("/Win:", screen);
		Assert.Contains("TotalScore: " + GCScoringCalculator.GetTotalScore(), screen);
		Assert.Contains("Blue/Count: 0", screen);
		screen = Do("click ButtonContinue");
		Assert.DoesNotContain("window: PostgameplayMessage", screen);
		Assert.Contains("click: ButtonNewGame ButtonSettings ButtonStore", screen);
		Do("click ButtonNewGame", "click ButtonStart", "wait 3.5");
		Assert.Equal(Gameplay.PlayStatus.Running, Gameplay.CurrentStatus);
	}

	[Theory]
	[InlineData(Settings.GameMode.Dynamic, 1)]
	[InlineData(Settings.GameMode.Thoughtful, 2)]
	public void StartChargesTheModesPriceInBlueCrystals(Settings.GameMode mode, int price)
	{
		Settings.TutorialPassed = true;
		Settings.CurrentGameMode = mode;
		// One crystal short: Dynamic starts with 0 of 1, Thoughtful with 1 of 2, so Start is
		// refused and the status stays SelectGame.
		SetCount(Item.BlueCrystal, price - 1);
		Launch();
		string screen = Do("click ButtonNewGame");
		Assert.Contains("ButtonStart/Price: " + price, screen);
		screen = Do("click ButtonStart");
		Assert.Contains("You have [4499FF]" + (price - 1) + "[FFFFFF] crystal", screen);
		Assert.Equal(Gameplay.PlayStatus.SelectGame, Gameplay.CurrentStatus);
		screen = Do("click Button1");
		Assert.Contains("PMStoreContent/Caption: STORE", screen);
		// The store opened from the shortage message rests at x 0, the start of the blue section.
		Assert.Equal(0f, Part("DragPanel").GetComponent<SpringPanel>().target.x);

		// With exactly the price the round starts and spends it all, so Thoughtful goes from 2 to
		// 0.
		SetCount(Item.BlueCrystal, price);
		screen = Do("click ButtonStoreBack", "click ButtonNewGame", "click ButtonStart", "wait 3.5");
		Assert.DoesNotContain("window:", screen);
		Assert.Equal(0, Inventory.GetHaveItemCount(Item.BlueCrystal));
		Assert.Equal(Gameplay.PlayStatus.Running, Gameplay.CurrentStatus);
	}

	[Theory]
	[InlineData("ButtonDynamicMode", "Game modes are / available in the / full version!")]
	[InlineData("ButtonChangeBoardLevel2", "Level selection / is available / in the full version!")]
	public void WithoutTheFullVersionModesAndLevelsOfferIt(string button, string upsell)
	{
		Settings.CurrentGameMode = Settings.GameMode.Normal;
		Launch();
		string screen = Do("click ButtonNewGame", "click " + button);
		Assert.Contains(upsell, screen);
		Assert.DoesNotContain("window: SelectBoardLevelDialog", screen);
		Assert.Equal(Settings.GameMode.Normal, PMGameContent._internalGameMode);
		Assert.Contains("PMStoreContent/Caption: STORE", Do("click Button1", "wait 3"));
		// After the 3 second wait the store has scrolled to the full version section.
		Assert.Equal(FULL_VERSION_SECTION, Part("DragPanel").localPosition.x);
	}

	[Fact]
	public void TheFullVersionUnlocksModesAndLevels()
	{
		SetCount(Item.BlueCrystal, 5);
		Settings.TutorialPassed = true;
		Settings.CurrentGameMode = Settings.GameMode.Normal;
		Settings.PlayerLevel = 5;
		Launch();
		Stubs.Billing.ApproveNextPurchase();
		Do("click ButtonStore", "click Buy_full_version", "click Button1", "click ButtonStoreBack");
		string screen = Do("click ButtonNewGame", "click ButtonDynamicMode");
		Assert.DoesNotContain("window: SimpleMessage", screen);
		Assert.Contains("ButtonStart/Price: 1", screen);
		// With PlayerLevel 5, the level bar at 0.5 selects board level 3, which Apply carries to
		// the game content.
		screen = Do("click ButtonChangeBoardLevel1", "scroll LevelScrollBar 0.5");
		Assert.Contains("SelectBoardLevelDialog(Clone)/BoardLevel: 3", screen);
		Assert.Contains("PMGameContent/BoardLevel: 3", Do("click ButtonApply"));
		Do("click ButtonStart", "wait 3.5");
		Assert.Equal(Gameplay.PlayStatus.Running, Gameplay.CurrentStatus);
		Assert.Equal(3, Settings.BoardLevel);
		Assert.Equal(Settings.GameMode.Dynamic, Settings.CurrentGameMode);
		// Dynamic costs 1, so the 5 crystals become 4.
		Assert.Equal(4, Inventory.GetHaveItemCount(Item.BlueCrystal));
	}
}
