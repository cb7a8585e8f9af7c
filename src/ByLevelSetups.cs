/*
 * Level-driven tuning for a board: a difficulty value, a stone layout that grows with level, round
 * time, and how many crystals of each color to place. The crystal methods interpolate linearly by
 * level and by the held count of that crystal, scale the result to the board's cell count, then
 * turn the fraction into a whole count at random. The interpolation is not clamped, so levels past
 * 20 or counts past 5 extrapolate.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class ByLevelSetups
{
	private static float CalculateDifferentsByLevel (int minLevel, int maxLevel, float coeff, int currentLevel)
	{
		// Counts the levels from minLevel up to maxLevel inclusive, so (2, 1000) gives 0 at level
		// 1 and 4 at level 5; any level below minLevel yields 0.
		currentLevel = Mathf.Clamp (currentLevel, 0, maxLevel) - minLevel + 1;
		if (currentLevel < 0) {
			currentLevel = 0;
		}
		return coeff * currentLevel;
	}

	public static float GetDifferentsByLevel (int level)
	{
		float value = 0;
		// Level 0 gives 0, level 1 gives 15, and level 5 gives 15 + 4 * 0.3 = 16.2.
		value += CalculateDifferentsByLevel (1, 1, 15, level);
		value += CalculateDifferentsByLevel (2, 1000, 0.3f, level);
		return value;
	}

	public static bool AddHorizontalLine (List<Vector2> list, int width, int height, int cY)
	{
		var addedBesideCentre = false;
		// Only interior rows get cells; a border row adds nothing and returns false.
		if (cY < 1 || cY >= height - 1) {
			return addedBesideCentre;
		}
		var centerX = width / 2;
		var iter = 0;
		list.Add (new Vector2 (centerX, cY));
		// Grows outward one cell per side on each pass, skipping border columns, until both sides
		// are out of range; width 7 adds x = 3, 2, 4, 1, 5.
		while (true) {
			var overboard = 0;
			iter++;
			var cX = centerX - iter;
			if (cX > 0) {
				list.Add (new Vector2 (cX, cY));
				addedBesideCentre = true;
			} else {
				overboard++;
			}
			cX = centerX + iter;
			if (cX < width - 1) {
				list.Add (new Vector2 (cX, cY));
				addedBesideCentre = true;
			} else {
				overboard++;
			}
			if (overboard == 2) {
				break;
			}
		}
		return addedBesideCentre;
	}

	public static List<Vector2> GetFullStonesList (int netWidth, int netHeight)
	{
		var list = new List<Vector2> ();
		var itemY = netHeight / 2;
		// Row order decides which stones appear first, because GetStonesByLevel takes a prefix:
		// the centre row, then rows 4 apart, then the rows 2 apart between them. Rows outside the
		// interior are skipped.
		AddHorizontalLine (list, netWidth, netHeight, itemY);
		AddHorizontalLine (list, netWidth, netHeight, itemY - 4);
		AddHorizontalLine (list, netWidth, netHeight, itemY + 4);
		AddHorizontalLine (list, netWidth, netHeight, itemY - 8);
		AddHorizontalLine (list, netWidth, netHeight, itemY + 8);
		AddHorizontalLine (list, netWidth, netHeight, itemY - 12);
		AddHorizontalLine (list, netWidth, netHeight, itemY + 12);

		AddHorizontalLine (list, netWidth, netHeight, itemY - 2);
		AddHorizontalLine (list, netWidth, netHeight, itemY + 2);
		AddHorizontalLine (list, netWidth, netHeight, itemY - 6);
		AddHorizontalLine (list, netWidth, netHeight, itemY + 6);
		AddHorizontalLine (list, netWidth, netHeight, itemY - 10);
		AddHorizontalLine (list, netWidth, netHeight, itemY + 10);
		AddHorizontalLine (list, netWidth, netHeight, itemY - 14);
		AddHorizontalLine (list, netWidth, netHeight, itemY + 14);
		return list;
	}

	/// <summary>
	/// Gets the stones by level.
	/// </summary>
	/// <returns>The stones by level.</returns>
	/// <param name="level">Your level, zero-based</param>
	/// <param name="netWidth">Net width.</param>
	/// <param name="netHeight">Net height.</param>
	public static List<Vector2> GetStonesByLevel (int level, int netWidth, int netHeight)
	{
		var list = new List<Vector2> ();
		var minDim = Mathf.Min (netWidth, netHeight);
		var maxDim = Mathf.Max (netWidth, netHeight);
		// Lines are laid along the shorter side, then turned into columns below when the board is
		// wider than tall.
		var fullList = GetFullStonesList (minDim, maxDim);

		if (netWidth > netHeight) {
			for (int i = 0; i < fullList.Count; i++) {
				fullList [i] = new Vector2 (fullList [i].y, fullList [i].x);
			}
		}

		level = level - 16;
		if (level < 0) {
			return list;
		}

		// From level 16 on there are 2 stones when the cell count is even or 1 when it is odd,
		// plus 2 per level after that, capped at the full list; level 18 on a 10x16 board takes
		// the first 6.
		var startCount = netWidth * netHeight % 2 == 0 ? 2 : 1;
		level = startCount + level * 2;
		if (level > fullList.Count) {
			level = fullList.Count;
		}
		for (int i = 0; i < level; i++) {
			list.Add (fullList [i]);
		}

		return list;
	}

	private static float GetInterpolateStep (float point0, float point1, float ownPoint)
	{
		return (ownPoint - point0) / (point1 - point0);
	}

	private static int GetExactlyCount (float floatingCase)
	{
		var cases = (int)floatingCase;
		floatingCase -= cases;
		// Keeps the whole part and adds one with a chance equal to the fraction, so 2.3 gives 3
		// about 30% of the time.
		if (UnityEngine.Random.Range (0f, 1000f) < floatingCase * 1000f) {
			cases++;
		}
		return cases;
	}

	private static float CorrectByBoardSize (float referenceBoardSize, float currentBoardSize, float value)
	{
		return value * currentBoardSize / referenceBoardSize;
	}

	public static float GetRoundTime (int boardLevel)
	{
		var i = GetInterpolateStep (1, 20, boardLevel);
		// 120 seconds at level 1, 135 at level 20, and 150 at level 39.
		return 120 + i * 15;
	}

	public static int GetRedCrystalsNeededToGameplay (int boardCellsCount, int level)
	{
		var inventoryCount = Inventory.GetInventoryItem (Inventory.InventoryItemType.RedCrystal).GetHaveCount ();
		var levelNowCoord = (float)level;
		var levelNowMin = 1f;
		var inventoryCountMax = 5f;
		var levelNowMax = 20f;
		//
		var maxValueMin = 2f;
		var minValueMin = 1f;
		var maxValueMax = 0f;
		var minValueMax = 0f;
		var referenceBoardSize = 160f;
		//
		var i = GetInterpolateStep (levelNowMin, levelNowMax, levelNowCoord);
		var maxValueNow = (1 - i) * maxValueMin + i * maxValueMax;
		var minValueNow = (1 - i) * minValueMin + i * minValueMax;
		var iy = GetInterpolateStep (0, inventoryCountMax, inventoryCount);
		// More held crystals move the count from the level's max toward its min: level 1 with none
		// held gives 2 per 160 cells, with 5 held 1, and with 10 held 0.
		var floatingCase = (1 - iy) * maxValueNow + iy * minValueNow;

		if (floatingCase < 0) {
			// Extrapolating past level 20 or past 5 held can go negative, so the value is floored
			// at 0 before scaling.
			floatingCase = 0;
		}
		return GetExactlyCount (CorrectByBoardSize (referenceBoardSize, boardCellsCount, floatingCase));
	}

	public static int GetYellowCrystalsNeededToGameplay (int boardCellsCount, int level)
	{
		var inventoryCount = Inventory.GetInventoryItem (Inventory.InventoryItemType.YellowCrystal).GetHaveCount ();
		var levelNowCoord = (float)level;
		var levelNowMin = 1f;
		var inventoryCountMax = 5f;
		var levelNowMax = 20f;
		//
		var maxValueMin = 7f;
		var minValueMin = 2f;
		var maxValueMax = 1f;
		var minValueMax = 0.5f;
		var referenceBoardSize = 160f;
		//
		var i = GetInterpolateStep (levelNowMin, levelNowMax, levelNowCoord);
		var maxValueNow = (1 - i) * maxValueMin + i * maxValueMax;
		var minValueNow = (1 - i) * minValueMin + i * minValueMax;
		var iy = GetInterpolateStep (0, inventoryCountMax, inventoryCount);
		// At level 10 with none held, i = 9/19 and the max is about 4.16, so a 160-cell board gets
		// 4, or 5 with about 16% chance.
		var floatingCase = (1 - iy) * maxValueNow + iy * minValueNow;
		
		if (floatingCase < 0) {
			floatingCase = 0;
		}
		return GetExactlyCount (CorrectByBoardSize (referenceBoardSize, boardCellsCount, floatingCase));
	}

	public static int GetBlueCrystalsNeededToGameplay (int boardCellsCount, int level)
	{
		var inventoryCount = Inventory.GetInventoryItem (Inventory.InventoryItemType.BlueCrystal).GetHaveCount ();
		var levelNowCoord = (float)level;
		var levelNowMin = 1f;
		var inventoryCountMax = 5f;
		var levelNowMax = 20f;
		//
		var maxValueMin = 15f;
		var minValueMin = 10f;
		var maxValueMax = 5f;
		var minValueMax = 3f;
		var referenceBoardSize = 160f;
		//
		var i = GetInterpolateStep (levelNowMin, levelNowMax, levelNowCoord);
		var maxValueNow = (1 - i) * maxValueMin + i * maxValueMax;
		var minValueNow = (1 - i) * minValueMin + i * minValueMax;
		var iy = GetInterpolateStep (0, inventoryCountMax, inventoryCount);
		// Same scheme with larger values: level 1 with none held needs 15 on 160 cells, and 7 or 8
		// on 80.
		var floatingCase = (1 - iy) * maxValueNow + iy * minValueNow;
		
		if (floatingCase < 0) {
			floatingCase = 0;
		}
		return GetExactlyCount (CorrectByBoardSize (referenceBoardSize, boardCellsCount, floatingCase));
	}
}
