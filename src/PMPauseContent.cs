/*
 * Shows the main page of the pause window, with buttons for resume, restart, new game, settings
 * and store. When the window is opened while the game is not paused, Start hides the resume and
 * restart buttons and resizes the layout for the remaining three. Restart asks for confirmation
 * and then charges the current mode's crystal price before starting a new game.
 */
using UnityEngine;

public class PMPauseContent : PMContent
{
	public Button ButtonResume;
	public Button ButtonRestart;
	public Button ButtonNewGame;
	public Button ButtonSettings;
	public Button ButtonStore;
	public UISprite BackSprite;

	private void Start()
	{
		Caption.gameObject.SetActive(_parentWnd.IsPause);
		ButtonResume.SetOnClickDelegate(OnButtonResumeClick);
		ButtonRestart.SetOnClickDelegate(OnButtonRestartClick);
		ButtonNewGame.SetOnClickDelegate(OnButtonNewGameClick);
		ButtonSettings.SetOnClickDelegate(OnButtonSettingsClick);
		ButtonStore.SetOnClickDelegate(OnButtonStoreClick);

		// Outside a pause there is no game to resume or restart, so those two buttons are hidden.
		// The background is shrunk and the other buttons are moved up.
		if (!_parentWnd.IsPause)
		{
			ButtonResume.gameObject.SetActive(false);
			ButtonRestart.gameObject.SetActive(false);
			BackSprite.transform.localScale = new Vector3(1308.0f, 670.70f, 1.0f);
			ButtonNewGame.transform.localPosition = new Vector3(0.0f, 84.0f, 0.0f);
			ButtonSettings.transform.localPosition = new Vector3(0.0f, -94.0f, 0.0f);
			ButtonStore.transform.localPosition = new Vector3(0.0f, -271.40f, 0.0f);
		}
	}

	private void OnButtonRestartClick()
	{
		// The confirmation puts "No" on the first button and "Yes" on the second; only "Yes" leads
		// to TryRestart.
		UIMessages.CreateSimpleMessage("RESTART LEVEL?", "No", () =>{}, "Yes", () => TryRestart());
	}

	/// <summary>
	/// This uses the same prices as the new-game page (Normal 0, Dynamic 1, Thoughtful 2), but it
	/// reads the committed Settings.CurrentGameMode, not the pending choice on the new-game page.
	/// </summary>
	private void TryRestart()
	{
		int price = 0;
		if (Settings.CurrentGameMode == Settings.GameMode.Dynamic)
			price = 1;
		if (Settings.CurrentGameMode == Settings.GameMode.Thoughtful)
			price = 2;
		
		int count = Inventory.GetHaveItemCount(Inventory.InventoryItemType.BlueCrystal);
		if (count < price)
		{
			string text = "[FFFFFF]You have [4499FF]" + count.ToString() + "[FFFFFF] crystal\nof time, but for the play\nin this mode requires [FF4444]" + price.ToString() + "[FFFFFF].";
			MessageBox mb = UIMessages.CreateSimpleMessage(text, "BUY", BuyBlueCrystals, "Ok", ()=>{});
			mb.transform.FindChild("Parent/SimpleMessage(Clone)/content/Caption").localScale = new Vector3(60, 80, 1);
			return;
		}

		Inventory.GetInventoryItem(Inventory.InventoryItemType.BlueCrystal).OnUse(price);
		Settings.Save();
		_parentWnd.SaveAndClose();
		Gameplay.Instance.StartGame();
	}

	private void BuyBlueCrystals()
	{
		_parentWnd.StoreContent.gameObject.SetActive(true);
		(_parentWnd.StoreContent as PMStoreContent).ScrollTo(PauseMessage.PausePage.StoreBlue);
		gameObject.SetActive(false);
	}

	private void OnButtonResumeClick()
	{
		_parentWnd.SaveAndClose();
		Gameplay.Instance.Resume();
	}

	private void OnButtonNewGameClick()
	{
		_parentWnd.NewGameContent.gameObject.SetActive(true);
		gameObject.SetActive(false);
	}

	private void OnButtonSettingsClick()
	{
		_parentWnd.SettingsContent.gameObject.SetActive(true);
		gameObject.SetActive(false);
	}
	
	private void OnButtonStoreClick()
	{
		_parentWnd.StoreContent.gameObject.SetActive(true);
		gameObject.SetActive(false);
	}
}
