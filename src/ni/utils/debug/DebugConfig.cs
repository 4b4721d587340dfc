/*
 * Keeps debug flags in PlayerPrefs as ints 1 or 0, under "DebugConfig." followed by the key; an
 * absent key reads as the default and any non-zero int as true.
 */
using UnityEngine;

namespace ni.utils.debug
{
	public static class DebugConfig
	{
		private const string KEY_PREFIX = "DebugConfig.";

		public static bool getBool(string key, bool defaultVal = false)
		{
			string prefKey = KEY_PREFIX + key;
			if (!PlayerPrefs.HasKey(prefKey))
			{
				return defaultVal;
			}
			return PlayerPrefs.GetInt(prefKey, defaultVal ? 1 : 0) != 0;
		}

		public static void setBool(string key, bool value, bool autosave = true)
		{
			PlayerPrefs.SetInt(KEY_PREFIX + key, value ? 1 : 0);
			if (autosave)
			{
				PlayerPrefs.Save();
			}
		}
	}
}
