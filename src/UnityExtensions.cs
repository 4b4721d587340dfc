/*
 * Extension helpers for Unity objects: get-or-add components, reparenting, a depth-first child
 * search by name, layer setting handed to BaseObject, one-axis vector and position setters, and
 * ARGB packing through ColorUtil. The Transform setters build on the Vector3 setters: they read
 * the position, replace one axis and write the result back.
 */
using UnityEngine;
using ni.game.based;
using ni.utils.color;

//! Расширения классов Unity, которыми пользуется движок
public static class UnityExtensions
{
	//! Идёт ли игра (а не редактирование сцены в редакторе Unity)
	public static bool isRuntime()
	{
		// Application.isPlaying is false while the Unity editor is editing a scene, and true in
		// play mode and in built players.
		return Application.isPlaying;
	}

	//---------------------------------------------------------------------------
	public static T GetOrCreate<T>(this GameObject gameObject) where T : Component
	{
		T component = gameObject.GetComponent<T>();
		// Unity's overloaded == makes this true when the GameObject has no component of type T, so
		// a second call returns the component the first call added.
		if (component == null)
		{
			component = gameObject.AddComponent<T>();
		}
		return component;
	}

	//---------------------------------------------------------------------------
	public static T GetOrCreate<T>(this Component component) where T : Component
	{
		return component.gameObject.GetOrCreate<T>();
	}

	//---------------------------------------------------------------------------
	public static void AddChild(this GameObject gameObject, GameObject child, bool worldPositionStays = true)
	{
		// With worldPositionStays true the child keeps its world position, rotation and scale and
		// its local values are recomputed; with false its local values are kept.
		child.transform.SetParent(gameObject.transform, worldPositionStays);
	}

	//! Найти потомка по имени на любой глубине: сначала среди прямых детей, потом глубже
	public static Transform FindChildDeep(this Transform transform, string childName)
	{
		// Transform.Find checks only direct children (or a slash path), so a name found at this
		// level wins over any deeper match.
		Transform result = transform.Find(childName);
		if (result != null)
		{
			return result;
		}
		// Depth-first in child order: if child 0 and the subtree of child 1 both hold the name at
		// depth 3, the match under child 0 is returned.
		for (int i = 0; i < transform.childCount; ++i)
		{
			result = transform.GetChild(i).FindChildDeep(childName);
			if (result != null)
			{
				return result;
			}
		}
		return null;
	}

	//! Задать слой объекту и его детям (с учётом запретов BaseObject)
	public static void setLayerDeep(this Transform transform, int layer)
	{
		BaseObject.setLayerDeep(transform, layer);
	}

	//---------------------------------------------------------------------------
	public static Vector3 SetX(this Vector3 vector, float x)
	{
		// Vector3 is a struct, so these return a changed copy and the caller must store it.
		return new Vector3(x, vector.y, vector.z);
	}

	public static Vector3 SetY(this Vector3 vector, float y)
	{
		return new Vector3(vector.x, y, vector.z);
	}

	public static Vector3 SetZ(this Vector3 vector, float z)
	{
		return new Vector3(vector.x, vector.y, z);
	}

	//---------------------------------------------------------------------------
	public static void SetX(this Transform transform, float x)
	{
		// Sets the world position; for a parented transform Unity recomputes the local position to
		// match.
		transform.position = transform.position.SetX(x);
	}

	public static void SetY(this Transform transform, float y)
	{
		transform.position = transform.position.SetY(y);
	}

	public static void SetZ(this Transform transform, float z)
	{
		transform.position = transform.position.SetZ(z);
	}

	//---------------------------------------------------------------------------
	public static void SetLocalX(this Transform transform, float x)
	{
		// Local position is relative to the parent, so a root object moves the same as with SetX.
		transform.localPosition = transform.localPosition.SetX(x);
	}

	public static void SetLocalY(this Transform transform, float y)
	{
		transform.localPosition = transform.localPosition.SetY(y);
	}

	public static void SetLocalZ(this Transform transform, float z)
	{
		transform.localPosition = transform.localPosition.SetZ(z);
	}

	public static void SetWidth(this RectTransform rectTransform, float width)
	{
		// Keeps the current anchors, so with stretched horizontal anchors Unity adjusts sizeDelta
		// until the rect is this wide.
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
	}

	//! Цвет как ARGB, по байту на канал
	public static uint ToUInt(this Color color)
	{
		// The unchecked cast keeps the bit pattern, so an int of -1 becomes 0xFFFFFFFF
		// (4294967295) and never throws.
		return unchecked((uint)ColorUtil.toInt(color));
	}

	public static Color ToColor(this uint argb)
	{
		// Reverse of ToUInt: 0xFFFFFFFF goes back to the int -1 before ColorUtil reads it.
		return ColorUtil.fromInt(unchecked((int)argb));
	}
}
