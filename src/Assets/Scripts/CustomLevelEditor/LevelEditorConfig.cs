/*
 * Keeps level editor settings as a static key-value store, saved as JSON in a text file. load
 * reads the file, or an empty object if the file is missing, into one shared serializer and
 * validates it. On any failure it reports to the error manager and throws an
 * IllegalStateException. Getters load lazily on first use, parse the stored node value and fall
 * back to the given default when the key is absent. Setters add the value and, unless autosave is
 * false, write the whole serializer back. save reads the serializer field directly, so a load or a
 * get/set call must come first.
 */
using System;
using System.IO;
using UnityEngine;
using ni.exceptions;
using ni.utils.json;
using ni.serialization;
using ni.utils.str;
using ni.utils.math;
using ni.io.file;


namespace ni.leveleditor
{
	public class LevelEditorConfig
	{
		private static readonly Str filePath = Str.create("Assets/Resources/Common/Config/levelEditorConfig.txt");
		private static JsonSerializer mySerializer;
		public LevelEditorConfig()
		{
		}

		public static void load()
		{
			log.i("blue", "core", "Load level editor config: " + filePath);
			TextFile configFile = new TextFile(filePath.String);
			string json;
			// A missing file is not an error: parsing "{}" gives an empty config in which every
			// getter returns its default.
			if(!configFile.exists()){
				Debug.Log("File " + filePath + " is not exists");
				json = "{}";
			} else {
				json = configFile.read().Trim();
			}
			// The serializer is created once and reused, so a later load parses into the same
			// instance.
			if(mySerializer == null) mySerializer = new JsonSerializer();
			try
			{
				mySerializer.unSerialize(json);
				if(!mySerializer.validate()) throw new IllegalStateException("Error while unserializing level editor config");
			}
			catch (System.Exception exc)
			{
				Core.errorManager.registerException(exc, string.Empty);
				// This also catches the validation failure thrown just above. The original
				// exception is reported first, then replaced by a new IllegalStateException that
				// does not carry it.
				throw new IllegalStateException("Error while unserializing level editor config");
			}
		}

		public static void save()
		{
			TextFile configFile = new TextFile(filePath.String);
			configFile.write(mySerializer.serialize());
		}

		private static JsonSerializer getSerializer()
		{
			// Lazy load: the first getter or setter triggers reading the file.
			if(mySerializer == null) load();
			return mySerializer;
		}

		public static bool getBool(string key, bool defaultValue = false)
		{
			JSONNode param = getSerializer().getJSONNode(key);
			// The value is lowercased before bool.Parse, so "True" and "TRUE" both work. A value
			// that is not a boolean throws FormatException instead of returning the default.
			if(param != null) return bool.Parse(param.Value.ToLower());
			return defaultValue;
		}
		public static void setBool(string key, bool value, bool autosave = true)
		{
			 getSerializer().add(key, value);
			 if(autosave) save();
		}

		public static string getString(string key, string defaultValue = "")
		{
			JSONNode param = getSerializer().getJSONNode(key);
			if(param != null) return param.Value;
			return defaultValue;
		}
		public static void setString(string key, string value, bool autosave = true)
		{
			 getSerializer().add(key, value);
			 if(autosave) save();
		}

		public static int getInt(string key, int defaultValue = 0)
		{
			JSONNode param = getSerializer().getJSONNode(key);
			long result;
			// The value is parsed as long and then cast. In an unchecked context values outside
			// int range keep only their low 32 bits, e.g. 4294967297 becomes 1.
			if(param == null || !NIMathUtils.TryParse(param.Value, out result)) return defaultValue;
			return (int)result;
		}
		public static void setInt(string key, int value, bool autosave = true)
		{
			 getSerializer().add(key, value);
			 if(autosave) save();
		}

		public static long getLong(string key, int defaultValue = 0)
		{
			JSONNode param = getSerializer().getJSONNode(key);
			long result;
			if(param == null || !NIMathUtils.TryParse(param.Value, out result)) return defaultValue;
			return result;
		}
		public static void setLong(string key, long value, bool autosave = true)
		{
			 getSerializer().add(key, value);
			 if(autosave) save();
		}

		public static float getFloat(string key, float defaultValue = 0)
		{
			JSONNode param = getSerializer().getJSONNode(key);
			float result;
			// A value that is present but does not parse falls back to the default, just like a
			// missing key.
			if(param == null || !NIMathUtils.TryParse(param.Value, out result)) return defaultValue;
			return result;
		}
		public static void setFloat(string key, float value, bool autosave = true)
		{
			 getSerializer().add(key, value);
			 if(autosave) save();
		}
	}
}
