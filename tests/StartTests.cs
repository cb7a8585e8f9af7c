using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void LaunchOpensTheMainMenu()
	{
		Launch();
		string screen = Program.ScreenText();
		Assert.Contains("window: PauseMessage", screen);
		Assert.Contains("click: ButtonNewGame ButtonSettings ButtonStore", screen);
	}

	[Fact]
	public void RoundStartedFromTheMenuRuns()
	{
		StartRound();
		Assert.Equal(Gameplay.PlayStatus.Running, Gameplay.CurrentStatus);
		Assert.Contains("board 4x3", Program.ScreenText());
	}
}
