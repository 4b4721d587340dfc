/*
 * Delegate type for a void function taking one Unity Color.
 */
using UnityEngine;

namespace ni.async
{
	public delegate void VoidDelegateColorParam(Color color);
}
