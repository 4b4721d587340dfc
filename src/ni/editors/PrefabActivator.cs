namespace ni.editors
{
	using System;

	//! Поле инспектора: редактор рисует его кнопкой, создающей экземпляр префаба (PrefabObject.createPrefab)
	[Serializable]
	public class PrefabActivator
	{
	}
}
