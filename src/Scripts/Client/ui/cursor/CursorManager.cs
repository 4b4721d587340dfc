/*
 * Loads named cursor textures through the resource manager and switches the hardware cursor by
 * name or by load-order index, remembering the active index. Both lookups share one texture set,
 * so an index is a name's position in the list given to readCursorTextures.
 */
using System.Collections.Generic;
using UnityEngine;
using ni.utils.str;


namespace ni.ui.cursor
{
	public class CursorManager
	{
		public Vector2 cursorHotspot = Vector2.zero;

		private Dictionary<string, Texture2D> myCursorTextures = new Dictionary<string, Texture2D>();
		private List<Texture2D> myTextures = new List<Texture2D>();

		/// <summary>
		/// -1 means the default system cursor is showing, as set by resetCursor.
		/// </summary>
		private int myCurrentCursorIndex = -1;


		public CursorManager()
		{
		}

		public void resetCursor()
		{
			Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
			myCurrentCursorIndex = -1;
		}

		public void setCursor(int index)
		{
			Cursor.SetCursor(myTextures[index], cursorHotspot, CursorMode.Auto);
			myCurrentCursorIndex = index;
		}

		public void setCursor(string name)
		{
			if(myCursorTextures.ContainsKey(name))
			{
				Texture2D texture = myCursorTextures[name];
				Cursor.SetCursor(texture, cursorHotspot, CursorMode.Auto);
				myCurrentCursorIndex = myTextures.IndexOf(texture);
			}
			else
			{
				Debug.LogError("Cursor texture \"" + name + "\" not found!");
			}
		}

		public int getCurrentCursorIndex()
		{
			return myCurrentCursorIndex;
		}

		public void readCursorTextures(List<string> cursorNames)
		{
			for(int i = 0; i < cursorNames.Count; i++)
			{
				var res = Core.resourceManager.getResource<Texture2D>(Str.create("Textures/ui/cursors/" + cursorNames[i]));
				Texture2D tex = res.resObject;
				
				// A repeated name makes this Add throw before the list grows, keeping both
				// collections aligned.
				myCursorTextures.Add(cursorNames[i], tex);
				myTextures.Add(tex);
			}
		}

	}
}
