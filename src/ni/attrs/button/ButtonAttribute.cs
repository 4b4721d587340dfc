using System;

namespace ni.attrs.button
{
	//! Метод, который инспектор объекта показывает кнопкой (например, применить скин)
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	public class ButtonAttribute : Attribute
	{
	}
}
