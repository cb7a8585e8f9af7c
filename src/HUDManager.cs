using UnityEngine;

/// <summary>
/// The round's HUD: the pause and crystal buttons, the time bar and the crystal counts on a panel
/// that slides in and out, the danger warning, and the effects controller.
/// </summary>
public class HUDManager : MonoBehaviour
{
	// The hidden panel sits this far below its place; a slide takes 1 / SLIDE_SPEED seconds.
	private const float HIDDEN_SHIFT = -400f;
	private const float SLIDE_SPEED = 4f;

	public static HUDManager Instance;

	public FXController fxController;
	public Transform Panel;
	public GameObject InventoryPanel;
	public GameObject TimerPanel;
	public Transform TimeBar;
	public Button ButtonPause;
	public Button ButtonRedCrystal;
	public Button ButtonYellowCrystal;
	public Button ButtonBlueCrystal;

	private Vector3 _shownPosition;
	private float _shown = 1f;
	private float _shownTo = 1f;

	void Awake()
	{
		Instance = this;
		_shownPosition = Panel.localPosition;
	}

	void OnDestroy()
	{
		Instance = null;
	}

	void Start()
	{
		ButtonPause.SetOnClickDelegate(Gameplay.Instance.Pause);
		ButtonRedCrystal.SetOnClickDelegate(Gameplay.Instance.TryUseRedCrystal);
		ButtonYellowCrystal.SetOnClickDelegate(Gameplay.Instance.TryUseYellowCrystal);
		ButtonBlueCrystal.SetOnClickDelegate(Gameplay.Instance.TryUseBlueCrystal);
	}

	public static void AddLog(string text)
	{
		Debug.Log(text);
	}

	/// <summary>
	/// At once, or sliding down over frames; the panel is switched off once out of sight.
	/// </summary>
	public void HidePanel(bool atOnce)
	{
		SetPanel(0f, atOnce);
	}

	public void ShowPanel(bool atOnce)
	{
		SetPanel(1f, atOnce);
	}

	void SetPanel(float shownTo, bool atOnce)
	{
		_shownTo = shownTo;
		if (!atOnce)
		{
			SoundEngine.Sound2D.Play(SoundEngine.Waves2D.PanelMove);
			return;
		}
		_shown = shownTo;
		UpdatePanel();
	}

	void UpdatePanel()
	{
		float step = Time.deltaTime * SLIDE_SPEED;
		_shown = _shown < _shownTo ? Mathf.Min(_shown + step, _shownTo) : Mathf.Max(_shown - step, _shownTo);
		Panel.localPosition = _shownPosition + new Vector3(0f, HIDDEN_SHIFT * (1f - _shown), 0f);
		Panel.gameObject.SetActive(_shown > 0f);
	}

	void Update()
	{
		UpdatePanel();
		bool running = Gameplay.CurrentStatus == Gameplay.PlayStatus.Running;
		Danger.FlashingType flashing = Danger.FlashingType.NoFlashing;
		if (running)
		{
			float left = Gameplay.Instance.GetLeftTime();
			Vector3 scale = TimeBar.localScale;
			scale.x = left;
			TimeBar.localScale = scale;
			ButtonRedCrystal.Caption = Inventory.GetHaveItemCount(Inventory.InventoryItemType.RedCrystal).ToString();
			ButtonYellowCrystal.Caption = Inventory.GetHaveItemCount(Inventory.InventoryItemType.YellowCrystal).ToString();
			ButtonBlueCrystal.Caption = Inventory.GetHaveItemCount(Inventory.InventoryItemType.BlueCrystal).ToString();
			if (Settings.CurrentGameMode != Settings.GameMode.Thoughtful)
			{
				if (left < 0.1f)
					flashing = Danger.FlashingType.DangerHard;
				else if (left < 0.25f)
					flashing = Danger.FlashingType.DangerMedium;
			}
		}
		Danger.SetFlashing(flashing);
	}
}
