namespace ni.editors
{
	using System;

	//! Поле инспектора: редактор рисует его кнопкой, применяющей изменения объекта (BaseObject.applyModifications)
	[Serializable]
	public class BaseObjectApplier
	{
	}
}
