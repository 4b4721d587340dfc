/*
 * Loads a tab-separated localization table and serves translated strings for a selected locale.
 * LocaleTSV parses every locale column on its first initialize call, then makes one locale's
 * key-to-text map current. get looks keys up in lowercase in that map and returns the key itself
 * when no text is found. Switching locale fires LocaleChangedEvent, which carries
 * Core.locale.getLocale().
 */
namespace ni.locale
{
	using System.Collections.Generic;
	using ni.events;
	using ni.io.file;
	using ni.resources;
	using ni.utils.str;
	using UnityEngine;
	using System.Text;

	public static class Locale
	{
		public static Str ru = Str.create("ru");
		public static Str en = Str.create("en");
	}

	public class LocaleChangedEvent : AbstractEvent
	{
		public readonly LocaleRes locale;

		public LocaleChangedEvent(LocaleRes value)
		{
			locale = value;
		}

		public static void listen(EventCallback<LocaleChangedEvent> callback)
		{
			Core.eventRouter.registerListener(callback, listenExistingEvents: false);
		}

		public static void fire()
		{
			Core.eventRouter.fireEvent<LocaleChangedEvent>(new LocaleChangedEvent(Core.locale.getLocale()));
		}
	}

	public class LocaleTSV : ILocale
	{
		private Dictionary<Str, LocaleRes> myLocalesMap = new Dictionary<Str, LocaleRes>();
		private Dictionary<LocaleRes, Dictionary<Str, string>> myLocales = new Dictionary<LocaleRes, Dictionary<Str, string>>();

		private LocaleRes myLocaleId;
		private bool myInitialized = false;
		private Dictionary<Str, string> myCurrentLoc;

		public LocaleTSV()
		{
			log.i("blue","core", "LocaleTSV is up");
		}

		public void initialize(Str localeId)
		{
			if (!myInitialized)
			{
				readData();
				myInitialized = true;
			}
			// A locale id absent from the table header makes this indexer throw
			// KeyNotFoundException; since readData runs only once, later calls just switch locale.
			setLocale(myLocalesMap[localeId]);
		}

		public LocaleRes getLocale()
		{
			return myLocaleId;
		}

		public string get(string key)
		{
			// When Str.get yields null for the lowercased text, the original key is returned
			// untranslated, with its case kept.
			var localeKey = key.ToLower();
			Str str = Str.get(localeKey);
			if (str != null)
			{
				return get(str);
			}
			else
			{
				return key;
			}
		}

		public string get(Str key)
		{
			if (!key.isValidLocalizationKey())
			{
				return key.String;
			}
			else
			{
				string result;
				// myCurrentLoc is set only by setLocale, so this needs a successful initialize
				// first; a missing key leaves result null and the key text is returned.
				myCurrentLoc.TryGetValue(key.toLower(), out result);
				if (result == null)
				{
					return key.String;
				}
				else
				{
					return result;
				}
			}
		}

		protected void readData()
		{
			string text = null;
			TextFile file = new TextFile("Assets/Resources/Common/Config/Localization.txt");
			if (file.exists())
			{
				// The project file wins when present. Carriage returns are removed so that CRLF
				// files split into clean lines and cells.
				text = file.read(Encoding.UTF8).Replace("\r", string.Empty);
			}
			else
			{
				TextAsset localizationAsset = Resources.Load("Common/Config/Localization") as TextAsset;
				text = localizationAsset.text.Replace("\r", string.Empty);
			}

			string[] dataItems = text.Split('\n');
			string[] localesAsStr = dataItems[0].Split('\t');
			List<Dictionary<Str, string>> currentLocalesDatas = new List<Dictionary<Str, string>>();

			// Header column 0 is the key column; each later locale name that is non-empty and not
			// yet seen gets its own map, added in column order.
			for (int i = 1; i < localesAsStr.Length; i++)
			{
				Str localeId = Str.create(localesAsStr[i]);
				var locale = new LocaleRes(localeId);
				if (StringUtils.isValidString(localeId.String) && !myLocales.ContainsKey(locale))
				{
					Dictionary<Str, string> localeData = new Dictionary<Str, string>();
					myLocales.Add(locale, localeData);
					currentLocalesDatas.Add(localeData);
					myLocalesMap.Add(localeId, locale);
				}
			}

			for (int i = 1; i < dataItems.Length; i++)
			{
				string[] items = dataItems[i].Split('\t');
				for (int j = 0; j < currentLocalesDatas.Count; j++)
				{
					Dictionary<Str, string> currentLocaleData = currentLocalesDatas[j];
					// Column j+1 feeds map j: with header "id\tru\ten" and row "hello\tA\tB", ru
					// maps hello to A and en maps hello to B. A row with fewer cells stops early,
					// so an empty trailing line adds nothing.
					if (j + 1 >= items.Length)
						break;
					Str objectId = Str.create(items[0]);
					// Keys are stored lowercased to match get, and a repeated key keeps its first
					// value.
					if (!currentLocaleData.ContainsKey(objectId.toLower()))
						currentLocaleData.Add(objectId.toLower(), items[j + 1]);
				}
			}
		}

		protected void setLocale(LocaleRes localeId)
		{
			if (myLocales.ContainsKey(localeId))
			{
				myLocaleId = localeId;
				myCurrentLoc = myLocales[localeId];
				log.i("blue", "core", "LocaleChangedEvent (" + localeId + ") fire");
				LocaleChangedEvent.fire();
			}
			else
			{
				// An unknown locale keeps the previous locale and map and fires no event.
				Debug.LogError("LocaleId \"" + localeId + "\" not found.");
            }
		}

        public void exportToTSV()
        {
            var data = myLocales[myLocaleId];
            var path = "Assets/exportLocale.txt";
            var exportFile = new TextFile(path);
            var sb = new StringBuilder();
            // The header always names the value column "ru", whatever the current locale. The rows
            // are that locale's lowercased keys in dictionary enumeration order.
            sb.Append("LocalizationId" + "\t" + "ru");
            sb.Append("\n");
            foreach(KeyValuePair<Str, string> r in data)
            {
                sb.Append(r.Key);
                sb.Append("\t");
                sb.Append(r.Value);
                sb.Append("\n");
            }
            exportFile.write(sb.ToString());
        }

    }
}
