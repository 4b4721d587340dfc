using System;

namespace ni.algo.data
{
	//! Значение, выбираемое из перечисления, зарегистрированного в Core (Core.registerEnumerationValue);
	//! инспектор рисует его выпадающим списком значений перечисления
	[Serializable]
	public class DropDownList
	{
		//! Выбранное значение
		public string value = string.Empty;

		private readonly string myEnumName;

		public DropDownList(string enumName)
		{
			myEnumName = enumName;
		}
	}
}
