/*
 * Acts as the pause window, which owns four content pages and shows only the page matching the
 * PausePage given to Init; store pages also scroll to their section. Each page gets this window
 * through Init so it can switch pages, close the window or reach the close button. The close
 * button appears only when the game is in the Pause status, and closing saves Settings and resumes
 * gameplay.
 */
using UnityEngine;

public class PauseMessage : MonoBehaviour
{
	public MessageBox OwnMBox { get; private set; }
	public bool IsPause { get; private set; }

	public Button ButtonClose;
	public PMContent NewGameContent;
	public PMContent SettingsContent;
	public PMContent StoreContent;
	public PMContent PauseContent;

	/// <summary>
	/// The four Store values all open the store page and differ only in the scroll position passed
	/// to PMStoreContent.ScrollTo.
	/// </summary>
	public enum PausePage
	{
		Main,
		Settings,
		NewGame,
		StoreBlue,
		StoreYellow,
		StoreRed,
		StoreFullVersion
	}

	public void Init(PausePage page, MessageBox ownMBox)
	{
		bool showPMain = page == PausePage.Main;
		bool showPNewGame = page == PausePage.NewGame;
		bool showPSettings = page == PausePage.Settings;
		bool showPStore = page == PausePage.StoreBlue ||
						  page == PausePage.StoreRed ||
						  page == PausePage.StoreYellow ||
						  page == PausePage.StoreFullVersion;

		OwnMBox = ownMBox;
		// Each page is initialised before it is activated, so a page's OnEnable or Start can
		// already use _parentWnd.
		PauseContent.Init(this);
		PauseContent.gameObject.SetActive(showPMain);
		SettingsContent.Init(this);
		SettingsContent.gameObject.SetActive(showPSettings);
		StoreContent.Init(this);
		StoreContent.gameObject.SetActive(showPStore);
		NewGameContent.Init(this);
		NewGameContent.gameObject.SetActive(showPNewGame);

		if (showPStore)
			(StoreContent as PMStoreContent).ScrollTo(page);

		IsPause = Gameplay.CurrentStatus == Gameplay.PlayStatus.Pause;
		ButtonClose.gameObject.SetActive(IsPause);
		ButtonClose.SetOnClickDelegate(OnButtonCloseClick);
		
		OwnMBox.NeedGrayBackground = false;
	}

	private void OnButtonCloseClick()
	{
		SaveAndClose();
		Gameplay.Instance.Resume();
	}

	public void SaveAndClose()
	{
		Settings.Save();
		OwnMBox.Close();
	}

#region Daily

	bool _firstUpdate = true;

	/// <summary>
	/// Returning from application pause sets the flag again; while it is set, Update calls
	/// CheckDailyBonus each frame.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (!pause)
			_firstUpdate = true;
	}

	private void Update()
	{
		if (!_firstUpdate)
			return;

		LocalNotificationsManager.CheckDailyBonus();
	}

#endregion
}
