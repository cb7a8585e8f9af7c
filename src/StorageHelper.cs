/*
 * Stores every value in PlayerPrefs as the string its ToString produces and converts it back to
 * the requested type on read. Get returns the default only when the key is absent. Clear wipes all
 * keys, optionally saving, and Save writes to disk.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class StorageHelper {
	private static T ConvertValue<T>(string value) {
		// Vectors are stored in their text form, e.g. "(1.5, -2.0, 3.0)".
		if (typeof(T) == typeof(Vector3) || typeof(T) == typeof(Vector4)) {
			// For the example this gives 1.5, -2 and 3; float.Parse accepts the space left after
			// each comma.
			float[] c = Array.ConvertAll(value.Trim('(', ')').Split(','), s => float.Parse(s, CultureInfo.InvariantCulture));
			return (T)(typeof(T) == typeof(Vector3) ? (object)new Vector3(c[0], c[1], c[2]) : new Vector4(c[0], c[1], c[2], c[3]));
		}
		// Handles the other types, such as bool, int, float and string.
		return (T)Convert.ChangeType(value, typeof(T));
	}

	public static void Set(string key, object Value) {
		// Value must not be null, because ToString is called on it.
		PlayerPrefs.SetString(key, Value.ToString());
	}

	public static T Get<T>(string key, T defValue) {
		if (PlayerPrefs.HasKey(key)) {
			return ConvertValue<T>(PlayerPrefs.GetString(key));
		}
		return defValue;
	}

	public static bool GetBool(string key, bool defValue) {
		return Get<bool>(key, defValue);
	}

	public static int GetInt(string key, int defValue) {
		return Get<int>(key, defValue);
	}

	public static float GetFloat(string key, float defValue) {
		return Get<float>(key, defValue);
	}

	public static string GetString(string key, string defValue) {
		return Get<string>(key, defValue);
	}

	public static Vector3 GetVector3(string key, Vector3 defValue) {
		return Get<Vector3>(key, defValue);
	}

	public static Vector4 GetVector4(string key, Vector4 defValue) {
		return Get<Vector4>(key, defValue);
	}

	public static void Save() {
		PlayerPrefs.Save();
	}

	public static void Clear(bool andSave) {
		PlayerPrefs.DeleteAll();
		if (andSave) {
			Save();
		}
	}
}
