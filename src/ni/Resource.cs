/*
 * Holds a Unity object together with a Str path; here the path is used only by ToString, which
 * gives text like Resource<Texture2D>(path).
 */
namespace ni
{
	using ni.utils.str;

	public class Resource<T> where T : UnityEngine.Object
	{
		private readonly Str myPath;
		private T myResObject;

		public Resource(Str path, T resObject)
		{
			myPath = path;
			myResObject = resObject;
		}

		public T resObject
		{
			get
			{
				return myResObject;
			}
		}

		public override string ToString()
		{
			return "Resource<" + typeof(T).Name + ">(" + myPath + ")";
		}
	}
}
