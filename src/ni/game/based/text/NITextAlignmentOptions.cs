namespace ni.game.based.text
{
	//! Выравнивание строки текстового объекта относительно его прямоугольника
	public enum NITextAlignmentOptions
	{
		Left,
		Center,
		Right
	}
}
