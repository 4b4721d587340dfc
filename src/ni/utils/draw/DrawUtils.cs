/*
 * Fills GUI rectangles with one lazily made 1x1 white texture tinted through GUI.color, builds
 * borders from four such strips, turns two screen points into a GUI rect, and makes a world line
 * as a four-vertex quad mesh on a new GameObject. The texture sits in a static field and is reused
 * by every draw.
 */
using ni.utils.material;
using UnityEngine;

namespace ni.utils.draw
{
	//! Рисование в OnGUI прямоугольников в экранных координатах и линий в мире
	public static class DrawUtils
	{
		private static Texture2D myWhiteTexture;

		private static Texture2D getWhiteTexture()
		{
			// Unity's == null is also true once the texture has been destroyed, so it is made
			// again in that case.
			if (myWhiteTexture == null)
			{
				myWhiteTexture = new Texture2D(1, 1);
				myWhiteTexture.name = "DrawUtils.white";
				myWhiteTexture.SetPixel(0, 0, Color.white);
				myWhiteTexture.Apply();
			}
			return myWhiteTexture;
		}

		//! Прямоугольник GUI (начало - левый верхний угол) между двумя точками экрана (начало - левый нижний угол)
		public static Rect getScreenRect(Vector3 screenPosition1, Vector3 screenPosition2)
		{
			// Screen y grows up from the bottom and GUI y down from the top: on a screen 1080
			// high, y 100 becomes 980.
			screenPosition1.y = Screen.height - screenPosition1.y;
			screenPosition2.y = Screen.height - screenPosition2.y;
			// Per-axis min and max give the corners whatever order the two points come in.
			Vector3 topLeft = Vector3.Min(screenPosition1, screenPosition2);
			Vector3 bottomRight = Vector3.Max(screenPosition1, screenPosition2);
			return Rect.MinMaxRect(topLeft.x, topLeft.y, bottomRight.x, bottomRight.y);
		}

		public static void drawScreenRect(Rect rect, Color color)
		{
			// GUI.color is restored so the tint does not carry over to later GUI calls.
			Color oldColor = GUI.color;
			GUI.color = color;
			GUI.DrawTexture(rect, getWhiteTexture());
			GUI.color = oldColor;
		}

		//! Рамка прямоугольника толщиной thickness внутрь
		public static void drawScreenRectBorder(Rect rect, float thickness, Color color)
		{
			drawScreenRect(new Rect(rect.xMin, rect.yMin, rect.width, thickness), color);
			drawScreenRect(new Rect(rect.xMin, rect.yMin, thickness, rect.height), color);
			drawScreenRect(new Rect(rect.xMax - thickness, rect.yMin, thickness, rect.height), color);
			drawScreenRect(new Rect(rect.xMin, rect.yMax - thickness, rect.width, thickness), color);
		}

		//! Линия в мире от start до end: меш-полоса шириной startWidth у начала и endWidth у конца
		public static MeshRenderer createLine(Vector3 start, Vector3 end, float startWidth, float endWidth)
		{
			GameObject line = new GameObject("Line");

			Vector3 direction = end - start;
			// The width is laid out in the XY plane, across the line's XY direction.
			Vector3 normal = new Vector3(-direction.y, direction.x, 0f).normalized;
			Vector3 startOffset = normal * (startWidth / 2f);
			Vector3 endOffset = normal * (endWidth / 2f);

			Mesh mesh = new Mesh();
			mesh.name = "line";
			// Vertices 0 and 1 are the two sides at start, 2 and 3 at end; u runs along the line
			// and v across it.
			mesh.vertices = new Vector3[]
			{
				start - startOffset,
				start + startOffset,
				end + endOffset,
				end - endOffset
			};
			mesh.uv = new Vector2[]
			{
				new Vector2(0f, 0f),
				new Vector2(0f, 1f),
				new Vector2(1f, 1f),
				new Vector2(1f, 0f)
			};
			// треугольники с обеих сторон: направление линии любое
			mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3, 0, 2, 1, 0, 3, 2 };
			mesh.RecalculateBounds();

			line.AddComponent<MeshFilter>().mesh = mesh;
			MeshRenderer renderer = line.AddComponent<MeshRenderer>();
			// Each line gets its own material, so recolouring one leaves the others alone.
			renderer.sharedMaterial = new Material(MaterialUtils.shaderUnlitTransparent);
			renderer.sharedMaterial.color = Color.white;
			return renderer;
		}
	}
}
