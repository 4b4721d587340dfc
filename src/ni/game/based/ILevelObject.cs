namespace ni.game.based
{
	//! Сцена (уровень или окно), загружаемая из файла: слои фона, сетки и переднего плана
	public interface ILevelObject
	{
	}
}
