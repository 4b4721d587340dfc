using System;

namespace ni.serialization
{
	//! Метод, который инспектор объекта показывает кнопкой (например, применить скин)
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	public class ButtonAttribute : Attribute
	{
	}
}
