/*
 * Wraps a JSONObject as a key-value writer and reader, and loads such objects from text, from
 * files on disk or from Unity Resources. Writers add a typed node under a key. Readers return a
 * caller default when the key is missing and otherwise cast the node to the requested type. The
 * nested Array class does the same for JSON arrays and hands out a JsonSerializer per object item.
 * Serializers returned by addObject, addArray or Array.addItem share nodes with their parent, so
 * writes through them appear in the parent's output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ni.utils.json;
using ni.utils.str;
using ni.utils.math;
using ni.io.file;
using ni.exceptions;

namespace ni.serialization {
	public class JsonSerializer : ISerializer {
		/// <summary>
		/// Items are treated as JSON objects: getItem and removeItem cast them to JSONObject.
		/// </summary>
		public class Array {
			private JSONArray myArray;
			
			public Array(JSONArray array) {
				myArray = array;
			}

			public JSONArray getJSONArray() {
				return myArray;
			}
			
			/// <summary>
			/// Appends an empty object and returns a serializer that writes into it in place.
			/// </summary>
			public JsonSerializer addItem() {
				JSONObject item = new JSONObject();
				myArray.Add(item);
				return new JsonSerializer(item);
			}
			
			public JsonSerializer getItem(int index) {
				return new JsonSerializer((JSONObject)myArray[index]);
			}
			
			public JsonSerializer removeItem(int index) {
				return new JsonSerializer((JSONObject)myArray.Remove(index));
			}

			public JSONNode getNode(int index) {
				return myArray[index];
			}
			
			public int size() {
				return myArray.Count;
			}
		}
		
		/// <summary>
		/// Every reader and writer goes through this object; unSerialize(string) replaces it
		/// wholesale.
		/// </summary>
		private JSONObject myObject;
		
		public JsonSerializer(JSONObject jsonObject) {
			myObject = jsonObject;
		}
		
		public JsonSerializer() {
			myObject = new JSONObject();
		}

		public bool containsKey(string key) {
			return myObject.containsKey(key);
		}

		/// <summary>
		/// Null values are rejected with IllegalArgumentException naming the key; otherwise the
		/// text is stored as a JSON string node.
		/// </summary>
		public void add(string key, Str value) {
			if(value == null) {
				throw new IllegalArgumentException("Value must be not null, key == " + key);
			}
			
			myObject.Add(key, new JSONString(value.String));
		}

		public void add(string key, string value) {
			if(value == null) {
				throw new IllegalArgumentException("Value must be not null, key == " + key);
			}
			
			myObject.Add(key, new JSONString(value));
		}

		/// <summary>
		/// A non-float value whose text parses as a whole number is stored as a long node; anything
		/// else is converted to a single. For example, int 5 becomes long 5, while 5f stays a
		/// float.
		/// </summary>
		public void add(string key, System.IComparable value) {
			long temp = 0;
			if (value.GetType() != typeof(float) && NIMathUtils.TryParse(value.ToString(), out temp)) {
				add(key, temp);
				return;
			}
			add(key, Convert.ToSingle(value));
		}
		
		public JsonSerializer addObject(string key) {
			JSONObject jsonObject = new JSONObject();
			myObject.Add(key, jsonObject);
			return new JsonSerializer(jsonObject);
		}
		
		/// <summary>
		/// Attaches the given serializer's own object, so later writes through objSerializer appear
		/// under key.
		/// </summary>
		public JsonSerializer addObject(string key, JsonSerializer objSerializer) {
			myObject.Add(key, objSerializer.myObject);
			return objSerializer;
		}

		public void add(string key, float value) {
			myObject.Add(key, new JSONNumber(value));
		}

		public void add(string key, int value) {
			myObject.Add(key, new JSONLong(value));
		}

		public void add(string key, long value) {
			myObject.Add(key, new JSONLong(value));
		}

		public void add(string key, bool value) {
			myObject.Add(key, new JSONBool(value));
		}

		public void remove(string key) {
			myObject.Remove(key);
		}
		
		public string getNodeKey(int index) {
			return myObject.getKey(index);
		}
		
		public string getNode(int index) {
			return myObject[index];
		}

		/// <summary>
		/// Walks indexes from 0 until the indexer returns null, collecting each value in order;
		/// getKeys does the same with keys.
		/// </summary>
		public List<JSONNode> getNodes() {
			List<JSONNode> aList = new List<JSONNode>();
			int index = 0;
			while (true) {
				JSONNode value = myObject[index];
				if (value == null) {
					break;
				}
				aList.Add(value);
				index++;
			}
    
			return aList;
		}
		
		public List<string> getKeys() {
			List<string> aList = new List<string>();
			int index = 0;
			while (true) {
				string value = myObject.getKey(index);
				if (value == null) {
					break;
				}
				aList.Add(value);
				index++;
			}

			return aList;
		}

		/// <summary>
		/// The numeric type is chosen by the text: without '.' it tries a long, with '.' it tries a
		/// float. For example, "12" returns long 12 and "1.5" returns float 1.5; text that parses
		/// as neither throws NotImplementedException.
		/// </summary>
		public object getValue(string key) {
			string temp = myObject[key];
			if (temp.IndexOf(".") == -1) {
				long valInt = 0;
				if (NIMathUtils.TryParse(temp, out valInt)) {
					return valInt;
				}
			}
			else {
				float valFloat = 0;
				if (NIMathUtils.TryParse(temp, out valFloat)) {
					return valFloat;
				}
			}
			throw new NotImplementedException("ask dana how to implement");
		}
		
		/// <summary>
		/// A missing key returns defaultValue; a present node is converted by the JSONNode float
		/// cast. The int, long and bool readers follow the same pattern.
		/// </summary>
		public float getFloat(string key, float defaultValue = 0) {
			JSONNode value = myObject.getValue(key);
			if(value == null) return defaultValue;
			
			return (float)value;
		}
		
		/// <summary>
		/// Returns whether the key was present, and value gets defaultValue when it was not; the
		/// other out-readers work the same way.
		/// </summary>
		public bool _getFloat(string key, out float value, float defaultValue = 0) {
			JSONNode v = myObject.getValue(key);
			if(v == null) {
				value = defaultValue;
				return false;
			}
			
			value = (float)v;
			return true;
		}
		
		//Method getting the float, and will round it to the 2th digit, for optimization process of serialization
		public float getFloatRounded2(string key, float defaultValue = 0) {
			JSONNode value = myObject.getValue(key);
			// The default is rounded too, so callers get a two-digit value in both cases.
			if(value == null) return NIMathUtils.roundXdigits(defaultValue, 2);
			
			return NIMathUtils.roundXdigits((float)value, 2);
		}

		//Method getting the float, and will round it to the 2th digit, for optimization process of serialization
		public bool _getFloatRounded2(string key, out float value, float defaultValue = 0) {
			JSONNode temp = myObject.getValue(key);
			if(temp == null) {
				value = NIMathUtils.roundXdigits(defaultValue, 2);
				return false;
			}
			value = NIMathUtils.roundXdigits((float)temp, 2);
			return true;
		}
		
		public int getInt(string key, int defaultValue = 0) {
			JSONNode value = myObject.getValue(key);
			if(value == null) return defaultValue;
			
			return (int)value;
		}
		
		public bool getInt(string key, out int value, int defaultValue = 0) {
			JSONNode v = myObject.getValue(key);
			if(v == null) {
				value = defaultValue;
				return false;
			}
			value = (int)v;
			return true;
		}
		
		public long getLong(string key, long defaultValue = 0) {
			JSONNode value = myObject.getValue(key);
			if(value == null) return defaultValue;
			
			return (long)value;
		}
		
		public bool getLong(string key, out long value, long defaultValue = 0) {
			JSONNode v = myObject.getValue(key);
			if(v == null) {
				value = defaultValue;
				return false;
			}
			value = (long)v;
			return true;
		}

		public bool getBool(string key, bool defaultValue = false) {
			JSONNode value = myObject.getValue(key);
			if(value == null) return defaultValue;
			
			return (bool)value;
		}

		public bool getBool(string key, out bool value, bool defaultValue = false) {
			JSONNode v = myObject.getValue(key);
			if(v == null) {
				value = defaultValue;
				return false;
			}
			
			value = (bool)v;
			return true;
		}
		
		public JSONNode getJSONNode(string key) {
			return myObject.getValue(key);
		}
		
		/// <summary>
		/// Returns null for a missing key; a present value is cast to JSONObject.
		/// </summary>
		public JsonSerializer getObject(string key) {
			var obj = myObject[key];
			if(obj == null) return null;
			
			return new JsonSerializer((JSONObject)obj);
		}
		
		public bool hasKey(string key) {
			return myObject.getValue(key) != null;
		}

		private static readonly Str str_Common = Str.create("Common");

		/// <summary>
		/// A missing key gives Str.Empty rather than null, so callers can split or compare the
		/// result directly.
		/// </summary>
		public Str getStr(string key) {
			JSONNode value = myObject.getValue(key);
			if(value == null) return Str.Empty;
			
			return Str.create(value);
		}
		
		public Str getStr(string key, Str defaultValue) {
			JSONNode value = myObject.getValue(key);
			if(value == null) return defaultValue;
			
			return Str.create(value);
		}

		public bool getStr(string key, out Str value, Str defaultValue) {
			JSONNode temp = myObject.getValue(key);
			if(temp == null) {
				value = defaultValue;
				return false;
			}
			
			value = Str.create(temp);
			return true;
		}

		public string getString(string key, string defaultValue = "") {
			JSONNode value = myObject.getValue(key);
			if(value == null) return defaultValue;
			
			return value;
		}

		public bool getString(string key, out string value, string defaultValue = "") {
			JSONNode v = myObject.getValue(key);
			if(v == null) {
				value = defaultValue;
				return false;
			}
			
			value = v;
			return true;
		}

		/// <summary>
		/// Adds the given array, or a new empty one when none is passed; writes through the
		/// returned Array change this object.
		/// </summary>
		public Array addArray(string key, JSONArray array = null) {
			if(array == null) {
				array = new JSONArray();
			}
			
			myObject.Add(key, array);
			return new Array(array);
		}
		
		/// <summary>
		/// Returns null when the key is missing or holds a value that is not an array.
		/// </summary>
		public Array getArray(string key) {
			var array = myObject[key] as JSONArray;
			if(array == null) return null;
			
			return new Array(array);
		}

		public string serialize() {
			// Indents with four spaces per level.
			return myObject.ToString("    ");
		}

		public string serializeWithIndent(string indent) {
			return myObject.ToString(indent);
		}

		public string serializeWithoutIndent() {
			return myObject.ToString();
		}

		/// <summary>
		/// The parsed root is cast to JSONObject, so the text must hold a JSON object at the top.
		/// </summary>
		public void unSerialize(string text) {
			myObject = (JSONObject)JSON.Parse(text);
		}

		public bool validate() {
			return myObject != null;
		}
		
		public static TSerializable unSerialize<TSerializable>(string filePath, TSerializable obj) where TSerializable : ISerializable {
			JsonSerializer serializer = create(filePath);
			obj.unSerialize(serializer);
			
			return obj;
		}
		
		/// <summary>
		/// A missing file returns null with a warning when safe is true, and throws
		/// FileNotFoundException otherwise; an existing file is read whole and parsed.
		/// </summary>
		public static JsonSerializer create(string filePath, bool safe = false) {
			TextFile asset = new TextFile(filePath);
			if(!asset.exists()) {
				if(safe) {
					Debug.LogWarning("Cannot find file: " + filePath);
					return null;
				}
				else {
					throw new FileNotFoundException("Cannot find file: " + filePath);
				}
			}
			
			string text = asset.read();
			JsonSerializer serializer = new JsonSerializer();
			serializer.unSerialize(text);
			
			return serializer;
		}
		
		/// <summary>
		/// Resolves filePath under the Common folder through createFromTextFile, whereas
		/// unSerialize&lt;TSerializable&gt; reads the path directly from disk.
		/// </summary>
		public static TSerializable unSerializeAsText<TSerializable>(string filePath, TSerializable obj) where TSerializable : ISerializable {
			JsonSerializer serializer = createFromTextFile(Str.create(filePath));
			obj.unSerialize(serializer);
			return obj;
		}
		
		public static JsonSerializer createFromText(string text) {
			JsonSerializer serializer = new JsonSerializer();
			serializer.unSerialize(text);
			
			return serializer;
		}
		
		public static JsonSerializer createFromTextFile(Str resPath, bool mustExist = true) {
			return createFromTextFile(str_Common, resPath, mustExist);
		}
		
		public static JsonSerializer createFromTextFile(Str parentPath, Str resPath, bool mustExist = true) {
			return createFromTextFile(parentPath.String, resPath.String, mustExist);
		}
		
		/// <summary>
		/// A null parentPath uses resPath alone. The .txt file under Assets/Resources is tried
		/// first in safe mode, then Resources.Load without an extension. For example, parent Common
		/// and resPath levels/a try Assets/Resources/Common/levels/a.txt, then the resource
		/// Common/levels/a.
		/// </summary>
		public static JsonSerializer createFromTextFile(string parentPath, string resPath, bool mustExist = true) {
			string fileName;
			
			if (parentPath == null) {
				fileName = resPath;
			}
			else {
				fileName = parentPath + "/" + resPath;
			}

			JsonSerializer js = null;
			
			js = create("Assets/Resources/" + fileName + ".txt", true);
			if (js != null) {
				return js;
			}
				
			TextAsset asset = Resources.Load<TextAsset>(fileName);
			// A missing resource throws when mustExist is true; otherwise it is logged and null is
			// returned.
			if(asset == null) {
				if (mustExist) {
					throw new FileNotFoundException("Cannot find file: " + fileName);
				}
				else {
					Debug.Log("Cannot find file: " + fileName);
					return null;
				}
			}
			return createFromText(asset.text);
		}
	}
}
