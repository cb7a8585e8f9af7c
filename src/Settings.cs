/*
 * Persists game settings as lazily loaded, write-through values on top of StorageHelper. Each
 * SettingsValue reads its key on first access and caches it. Every assignment updates the cache
 * and the stored string at once, while Save writes storage to disk. Settings exposes one static
 * property per value and keeps skin and game mode as int indices into fixed enum arrays.
 */
using UnityEngine;

public class SettingsValue<T>
{
	private string _savefileFieldName;
	private T _defaultValue;

	/// <summary>
	/// False until the first get. Set and Clear leave it unchanged, so a first get after them still
	/// reads from storage, which by then holds the value just written.
	/// </summary>
	private bool _isInited;
	private T _value;

	public SettingsValue(string SaveFileField, T DefaultValue) {
		_savefileFieldName = SaveFileField;
		_defaultValue = DefaultValue;

        _isInited = false;
	}

    public void Clear() {
        Value = _defaultValue;
    }

	public T Value
	{
		get
		{
			if (!_isInited) {
				_value = StorageHelper.Get<T>(_savefileFieldName, _defaultValue);
                _isInited = true; 
            }

            return _value;
		}
		set
		{
			_value = value;
			// Writes to PlayerPrefs in memory only; the value reaches disk when Settings.Save or
			// ResetToDefault runs.
			StorageHelper.Set(_savefileFieldName, _value);
		}
	}
}

public static class Settings
{
    private static SettingsValue<bool> _tutorialPassed      = new SettingsValue<bool>("TutorialPassed", false);
    private static SettingsValue<float> _soundVolume        = new SettingsValue<float>("SoundVolume", 1.0f);
    private static SettingsValue<float> _musicVolume        = new SettingsValue<float>("MusicVolume", 1.0f);
    private static SettingsValue<int> _playerLevel          = new SettingsValue<int>("PlayerLevel", 1);
    private static SettingsValue<int> _boardLevel           = new SettingsValue<int>("BoardLevel", 1);
    public enum SkinType { Halloween, Galaxy }
    public enum GameMode { Normal, Dynamic, Thoughtful }

    private static SkinType[] STArr = {SkinType.Halloween,SkinType.Galaxy};
    private static SettingsValue<int> _currentSkin = new SettingsValue<int>("CurrentSkin", (int)SkinType.Halloween);

    private static GameMode[] GMArr = {GameMode.Normal, GameMode.Dynamic, GameMode.Thoughtful};
    private static SettingsValue<int> _gameMode = new SettingsValue<int>("GameMode", (int)GameMode.Normal);

    public static bool TutorialPassed {
		get {
            return _tutorialPassed.Value;
		}
		set {
			_tutorialPassed.Value = value;
		}
	}
	public static float SoundVolume {
		get {
            return _soundVolume.Value;
		}
		set {
			_soundVolume.Value = value;
		}
	}

	public static float MusicVolume {
		get {
            return _musicVolume.Value;
		}
		set {
			_musicVolume.Value = value;
		}
	}
	
	public static int PlayerLevel {
		get {
            return _playerLevel.Value;
		}
		set {
			_playerLevel.Value = value;
		}
	}

	public static int BoardLevel {
		get {
            return _boardLevel.Value;
		}
		set {
			_boardLevel.Value = value;
		}
	}

	public static SkinType CurrentSkin {
		get {
			// The stored int indexes STArr, so a saved number outside 0..1 makes this lookup
			// throw.
			return STArr[_currentSkin.Value];
		}
		set {
			_currentSkin.Value = (int)value;
		}
	}

	public static GameMode CurrentGameMode {
		get {
			// Valid stored indices here are 0..2, matching the three entries of GMArr.
			return GMArr[_gameMode.Value];
		}
		set {
			_gameMode.Value = (int)value;
		}
	}

	public static void Save() {
		StorageHelper.Save();
	}

	/// <summary>
	/// The wipe happens first. Each Clear then writes its default back, so these keys exist again
	/// before saving.
	/// </summary>
	public static void ResetToDefault() {
		// DeleteAll removes every stored key, including any written outside this class.
		StorageHelper.Clear(false);

        _playerLevel.Clear();
        _soundVolume.Clear();
        _musicVolume.Clear();
        _tutorialPassed.Clear();
        _boardLevel.Clear();
        _currentSkin.Clear();
        _gameMode.Clear();

		StorageHelper.Save();
	}
}
