/*
 * Shows a dialog that picks a board level from 1 to Settings.PlayerLevel with a scroll bar. It
 * starts from PMGameContent._internalBoardLevel. Update reads the slider into _curLevel every
 * frame, and Apply writes it back to that static field before closing.
 */
using UnityEngine;

public class SelectBoardLevelDialog : MonoBehaviour
{
	public MessageBox OwnMBox { get; private set; }

	public UILabel BoardLevel;
	public UILabel MaxAvailLevel;
	public UIScrollBar ScrollBar;
	public Button ButtonCancel;
	public Button ButtonApply;

	private int _curLevel = -1;

	/// <summary>
	/// For example, with PlayerLevel 5 and scroll 0.6, the level is 1 + round(4 × 0.6 = 2.4) = 3.
	/// </summary>
	private int ScrollToLevel(float scrollValue)
	{
		return 1 + Mathf.RoundToInt((Settings.PlayerLevel - 1) * scrollValue);
	}

	/// <summary>
	/// This is the inverse of ScrollToLevel: level 3 of 5 gives 2 / 4 = 0.5. When PlayerLevel is 1,
	/// the early return avoids dividing by zero.
	/// </summary>
	private float LevelToScroll(int level)
	{
		if (Settings.PlayerLevel == 1)
			return 0.0f;

		return (level - 1.0f) / (Settings.PlayerLevel - 1);
	}

	public void Init(MessageBox ownMBox)
	{
		OwnMBox = ownMBox;

		_curLevel = PMGameContent._internalBoardLevel;

		MaxAvailLevel.text = Settings.PlayerLevel.ToString();
		ScrollBar.scrollValue = LevelToScroll(_curLevel);
		ButtonCancel.SetOnClickDelegate(OnButtonCancelClick);
		ButtonApply.SetOnClickDelegate(OnButtonApplyClick);
		
		Update();
	}

	private void Update()
	{
		_curLevel = ScrollToLevel(ScrollBar.scrollValue);
		BoardLevel.text = _curLevel.ToString();
	}

	private void OnButtonCancelClick()
	{
		OwnMBox.Close();
	}

	private void OnButtonApplyClick()
	{
		PMGameContent._internalBoardLevel = _curLevel;
		OwnMBox.Close();
	}
}
