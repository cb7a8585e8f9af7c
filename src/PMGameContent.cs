/*
 * Shows the new-game page, where the player picks a game mode and board level and pays the mode's
 * blue-crystal price to start. Choices are first kept in two static fields. StartButtonController
 * reads the mode, and SelectBoardLevelDialog reads and writes the level. Settings are written from
 * these fields only when Start succeeds. Without the FullGameVersion item, mode and level changes
 * are refused with a message offering the full-version store page.
 */
using UnityEngine;

public class PMGameContent : PMContent
{
	public Button ButtonStart;
	public Button ButtonBack;
	public UISprite ButtonNormalModeBack;
	public UISprite ButtonThoughtfulModeBack;
	public UISprite ButtonDynamicModeBack;

	public ButtonHelper ButtonNormalMode;
	public ButtonHelper ButtonThoughtfulMode;
	public ButtonHelper ButtonDynamicMode;

	public UILabel PlayerLevel;
	public UILabel BoardLevel;
	public Button ButtonChangeBoardLevel1;
	public Button ButtonChangeBoardLevel2;

	/// <summary>
	/// These are static so other components can read or change the pending choice without holding a
	/// reference to this page.
	/// </summary>
	public static Settings.GameMode _internalGameMode;
	public static int _internalBoardLevel;

	/// <summary>
	/// Refresh runs in both Awake and Start, so the labels and mode colours are correct before the
	/// first frame and again after the buttons are bound.
	/// </summary>
	private void Awake()
	{
		Refresh();
	}

	private void Start()
	{
		ButtonStart.SetOnClickDelegate(OnButtonStartClick);
		ButtonBack.SetOnClickDelegate(OnButtonBackClick);
		ButtonNormalMode.SetOnClickDelegate(() => SwitchMode(Settings.GameMode.Normal));
		ButtonThoughtfulMode.SetOnClickDelegate(() => SwitchMode(Settings.GameMode.Thoughtful));
		ButtonDynamicMode.SetOnClickDelegate(() => SwitchMode(Settings.GameMode.Dynamic));
		ButtonChangeBoardLevel1.SetOnClickDelegate(SwitchBoardLevel);
		ButtonChangeBoardLevel2.SetOnClickDelegate(SwitchBoardLevel);

		Refresh();
	}

	private void Refresh()
	{
		_internalGameMode = Settings.CurrentGameMode;

		// Without the full version, the board level is forced to equal the player level and saved,
		// so a level chosen earlier cannot carry over.
		if (!Inventory.isHaveItem(Inventory.InventoryItemType.FullGameVersion))
		{
			Settings.BoardLevel = Settings.PlayerLevel;
			Settings.Save();
		}
		_internalBoardLevel = Settings.BoardLevel;

		UpdateModeBack();

		PlayerLevel.text = Settings.PlayerLevel.ToString();
		BoardLevel.text = _internalBoardLevel.ToString();
	}

	private void OnButtonBackClick()
	{
		_parentWnd.PauseContent.gameObject.SetActive(true);
		gameObject.SetActive(false);
	}

	private void UpdateModeBack()
	{
		Color colorDisabled = new Color(0.5f, 0.5f, 0.5f, 1.0f);
		Color colorEnabled = new Color(0.0f, 0.7f, 1.0f, 1.0f);
		ButtonNormalModeBack.color	   = _internalGameMode == Settings.GameMode.Normal	  ? colorEnabled : colorDisabled;
		ButtonThoughtfulModeBack.color = _internalGameMode == Settings.GameMode.Thoughtful? colorEnabled : colorDisabled;
		ButtonDynamicModeBack.color	   = _internalGameMode == Settings.GameMode.Dynamic	  ? colorEnabled : colorDisabled;
	}

	/// <summary>
	/// Clicking the mode that is already selected does nothing. This check comes before the
	/// full-version check, so clicking the current mode never shows the upsell message.
	/// </summary>
	private void SwitchMode(Settings.GameMode mode)
	{
		if (_internalGameMode == mode)
			return;

		if (!Inventory.isHaveItem(Inventory.InventoryItemType.FullGameVersion))
		{
			UIMessages.CreateSimpleMessage("Game modes are\navailable in the\nfull version!", "BUY", BuyFullVersion, "Close", ()=>{});
			return;
		}


		_internalGameMode = mode;
		UpdateModeBack();
	}

	private void BuyFullVersion()
	{
		_parentWnd.StoreContent.gameObject.SetActive(true);
		(_parentWnd.StoreContent as PMStoreContent).ScrollTo(PauseMessage.PausePage.StoreFullVersion);
		gameObject.SetActive(false);
	}

	private void BuyBlueCrystals()
	{
		_parentWnd.StoreContent.gameObject.SetActive(true);
		(_parentWnd.StoreContent as PMStoreContent).ScrollTo(PauseMessage.PausePage.StoreBlue);
		gameObject.SetActive(false);
	}

	private void SwitchBoardLevel()
	{
		if (!Inventory.isHaveItem(Inventory.InventoryItemType.FullGameVersion))
		{
			UIMessages.CreateSimpleMessage("Level selection\nis available\nin the full version!", "BUY", BuyFullVersion, "Close", ()=>{});
			return;
		}

		MessageBox mb = UIMessages.CreateSelectBoardLevelDialog();
		// SelectBoardLevelDialog writes its choice into _internalBoardLevel, so the label is
		// refreshed when that dialog closes, whether it was applied or cancelled.
		mb.AddOnCloseDelegate(() =>
		{
			BoardLevel.text = _internalBoardLevel.ToString();
		});
	}

	private void OnButtonStartClick()
	{
		// The price in blue crystals is 0 for Normal, 1 for Dynamic and 2 for Thoughtful.
		int price = 0;
		if (_internalGameMode == Settings.GameMode.Dynamic)
			price = 1;
		if (_internalGameMode == Settings.GameMode.Thoughtful)
			price = 2;
		
		int count = Inventory.GetHaveItemCount(Inventory.InventoryItemType.BlueCrystal);
		if (count < price)
		{
			string text = "[FFFFFF]You have [4499FF]" + count.ToString() + "[FFFFFF] crystal\nof time, but for the play\nin this mode requires [FF4444]" + price.ToString() + "[FFFFFF].";
			MessageBox mb = UIMessages.CreateSimpleMessage(text, "BUY", BuyBlueCrystals, "Ok", ()=>{});
			// The caption inside the message box is found by its hierarchy path and rescaled so
			// the longer text fits.
			mb.transform.FindChild("Parent/SimpleMessage(Clone)/content/Caption").localScale = new Vector3(60, 80, 1);
			return;
		}

		// The crystals are spent first. The pending mode and level are then committed to Settings
		// and saved, and only after that do the window close and the game start.
		Inventory.GetInventoryItem(Inventory.InventoryItemType.BlueCrystal).OnUse(price);
		Settings.CurrentGameMode = _internalGameMode;
		Settings.BoardLevel = _internalBoardLevel;
		Settings.Save();
		_parentWnd.OwnMBox.Close();
		Gameplay.Instance.StartGame();
	}
}
