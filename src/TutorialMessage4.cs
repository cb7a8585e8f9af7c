/*
 * Shows the last tutorial box; Next marks the tutorial as passed, saves Settings, closes the box
 * and resumes gameplay.
 */
using UnityEngine;

public class TutorialMessage4 : MonoBehaviour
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
		Settings.TutorialPassed = true;
		Settings.Save();
		OwnMBox.Close();
		Gameplay.Instance.Resume();
	}
}
