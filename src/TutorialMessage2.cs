/*
 * Shows the second tutorial box; Next closes it and opens the third tutorial message.
 */
using UnityEngine;

public class TutorialMessage2 : MonoBehaviour
{
	public MessageBox OwnMBox { get; private set; }

	public Button ButtonNext;

	public void Init(MessageBox ownMBox)
	{
		OwnMBox = ownMBox;
		ButtonNext.SetOnClickDelegate(OnButtonNextClick);
	}

	private void OnButtonNextClick()
	{
		OwnMBox.Close();
		UIMessages.CreateTutorialMessage3();
	}
}
