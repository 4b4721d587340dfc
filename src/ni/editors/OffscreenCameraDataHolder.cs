namespace ni.editors
{
	using System;

	//! Поле инспектора OffscreenCameraTexture: редактор рисует его кнопкой, пересоздающей камеру и текстуру (OffscreenCameraTexture.applyModifications)
	[Serializable]
	public class OffscreenCameraDataHolder
	{
	}
}
