/*
 * Shows the third tutorial box; Next closes it and opens the fourth tutorial message.
 */
using UnityEngine;

public class TutorialMessage3 : MonoBehaviour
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
		UIMessages.CreateTutorialMessage4();
	}
}
