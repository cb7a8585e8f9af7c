// Stands in for the player that hosts the game: the frame loop, the screen, the resources folder, the
// prefs file, and the touches and pause messages the phone sends. For example/ and tests/ only.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Stubs
{
	public static class Engine
	{
		internal static float Now;

		public static string ResourcesFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		// Destroys the whole scene at once; the clock, the resources cache, the listener volume, the
		// random sequence and the billing approval start over.
		public static void Reset()
		{
			// Repeated in case an OnDestroy made new objects.
			while (Scene.Objects.Count > 0)
				foreach (GameObject g in Scene.Objects.Where(g => (object)g.transform.parent == null || !g.transform.parent.gameObject._inScene).ToArray()) Scene.DestroyNow(g);
			Scene.StartQueue.Clear();
			Scene.DestroyQueue.Clear();
			Now = 0;
			Time.deltaTime = 0;
			Resources.Cache.Clear();
			AudioListener.volume = 1;
			UnityEngine.Random.Rnd = new System.Random(0);
			Billing.Approved = false;
		}

		public static void SetScreen(int width, int height, float dpi)
		{
			Screen.width = width;
			Screen.height = height;
			Screen.dpi = dpi;
		}

		public static void SetPrefsFile(string path) => PlayerPrefs.Open(path);

		// One frame: the clock, pending Starts, every Update, then the end-of-frame Destroys.
		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Now += deltaTime;
			while (Scene.StartQueue.Count > 0)
			{
				Component[] starting = Scene.StartQueue.ToArray();
				Scene.StartQueue.Clear();
				foreach (Component c in starting)
				{
					c._queued = false;
					if (c._destroyed || !c._signaled || c._started) continue;
					c._started = true;
					Scene.Call(c, "Start");
				}
			}
			Component[] updating = Scene.Objects.SelectMany(g => g._components)
				.Where(c => c._started && c._signaled && Scene.Method(c.GetType(), "Update") != null).ToArray();
			foreach (Component c in updating)
				if (!c._destroyed && c._signaled) Scene.Call(c, "Update");
			Scene.Flush();
		}

		public static void SendApplicationPause(bool paused)
		{
			foreach (Component c in Scene.Objects.SelectMany(g => g._components).Where(c => c._signaled).ToArray())
				Scene.Call(c, "OnApplicationPause", paused);
			Scene.Flush();
		}

		// As NGUI's camera sends a tap: OnPress(true), OnPress(false), OnClick; its Destroys end the frame.
		public static void Touch(GameObject go)
		{
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
			Scene.Flush();
		}
	}
}
