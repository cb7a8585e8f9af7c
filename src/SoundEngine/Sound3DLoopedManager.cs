/*
 * Caches looped AudioClips by Resources path, so each path is loaded at most once until ClearList
 * drops the references.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SoundEngine {
	public static class Sound3DLoopedManager {
		public static Dictionary<string, AudioClip> allClips = new Dictionary<string, AudioClip>();
		
		public static void ClearList() {
			allClips.Clear();
		}

		public static AudioClip LoadClip(string filePath) {
			AudioClip _clip = null;
			if (allClips.TryGetValue(filePath, out _clip)) {
				return _clip;
			}
			_clip = Resources.Load(filePath) as AudioClip;
			// A failed load is logged and not cached, so every later request for that path tries
			// again and logs again.
			if (null == _clip) {
				Debug.LogError("Sound3DLoopedManager can't find audio file: " + filePath);
				return null;
			}
			allClips.Add(filePath, _clip);
			return _clip;
		}
	}
}
