/*
 * Shows one skin choice: its button makes its skin the current one and saves, and a selection
 * marker shows whether it is current.
 */
using UnityEngine;

public class PMSettingsSkinItem : MonoBehaviour
{
	public Settings.SkinType OwnSkinType;
	public GameObject Selection;
	public ButtonHelper OwnButton;
	
	private void Start()
	{
		Update();
		OwnButton.SetOnClickDelegate(OnOwnButtonClick);
	}

	/// <summary>
	/// Update checks every frame, so the marker turns off as soon as another item changes the
	/// current skin.
	/// </summary>
	private void Update()
	{
		bool sel = OwnSkinType == Settings.CurrentSkin;
		Selection.SetActive(sel);
	}

	private void OnOwnButtonClick()
	{
		if (OwnSkinType == Settings.CurrentSkin)
			return;

		Settings.CurrentSkin = OwnSkinType;
		Settings.Save();
	}
}
