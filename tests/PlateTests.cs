/*
 * Builds boards straight through Plate.Init from text layouts, with no round running, and checks
 * dealing, shots, paths, crystals and hint pairs. Deal turns the layout rows into stone lists,
 * with the last text row as y = 0; Cells and States flatten the results into strings and lists for
 * comparison. Kind counts are passed as floats, and a kind count of 1 makes every tile equal, so
 * only path rules decide a shot.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The board's rules, on boards dealt straight through Plate.
/// </summary>
public class PlateTests : GameTest
{
	// Rows top first, split by '/': '#' a stone, '~' a stone drawn as empty, anything else a tile.
	static void Deal(float kinds, string layout, int seed = 1)
	{
		string[] rows = layout.Split('/');
		List<Vector2> stones = new List<Vector2>(), tempStones = new List<Vector2>();
		for (int y = 0; y < rows.Length; y++)
			for (int x = 0; x < rows[0].Length; x++)
			{
				// Rows are read bottom-up: in "#~TT/TTTT" the string "TTTT" is y = 0, and '#' sits
				// at (0,1).
				char c = rows[rows.Length - 1 - y][x];
				if (c == '#')
					stones.Add(new Vector2(x, y));
				if (c == '~')
					tempStones.Add(new Vector2(x, y));
			}
		Plate.Init(rows[0].Length, rows.Length, kinds, seed, stones, tempStones);
	}

	static string Cells(IEnumerable<Cell> cells)
	{
		// Each cell prints as "x,y" with spaces between cells, and a null list prints as "null".
		return cells == null ? "null" : string.Join(" ", cells.Select(c => c.X + "," + c.Y));
	}

	static List<int> States()
	{
		List<int> states = new List<int>();
		// States are listed column by column, which fixes the order the seed test compares.
		for (int x = 0; x < Plate.GetWidth(); x++)
			for (int y = 0; y < Plate.GetHeight(); y++)
				states.Add(Plate.GetCellState(x, y));
		return states;
	}

	[Theory]
	[InlineData(6, 6, 0)]
	[InlineData(3, 3, 1)]
	public void InitPairsTilesOverTheKindsAroundTheStones(int width, int height, int singles)
	{
		Deal(15, "#~" + new string('T', width - 2) + string.Concat(Enumerable.Repeat("/" + new string('T', width), height - 1)));
		Assert.Equal(Plate.STATE_HACK, Plate.GetCellState(0, height - 1));
		Assert.Equal(Plate.STATE_HACK_TEMP, Plate.GetCellState(1, height - 1));
		int tiles = width * height - 2;
		Assert.Equal(tiles, Plate.GetFilledCellsCount());
		var kinds = States().Where(s => s > 0 && s <= 15).GroupBy(s => s).ToList();
		// Each kind takes a pair: 34 tiles give 17 pairs, capped at 15 kinds, and 7 tiles give 4
		// kinds.
		Assert.Equal(Mathf.Min(15, (tiles + 1) / 2), kinds.Count);
		// With 7 tiles one kind has to hold an odd count; with 34 every kind's count stays even.
		Assert.Equal(singles, kinds.Count(k => k.Count() % 2 == 1));
	}

	[Fact]
	public void SeedRepeatsTheBoard()
	{
		Deal(15, "TTTTTT/TTTTTT/TTTTTT/TTTTTT", 7);
		List<int> first = States();
		Deal(15, "TTTTTT/TTTTTT/TTTTTT/TTTTTT", 7);
		Assert.Equal(first, States());
		Deal(15, "TTTTTT/TTTTTT/TTTTTT/TTTTTT", 8);
		Assert.NotEqual(first, States());
	}

	[Fact]
	public void TryShotNeedsTwoEqualTiles()
	{
		Deal(2, "TTTT##");
		// With 2 kinds over 4 tiles, x = 1..3 holds both a tile equal to (0,0) and a different
		// one.
		int other = Enumerable.Range(1, 3).First(x => Plate.GetCellState(x, 0) != Plate.GetCellState(0, 0));
		int same = Enumerable.Range(1, 3).First(x => Plate.GetCellState(x, 0) == Plate.GetCellState(0, 0));
		List<Cell> crystals;
		Assert.Null(Plate.TryShot(0, 0, other, 0, out crystals));
		// Cells 4 and 5 are stones and can't be shot.
		Assert.Null(Plate.TryShot(4, 0, 5, 0, out crystals));
		Assert.NotNull(Plate.TryShot(0, 0, same, 0, out crystals));
		// The same cells are empty after the first shot, so the second shot fails.
		Assert.Null(Plate.TryShot(0, 0, same, 0, out crystals));
		Assert.Equal(2, Plate.GetFilledCellsCount());
	}

	// The path is its corners; up to 4 (two turns) both tiles go, more change nothing.
	[Theory]
	[InlineData("TT", 0, 0, 1, 0, "0,0 1,0")]
	[InlineData("TTT/TTT", 0, 0, 2, 0, "0,0 0,-1 2,-1 2,0")]
	[InlineData("TTT/T#T", 0, 0, 2, 0, "0,0 0,-1 2,-1 2,0")]
	[InlineData("#T#/TTT/#T#", 0, 1, 1, 2, "0,1 -1,1 -1,3 1,3 1,2")]
	[InlineData("TTT/TTT/TTT", 0, 0, 1, 1, "null")]
	public void TryShotLinksByTheFewestTurnsThroughTheRing(string layout, int x0, int y0, int x1, int y1, string path)
	{
		Deal(1, layout);
		List<Cell> crystals;
		List<Cell> shot = Plate.TryShot(x0, y0, x1, y1, out crystals);
		Assert.Equal(path, Cells(shot));
		// The path lists its corners including both ends: up to 4 points (two turns) clears both
		// tiles, while 5 points, as in the ring case, returns the path but leaves the kind-1 tiles
		// in place.
		int left = shot != null && shot.Count <= 4 ? Plate.STATE_EMPTY : 1;
		Assert.Equal(left, Plate.GetCellState(x0, y0));
		Assert.Equal(left, Plate.GetCellState(x1, y1));
	}

	[Fact]
	public void TryShotGivesUpTheCrystalsOfLinkedTiles()
	{
		Deal(1, "TT/TT");
		Plate.FillCrystals(2, 1, 5);
		List<Cell> a, b;
		Plate.TryShot(0, 0, 1, 0, out a);
		Plate.TryShot(0, 1, 1, 1, out b);
		List<Cell> found = a.Concat(b).ToList();
		// OrderBy is stable, so within each row the cells keep their shot order.
		Assert.Equal("0,0 1,0 0,1 1,1", Cells(found.OrderBy(c => c.Y)));
		Assert.Equal("Red Red Yellow Blue", string.Join(" ", found.Select(c => c.HiddenCrystall).OrderBy(c => c)));

		Deal(1, "TT");
		Plate.FillCrystals(1, 1, 0);
		Plate.ClearCrystals();
		Plate.TryShot(0, 0, 1, 0, out a);
		// Crystals cleared before the shot give an empty list, not null.
		Assert.Empty(a);
	}

	[Theory]
	[InlineData("#####/#T#T#/TT###", "0,0 1,0")]
	[InlineData("#####/#T#T#/#####", "1,1 3,1")]
	public void RandomVariantIsALinkablePairElseAnEqualPair(string layout, string pair)
	{
		// In the first layout (0,0) and (1,0) lie side by side and link; in the second both tiles
		// are walled in by stones, so the pair is equal but has no path.
		Deal(1, layout);
		Cell c0, c1;
		Plate.GetRandomVariant(out c0, out c1);
		Assert.Equal(pair, Cells(new[] { c0, c1 }.OrderBy(c => c.X)));
	}
}
