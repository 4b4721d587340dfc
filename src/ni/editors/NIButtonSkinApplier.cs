namespace ni.editors
{
	using System;
	using ni.game.based.ui;

	//! Поле инспектора NIButton: применяет выбранный в списке скин
	[Serializable]
	public class NIButtonSkinApplier
	{
		private NIButton myButton;

		public NIButtonSkinApplier(NIButton button)
		{
			myButton = button;
		}
	}
}
