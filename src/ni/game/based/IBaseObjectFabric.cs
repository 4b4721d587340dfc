namespace ni.game.based
{
	//! Фабрика объектов, зарегистрированная за путём окна (Core.windowManager.registerWindowFabric)
	public interface IBaseObjectFabric
	{
		//! Создать объект окна
		BaseObject createInstance();

		//! Нужно ли после создания загрузить окно из его файла
		bool needLoadFromFile();
	}
}
