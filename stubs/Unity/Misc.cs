// Stands in for Unity's Time, Screen, Application, PlayerPrefs, Resources (with the prefab file loader),
// Debug, SystemInfo, Gizmos, RenderSettings and Social (Game Center, which always refuses sign-in).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine.SocialPlatforms;
using Stubs;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup => Engine.Now;
	}

	public static class Screen
	{
		/// <summary>
		/// Screen size and dpi are fixed at a portrait 1080 by 1920 and 440 dpi unless the host
		/// changes them, while in Unity they report the real display.
		/// </summary>
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 1920;
		public static float dpi { get; internal set; } = 440;
	}

	public static class Application
	{
		/// <summary>
		/// Always true here; in Unity it is false while the editor is not in play mode.
		/// </summary>
		public static bool isPlaying => true;

		// Writes a blank PNG of the screen's size times superSize.
		public static void CaptureScreenshot(string filename, int superSize = 0)
		{
			// The file is written at once, during the call, while Unity writes its capture later,
			// at the end of the frame.
			int k = Math.Max(1, superSize), w = Screen.width * k, h = Screen.height * k;
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true))
			{
				var row = new byte[1 + w * 3];
				for (int y = 0; y < h; y++) zs.Write(row, 0, row.Length);
			}
			using (FileStream f = File.Create(filename))
			{
				f.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
				Chunk(f, "IHDR", BigEndian(w).Concat(BigEndian(h)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
				Chunk(f, "IDAT", z.ToArray());
				Chunk(f, "IEND", new byte[0]);
			}
		}
		static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in td)
			{
				crc ^= b;
				for (int i = 0; i < 8; i++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			s.Write(BigEndian(data.Length));
			s.Write(td);
			s.Write(BigEndian((int)~crc));
		}
	}

	// Kept in memory; Save writes the file the host named, one "type<TAB>key<TAB>value" line a key
	// (type i for int, s for string; backslash, tab, CR and LF escaped as \\ \t \r \n).
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> _values = new Dictionary<string, object>();
		static string _file;

		internal static void Open(string path)
		{
			_file = path;
			_values.Clear();
			if (!File.Exists(path)) return;
			foreach (string[] p in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 3))
			{
				string v = Unescape(p[2]);
				_values[Unescape(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : (object)v;
			}
		}

		/// <summary>
		/// Nothing reaches the file unless Save is called, whereas Unity also writes preferences to
		/// disk when the application quits. Float values are not supported here.
		/// </summary>
		public static void Save()
		{
			if (_file == null) return;
			File.WriteAllLines(_file, _values.Select(kv => (kv.Value is int ? "i" : "s") + "\t"
				+ Escape(kv.Key) + "\t" + Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
		static string Unescape(string s) => Regex.Replace(s, @"\\(.)", m => m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value == "r" ? "\r" : m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value);

		public static void SetString(string key, string value) => _values[key] = value;
		public static void SetInt(string key, int value) => _values[key] = value;
		public static string GetString(string key, string defaultValue = "") => _values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static int GetInt(string key, int defaultValue = 0) => _values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static bool HasKey(string key) => _values.ContainsKey(key);
		public static void DeleteAll() => _values.Clear();
	}

	// Loads from the host's resources folder: .json prefab, .wav clip, .png texture, .txt text.
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			if (Cache.TryGetValue(path, out Object o)) return o;
			string b = Path.Combine(Engine.ResourcesFolder, path), name = Path.GetFileName(path);
			if (File.Exists(b + ".json")) o = Prefab.Load(b + ".json");
			else if (File.Exists(b + ".wav")) o = new AudioClip { _name = name, length = WavLength(File.ReadAllBytes(b + ".wav")) };
			else if (File.Exists(b + ".png"))
			{
				byte[] d = File.ReadAllBytes(b + ".png");
				o = new Texture2D { _name = name, width = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19], height = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23] };
			}
			else if (File.Exists(b + ".txt")) o = new TextAsset { _name = name, text = File.ReadAllText(b + ".txt") };
			if ((object)o != null) Cache[path] = o;
			return o;
		}

		// Every asset of that type directly in the folder, by file name.
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(Engine.ResourcesFolder, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Load(path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(f)))
				.Where(systemTypeInstance.IsInstanceOfType).Distinct().ToArray();
		}

		/// <summary>
		/// Does nothing and returns nothing, unlike Unity's, which returns an AsyncOperation and
		/// frees unreferenced assets. Everything already loaded stays in Cache.
		/// </summary>
		public static void UnloadUnusedAssets() { }

		static float WavLength(byte[] d)
		{
			int byteRate = 0, size = 0;
			for (int i = 12; i + 8 <= d.Length;)
			{
				string id = Encoding.ASCII.GetString(d, i, 4);
				int n = BitConverter.ToInt32(d, i + 4);
				if (id == "fmt ") byteRate = BitConverter.ToInt32(d, i + 16);
				if (id == "data") size = n;
				i += 8 + n + (n & 1);
			}
			return byteRate > 0 ? (float)size / byteRate : 0;
		}
	}

	// Reads a prefab file into a GameObject tree outside the scene.
	internal static class Prefab
	{
		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

		internal static GameObject Load(string file)
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { AllowTrailingCommas = true }))
			{
				var comps = new List<(Component, JsonElement)>();
				GameObject root = Build(doc.RootElement, null, comps);
				foreach ((Component c, JsonElement e) in comps)
					foreach (JsonProperty p in e.EnumerateObject().Where(p => p.Name != "type")) Set(c, p.Name, p.Value, root);
				return root;
			}
		}

		static GameObject Build(JsonElement e, Transform parent, List<(Component, JsonElement)> comps)
		{
			var g = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject", false);
			Transform t = g.transform;
			if (e.TryGetProperty("active", out JsonElement a)) g._active = a.GetBoolean();
			if (e.TryGetProperty("position", out JsonElement p)) t._pos = (Vector3)Value(typeof(Vector3), p, null);
			if (e.TryGetProperty("rotation", out JsonElement r)) t._rot = Quaternion.Euler((Vector3)Value(typeof(Vector3), r, null));
			if (e.TryGetProperty("scale", out JsonElement s)) t._scale = (Vector3)Value(typeof(Vector3), s, null);
			if ((object)parent != null)
			{
				t._parent = parent;
				parent._children.Add(t);
			}
			if (e.TryGetProperty("components", out JsonElement cs))
				foreach (JsonElement c in cs.EnumerateArray()) comps.Add((Scene.Attach(g, FindType(c.GetProperty("type").GetString())), c));
			if (e.TryGetProperty("children", out JsonElement ch))
				foreach (JsonElement c in ch.EnumerateArray()) Build(c, t, comps);
			return g;
		}

		static Type FindType(string name)
		{
			if (!_types.TryGetValue(name, out Type type))
			{
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					try { type = a.GetTypes().FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)); }
					catch (ReflectionTypeLoadException) { }
					if (type != null) break;
				}
				_types[name] = type ?? throw new Exception("Prefab: no component type " + name);
			}
			return type;
		}

		// Sets a field, or else a settable property, by name.
		static void Set(object o, string name, JsonElement v, GameObject root)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, all);
				if (f != null) { f.SetValue(o, Value(f.FieldType, v, root)); return; }
				PropertyInfo p = t.GetProperty(name, all);
				if (p != null && p.CanWrite) { p.SetValue(o, Value(p.PropertyType, v, root)); return; }
			}
			throw new Exception("Prefab: no field " + name + " on " + o.GetType().Name);
		}

		static object Value(Type t, JsonElement v, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (v.ValueKind == JsonValueKind.String && typeof(Object).IsAssignableFrom(t))
			{
				string s = v.GetString();
				if (s.StartsWith("@"))
				{
					Object asset = Resources.Load(s.Substring(1));
					return asset is GameObject ag && typeof(Component).IsAssignableFrom(t) ? ag.GetComponent(t) : asset;
				}
				if (t == typeof(Shader)) return Shader.Find(s);
				GameObject g = s == "." ? root : root.transform.FindChild(s)?.gameObject ?? throw new Exception("Prefab: no object " + s);
				return t == typeof(GameObject) ? g : (object)g.GetComponent(t);
			}
			if (t == typeof(Material))
			{
				var m = new Material(Shader.Find(v.GetProperty("shader").GetString()));
				if (v.TryGetProperty("mainTexture", out JsonElement tex)) m.mainTexture = (Texture)Value(typeof(Texture), tex, root);
				return m;
			}
			if (t.IsEnum) return Enum.Parse(t, v.GetString());
			if (t == typeof(string)) return v.GetString();
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
			if (v.ValueKind == JsonValueKind.Array)
			{
				float[] n = v.EnumerateArray().Select(x => x.ValueKind == JsonValueKind.Number ? x.GetSingle() : 0).Concat(new float[] { 0, 0, 0, 1 }).ToArray();
				if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
				if (t == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
				if (t == typeof(Vector4)) return new Vector4(n[0], n[1], n[2], n[3]);
				if (t == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
				if (t == typeof(Color)) return new Color(n[0], n[1], n[2], v.GetArrayLength() > 3 ? n[3] : 1);
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				var items = v.EnumerateArray().Select(x => Value(et, x, root)).ToList();
				if (t.IsArray)
				{
					Array arr = Array.CreateInstance(et, items.Count);
					for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
					return arr;
				}
				var list = (IList)Activator.CreateInstance(t);
				foreach (object x in items) list.Add(x);
				return list;
			}
			// A [Serializable] class as an object.
			object o = Activator.CreateInstance(t, true);
			foreach (JsonProperty p in v.EnumerateObject()) Set(o, p.Name, p.Value, root);
			return o;
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Messages go to standard error with a text prefix, while Unity sends them to its console
		/// and log file.
		/// </summary>
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Every value here is fixed or taken from the host process, while Unity reports the real
		/// device and graphics hardware.
		/// </summary>
		public static string deviceModel => "Stand-in";
		public static string deviceName => "Stand-in";
		public static string deviceType => "Handheld";
		public static string deviceUniqueIdentifier => "0";
		public static int graphicsDeviceID => 0;
		public static string graphicsDeviceName => "None";
		public static string graphicsDeviceVendor => "None";
		public static int graphicsDeviceVendorID => 0;
		public static string graphicsDeviceVersion => "None";
		public static int graphicsMemorySize => 0;
		public static int graphicsPixelFillrate => 0;
		public static int graphicsShaderLevel => 0;
		public static string npotSupport => "None";
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static int processorCount => Environment.ProcessorCount;
		public static string processorType => "Unknown";
		public static int supportedRenderTargetCount => 0;
		public static bool supports3DTextures => false;
		public static bool supportsAccelerometer => false;
		public static bool supportsComputeShaders => false;
		public static bool supportsGyroscope => false;
		public static bool supportsImageEffects => false;
		public static bool supportsInstancing => false;
		public static bool supportsLocationService => false;
		public static bool supportsRenderTextures => false;
		public static bool supportsRenderToCubemap => false;
		public static bool supportsShadows => false;
		public static int supportsStencil => 0;
		public static bool supportsVibration => false;
		public static int systemMemorySize => 0;
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		/// <summary>
		/// Draws nothing, while Unity draws the sphere in the scene view.
		/// </summary>
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }
	}

	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated => false;
			public string userName => "";
			/// <summary>
			/// The callback runs at once with false, while the platform's own sign-in reports its
			/// result later.
			/// </summary>
			public void Authenticate(Action<bool> callback) => callback(false);
		}

		public static ILocalUser localUser { get; } = new LocalUser();
		public static void ReportScore(long score, string board, Action<bool> callback) => callback(false);
		public static void ShowLeaderboardUI() { }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string userName { get; }
		void Authenticate(Action<bool> callback);
	}
}
