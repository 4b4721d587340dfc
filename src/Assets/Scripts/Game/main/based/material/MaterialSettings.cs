/*
 * Holds a colour offset and colour pair pushed to a material; report logs both at error level.
 */
using UnityEngine;

namespace ni.game.based
{
	public class MaterialSettings
	{
		public Vector4 myColorOffset = Vector4.zero;
		public Color myColor = Color.white;

		public MaterialSettings(Vector4 colorOffset, Color color)
		{
			myColorOffset = colorOffset;
			myColor = color;
		}

		public void report()
		{
			Debug.LogError(string.Empty + myColorOffset + " " + myColor);
		}
	}
}
