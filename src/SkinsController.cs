using UnityEngine;

/// <summary>
/// Loads the skin that Settings.CurrentSkin names and switches to a new one when the setting
/// changes, redrawing the board.
/// </summary>
public class SkinsController : MonoBehaviour
{
	public static Skin CurrentSkin;

	private Settings.SkinType _loadedSkin;

	private void Awake()
	{
		LoadSkin();
	}

	private void Update()
	{
		if (_loadedSkin == Settings.CurrentSkin)
			return;

		LoadSkin();
		if (null != Gameplay.Instance)
			Gameplay.Instance.Visual.ReinitForNewSkin();
	}

	private void LoadSkin()
	{
		_loadedSkin = Settings.CurrentSkin;
		CurrentSkin = (Resources.Load("Skins/" + _loadedSkin) as GameObject).GetComponent<Skin>();
	}
}
