namespace ni.game.based
{
	using ni.utils.str;

	//! Сцена (уровень или окно), загружаемая из файла: слои фона, сетки и переднего плана
	public interface ILevelObject
	{
		DisplayObject getBackgroundLayer();
		DisplayObject getGridLayer();
		DisplayObject getForegroundLayer();

		void loadFromFile(Str path);
		void save(string path);
		Str getPath();
	}
}
