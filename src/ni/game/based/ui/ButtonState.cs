namespace ni.game.based.ui
{
	//! Состояния кнопки по смыслу, в значениях NIButtonStates
	public static class ButtonState
	{
		//! Кнопка доступна и ждёт нажатия
		public const NIButtonStates ENABLED = NIButtonStates.up;
	}
}
