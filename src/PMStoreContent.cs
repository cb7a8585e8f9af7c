/*
 * Shows the pause window's store page. Each time it is enabled, it shows a spinner and calls
 * Shop.Init, which then switches the page to the store or to a not-available message. ScrollTo
 * springs the drag panel to the section for a given store page, and SetSpin and SetStore are also
 * called by PMStoreItem around purchases. The window's close button is hidden while spinning and
 * restored to the state it had when the page opened.
 */
using UnityEngine;

public class PMStoreContent : PMContent
{
	public Button ButtonBack;
	public Transform DragPanelTransform;
	public SpringPanel DragPanelSpringPanel;
	public GameObject Spin;
	public GameObject NotAvailableMessage;
	public GameObject StoreContent;

	private bool _buttonCloseWasActive;

	private void Start()
	{
		ButtonBack.SetOnClickDelegate(OnButtonBackClick);
	}

	private void OnButtonBackClick()
	{
		_parentWnd.PauseContent.gameObject.SetActive(true);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Sections lie side by side, 5 × 1120, 5 × 1255 and 5 × 1099 units wide. StoreRed therefore
	/// sits at -5600 - 6275 = -11875, and StoreFullVersion at -11875 - 5495 = -17370. Pages that
	/// are not store pages leave the position at 0.
	/// </summary>
	public void ScrollTo(PauseMessage.PausePage page)
	{
		float pos = 0.0f;

		switch (page)
		{
			case PauseMessage.PausePage.StoreBlue:
				pos = 0.0f;
				break;
			case PauseMessage.PausePage.StoreYellow:
				pos = -5.0f * 1120.0f;
				break;
			case PauseMessage.PausePage.StoreRed:
				pos = -5.0f * 1120.0f - 5.0f * 1255.0f;
				break;
			case PauseMessage.PausePage.StoreFullVersion:
				pos = -5.0f * 1120.0f - 5.0f * 1255.0f - 5.0f * 1099.0f;
				break;
		}

		Vector3 targetPos = DragPanelTransform.localPosition;
		targetPos.x = pos;
		// Only x changes; the SpringPanel is enabled to animate the panel to the target.
		DragPanelSpringPanel.target = targetPos;
		DragPanelSpringPanel.enabled = true;
	}

	public void SetSpin()
	{
		_parentWnd.ButtonClose.gameObject.SetActive(false);
		ButtonBack.gameObject.SetActive(false);
		NotAvailableMessage.SetActive(false);
		StoreContent.SetActive(false);
		Spin.SetActive(true);
	}

	private void SetStoreNotAvailable()
	{
		_parentWnd.ButtonClose.gameObject.SetActive(_buttonCloseWasActive);
		ButtonBack.gameObject.SetActive(true);
		StoreContent.SetActive(false);
		Spin.SetActive(false);
		NotAvailableMessage.SetActive(true);
	}

	public void SetStore()
	{
		_parentWnd.ButtonClose.gameObject.SetActive(_buttonCloseWasActive);
		ButtonBack.gameObject.SetActive(true);
		StoreContent.SetActive(true);
		Spin.SetActive(false);
		NotAvailableMessage.SetActive(false);
	}

	private void OnEnable()
	{
		// Remembers whether the close button was visible when the store opened, so hiding it
		// during a spin can be undone.
		_buttonCloseWasActive = _parentWnd.ButtonClose.gameObject.activeSelf;
		SetSpin();
		// The first callback leads to the store view and the second to the not-available view.
		Shop.Init(() => SetStore(), () => SetStoreNotAvailable());
	}

	private void OnRestoreSuccess()
	{
		UIMessages.CreateSimpleMessage("All your purchases\nare restored", "Ok", ()=>{});
		SetStore();
	}

	private void OnRestoreFailed()
	{
		UIMessages.CreateSimpleMessage("Restoring purchases\nfailed", "Ok", ()=>{});
		SetStore();
	}
}
