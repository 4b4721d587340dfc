/*
 * Loads Unity assets from Resources, trying the current locale's folder before the common one.
 * Each loaded asset is cached in a dictionary keyed by its type and path, and freeResources
 * empties that cache and asks Unity to drop unused assets.
 */
namespace ni.resources
{
	using System;
	using System.Collections.Generic;
	using ni.utils.str;
	using UnityEngine;

	public class ResManager
	{
		public const string COMMON_PATH = "Common";

		private readonly Dictionary<string, object> myResources = new Dictionary<string, object>();

		public ResManager()
		{
		}

		//! Ресурс текущей локали (Resources/<locale>/path), а если его нет - общий (Resources/Common/path)
		public Resource<T> getResource<T>(Str path) where T : UnityEngine.Object
		{
			if (Str.isNullOrEmpty(path))
			{
				return null;
			}

			// With no current locale, only the common folder is tried.
			LocaleRes locale = Core.locale.getLocale();
			if (locale != null)
			{
				Resource<T> res = load<T>(locale.Locale.String + "/" + path.String);
				if (res != null)
				{
					return res;
				}
			}
			return getCommonResource<T>(path);
		}

		//! Общий ресурс (Resources/Common/path)
		public Resource<T> getCommonResource<T>(Str path) where T : UnityEngine.Object
		{
			if (Str.isNullOrEmpty(path))
			{
				return null;
			}
			return load<T>(COMMON_PATH + "/" + path.String);
		}

		//! Забыть загруженные ресурсы (при выгрузке сцен)
		public void freeResources()
		{
			myResources.Clear();
			Resources.UnloadUnusedAssets();
		}

		private Resource<T> load<T>(string fullPath) where T : UnityEngine.Object
		{
			fullPath = fullPath.Replace('\\', '/');
			// The type's full name is part of the key, so one path loaded as two asset types gets
			// two entries, e.g. "UnityEngine.Texture2D|Common/x".
			string key = typeof(T).FullName + "|" + fullPath;

			object cached;
			if (myResources.TryGetValue(key, out cached))
			{
				Resource<T> res = (Resource<T>)cached;
				// A cached entry whose asset now reads as null is dropped and loaded again.
				if (res.resObject != null)
				{
					return res;
				}
				myResources.Remove(key);
			}

			T resObject = Resources.Load<T>(fullPath);
			// Missing assets are not cached, so every later request for them calls Resources.Load
			// again.
			if (resObject == null)
			{
				return null;
			}

			Resource<T> resource = new Resource<T>(Str.create(fullPath), resObject);
			myResources.Add(key, resource);
			return resource;
		}
	}
}
