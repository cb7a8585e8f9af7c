/*
 * Shows the pause window's sound page: a scroll bar sets Settings.SoundVolume in 20 steps, and two
 * objects are shown only when the volume is zero.
 */
using UnityEngine;

public class PMSettingsContent : PMContent
{
	public VolumeBar volumeBar;
	public UIScrollBar scrollBar;
	public Button ButtonBack;
	public GameObject No1, No2;

	private void Start()
	{
		// The stored volume is snapped to the nearest twentieth. For example, 0.37 × 20 = 7.4,
		// which rounds to 7, giving 0.35 for both the bar and the scroll position.
		int volInt = Mathf.RoundToInt(20.0f * Settings.SoundVolume);
		float volFloat = volInt;
		volumeBar.SetVolume(volFloat / 20.0f);
		scrollBar.scrollValue = volFloat / 20.0f;
		scrollBar.onChange = OnScrollbar;
		ButtonBack.SetOnClickDelegate(OnButtonBackClick);

		No1.SetActive(0 == volInt);
		No2.SetActive(0 == volInt);
	}

	private void OnScrollbar(UIScrollBar sb)
	{
		// The scroll value is snapped the same way before it is stored, so SoundVolume is always a
		// multiple of 0.05.
		int volInt = Mathf.RoundToInt(20.0f * scrollBar.scrollValue);
		float volFloat = volInt;
		volFloat /= 20.0f;
		volumeBar.SetVolume(volFloat);
		Settings.SoundVolume = volFloat;

		No1.SetActive(0 == volInt);
		No2.SetActive(0 == volInt);
	}

	private void OnButtonBackClick()
	{
		_parentWnd.PauseContent.gameObject.SetActive(true);
		gameObject.SetActive(false);
	}
}
