namespace ni.editors
{
	using System;

	//! Поле инспектора: редактор рисует его кнопкой, перестраивающей мультилинию (Multiline.applyModifications)
	[Serializable]
	public class MultilineApplier
	{
	}
}
