using UnityEngine;

/// <summary>
/// Results of a round: win or loss, the total score counted up to its new value and the crystals
/// spent. Its one button leads back to the main menu, where the next round starts.
/// </summary>
public class PostgameplayMessage : MonoBehaviour
{
	public class PostgameplayInfo
	{
		public bool IsWin;
		public int NewTotalScore;
		public int OldTotalScore;
		public int SpentBlue;
		public int SpentYellow;
		public int SpentRed;
	}

	public MessageBox OwnMBox { get; private set; }

	public Button ButtonContinue;
	public GameObject Win;
	public GameObject Lose;
	public AnimatedCounter TotalScore;
	public UILabel SpentBlue;
	public UILabel SpentYellow;
	public UILabel SpentRed;

	public void Init(MessageBox ownMBox, PostgameplayInfo info)
	{
		OwnMBox = ownMBox;

		Win.SetActive(info.IsWin);
		Lose.SetActive(!info.IsWin);
		// Counts up over two seconds once the box is shown.
		TotalScore.Init(info.OldTotalScore, info.NewTotalScore, 2.0f);
		SpentBlue.text = info.SpentBlue.ToString();
		SpentYellow.text = info.SpentYellow.ToString();
		SpentRed.text = info.SpentRed.ToString();

		ButtonContinue.SetOnClickDelegate(OnButtonContinueClick);
	}

	private void OnButtonContinueClick()
	{
		OwnMBox.Close();
		UIMessages.CreatePauseWindow(PauseMessage.PausePage.Main);
	}
}
