/*
 * Plays a Normal round through screen taps and HUD clicks and reads the printed board and the
 * inventory to check links, beams, crystals and the win. At turns a cell into the printed board's
 * row and column, with the top row printed first. LinkablePair asks Plate for a pair that can be
 * joined, so each test taps a pair that is known to work. Tests that need a fixed board call
 * Plate.Init or ClearCrystals after StartRound, so the round picks up the changed board.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A Normal round from the menu, played by taps on the board and the HUD's crystal buttons.
/// </summary>
public class RoundTests : GameTest
{
	static string At(string screen, Cell c)
	{
		// Printed rows run top first, so y = 0 is the last row: on a 3-row board, y = 0 reads row
		// 2.
		return PrintedBoard(screen)[Plate.GetHeight() - 1 - c.Y][c.X];
	}

	static Cell[] LinkablePair()
	{
		Cell c0, c1;
		Plate.GetRandomVariant(out c0, out c1);
		return new[] { c0, c1 };
	}

	static string Tap(Cell c)
	{
		return Do("tap " + c.X + " " + c.Y);
	}

	static Color Beams(OneShuft shuft)
	{
		// The beam colour is read from the shared material's _TintColor.
		return shuft.MRenderer.sharedMaterial.GetColor("_TintColor");
	}

	[Fact]
	public void RoundShowsABoardOfPairedTiles()
	{
		StartRound();
		var tiles = PrintedBoard(Program.ScreenText()).SelectMany(r => r).ToList();
		// A full 4 by 3 board prints 12 numbered tiles.
		Assert.Equal(12, tiles.Count(t => int.TryParse(t, out _)));
		Assert.All(tiles.GroupBy(t => t), g => Assert.Equal(0, g.Count() % 2));
	}

	[Fact]
	public void PairJoinedWithinTwoTurnsVanishesWithBlueBeamsAndATimeBonus()
	{
		StartRound();
		// With no crystals hidden, a cleared pair prints as "." rather than as a crystal.
		Plate.ClearCrystals();
		Wait(5);
		float left = Gameplay.Instance.GetLeftTime();
		Cell[] pair = LinkablePair();
		Tap(pair[0]);
		string screen = Tap(pair[1]);
		Assert.Equal(".", At(screen, pair[0]));
		Assert.Equal(".", At(screen, pair[1]));
		FXController fx = HUDManager.Instance.fxController;
		Assert.True(Beams(fx.OriginalBlueShuft).b > 0);
		// A good link tints the blue beam and leaves the red beam's red at 0.
		Assert.Equal(0f, Beams(fx.OriginalRedShuft).r);
		Assert.True(Gameplay.Instance.GetLeftTime() > left);
		Assert.Contains("FlyText(Clone)/Text: +1", screen);
	}

	[Fact]
	public void PairNeedingMoreTurnsGivesRedBeamsAndStays()
	{
		StartRound();
		// One kind everywhere: the middle of the left and right columns meet only round three corners.
		Plate.Init(4, 3, 1, 1, new List<Vector2>(), new List<Vector2>());
		Do("tap 0 1");
		string screen = Do("tap 3 1");
		Assert.Equal(1, Plate.GetCellState(0, 1));
		Assert.Equal(1, Plate.GetCellState(3, 1));
		// The last tapped cell is printed with a trailing "*".
		Assert.EndsWith("*", At(screen, new Cell { X = 3, Y = 1 }));
		FXController fx = HUDManager.Instance.fxController;
		Assert.True(Beams(fx.OriginalRedShuft).r > 0);
		Assert.Equal(0f, Beams(fx.OriginalBlueShuft).b);
	}

	[Fact]
	public void RevealedCrystalLiesOnItsCellAndATapCollectsIt()
	{
		StartRound();
		Plate.ClearCrystals();
		// Every one of the 12 tiles gets a Blue crystal, which prints as "B" once its tile is
		// cleared.
		Plate.FillCrystals(0, 0, 12);
		int blue = Inventory.GetHaveItemCount(Inventory.InventoryItemType.BlueCrystal);
		Cell[] pair = LinkablePair();
		Tap(pair[0]);
		string screen = Tap(pair[1]);
		Assert.Equal("B", At(screen, pair[0]));
		Assert.Equal("B", At(screen, pair[1]));
		// A tap collects only the crystal on that cell; the other B stays on the board.
		screen = Tap(pair[0]);
		Assert.Equal(".", At(screen, pair[0]));
		Assert.Equal("B", At(screen, pair[1]));
		Assert.Equal(blue + 1, Inventory.GetHaveItemCount(Inventory.InventoryItemType.BlueCrystal));
	}

	[Fact]
	public void RedCrystalReshufflesTheDrawnTilesKeepingThem()
	{
		StartRound();
		Plate.ClearCrystals();
		Cell[] pair = LinkablePair();
		Tap(pair[0]);
		Tap(pair[1]);
		Inventory.AddItem(Inventory.InventoryItemType.RedCrystal, 1);
		int red = Inventory.GetHaveItemCount(Inventory.InventoryItemType.RedCrystal);
		string[] before = PrintedBoard(Program.ScreenText()).SelectMany(r => r).ToArray();
		string screen = Do("click ButtonRedCrystal", "wait 1");
		string[] after = PrintedBoard(screen).SelectMany(r => r).ToArray();
		Assert.NotEqual(before, after);
		// The same tiles in new places: the sorted lists match while the unsorted ones differ.
		Assert.Equal(before.OrderBy(t => t), after.OrderBy(t => t));
		Assert.Equal(".", At(screen, pair[0]));
		Assert.Equal(".", At(screen, pair[1]));
		Assert.Equal(red - 1, Inventory.GetHaveItemCount(Inventory.InventoryItemType.RedCrystal));
	}

	[Fact]
	public void YellowCrystalLightsALinkablePair()
	{
		StartRound();
		Plate.ClearCrystals();
		Inventory.AddItem(Inventory.InventoryItemType.YellowCrystal, 1);
		int yellow = Inventory.GetHaveItemCount(Inventory.InventoryItemType.YellowCrystal);
		string screen = Do("click ButtonYellowCrystal");
		string[][] board = PrintedBoard(screen);
		// A lit cell is printed with a trailing "*".
		var lit = (from y in Enumerable.Range(0, 3) from x in Enumerable.Range(0, 4)
			where board[2 - y][x].EndsWith("*") select new Cell { X = x, Y = y }).ToList();
		Assert.Equal(2, lit.Count);
		Assert.Equal(At(screen, lit[0]), At(screen, lit[1]));
		Assert.Equal(yellow - 1, Inventory.GetHaveItemCount(Inventory.InventoryItemType.YellowCrystal));
		Tap(lit[0]);
		screen = Tap(lit[1]);
		Assert.Equal(".", At(screen, lit[0]));
		Assert.Equal(".", At(screen, lit[1]));
	}

	[Fact]
	public void ClearedBoardWins()
	{
		StartRound();
		// One kind, no crystals: the board can always be cleared pair by pair.
		Plate.Init(4, 3, 1, 1, new List<Vector2>(), new List<Vector2>());
		// Twelve tiles of one kind clear in 6 pairs.
		for (int i = 0; i < 6; i++)
		{
			Cell[] pair = LinkablePair();
			Tap(pair[0]);
			Tap(pair[1]);
		}
		Assert.Equal(0, Plate.GetFilledCellsCount());
		Assert.Equal(Gameplay.PlayStatus.PostgameplayWin, Gameplay.CurrentStatus);
		// The end window appears only after a wait.
		string screen = Do("wait 2.5");
		Assert.Contains("window: PostgameplayMessage", screen);
		Assert.Contains("YOU WIN!", screen);
		Assert.DoesNotContain("TIME IS UP!", screen);
	}
}
