/*
 * Drives the whole game through text: one test starts the program's entry point with piped console
 * commands and checks what it prints and saves, the other clears a round by reading tile numbers
 * off the printed screen and tapping matching pairs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void StartReadsItsArgumentsOpensTheMenuAndSavesOnQuit()
	{
		Gameplay.CurrentStatus = Gameplay.PlayStatus.SelectGame;
		TextWriter stdout = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetIn(new StringReader("click ButtonSettings\nquit\n"));
		Console.SetOut(output);
		try
		{
			typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "160", "160", "160", PrefsFile } });
		}
		finally
		{
			// Restored in finally so later tests print to the real console even if the run throws.
			Console.SetOut(stdout);
		}
		Assert.Contains("window: PauseMessage", output.ToString());
		Assert.Contains("scroll VolumeScrollBar", output.ToString());
		Assert.Contains("DAILYBONUS", File.ReadAllText(PrefsFile));
	}

	[Fact]
	public void APlayerClearsTheSmallBoardFromThePrintedScreen()
	{
		StartRound();
		for (int turn = 0; turn < 40 && Gameplay.CurrentStatus == Gameplay.PlayStatus.Running; turn++)
		{
			Dictionary<string, string> board = ReadBoard(Program.ScreenText());
			// Only numbers shown on two or more cells can pair; the first two such cells are
			// tapped.
			foreach (var tiles in board.GroupBy(cell => cell.Value).Where(g => g.Count() > 1))
			{
				string[] cells = tiles.Select(cell => cell.Key).ToArray();
				Do("tap " + cells[0], "tap " + cells[1]);
				// A smaller board means the pair was removed, so the board is read again next
				// turn.
				if (ReadBoard(Program.ScreenText()).Count < board.Count)
					break;
			}
		}
		Assert.Equal(Gameplay.PlayStatus.PostgameplayWin, Gameplay.CurrentStatus);
		Wait(2.5f);
		Assert.Contains("window: PostgameplayMessage", Program.ScreenText());
	}

	// "X Y" of each printed cell showing a tile, with its number.
	static Dictionary<string, string> ReadBoard(string screen)
	{
		string[][] rows = PrintedBoard(screen);
		Dictionary<string, string> board = new Dictionary<string, string>();
		for (int y = 0; y < rows.Length; y++)
			for (int x = 0; x < rows[y].Length; x++)
			{
				// Row y counts up from the last printed row, so with three rows y 0 reads rows[2];
				// a trailing * is dropped first.
				string cell = rows[rows.Length - 1 - y][x].TrimEnd('*');
				if (cell.All(char.IsDigit))
					board[x + " " + y] = cell;
			}
		return board;
	}
}
