// A board cell: its coordinates and the crystal hidden under its tile.
public class Cell
{
	public enum Crystall
	{
		None,
		Red,
		Yellow,
		Blue
	}

	public int X;
	public int Y;
	public Crystall HiddenCrystall;
}
