/*
 * Sorts entities by TransformDataComponent y, highest first; equal y compares as 0. Each entity
 * must have that component. For example, y 5 against y 2 returns -1, so 5 sorts first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ni.ee;
using ni.ee.components;

namespace ni.leveleditor
{
	public class YOrderComparer<T> : IComparer<T> where T : Entity
	{
		public int Compare(T x, T y)
		{
			TransformDataComponent xComponent = x.getComponent<TransformDataComponent>(TransformDataComponent.index);
			TransformDataComponent yComponent = y.getComponent<TransformDataComponent>(TransformDataComponent.index);
			return xComponent.y < yComponent.y ? 1 : (xComponent.y == yComponent.y ? 0 : -1);
		}
	}
}
