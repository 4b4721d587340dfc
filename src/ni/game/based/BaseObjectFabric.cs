namespace ni.game.based
{
	//! Фабрика, создающая объект класса TBaseObject на новом GameObject
	public class BaseObjectFabric<TBaseObject> : IBaseObjectFabric where TBaseObject : BaseObject
	{
		private bool myCallOnCreate;
		private bool myNeedLoadFromFile;

		/*! \param callOnCreate Вызвать onCreated сразу после создания (окно, которое не читается из файла)
		 *  \param needLoadFromFile Окно загружается из файла окна (onCreated вызывается после загрузки)
		 */
		public BaseObjectFabric(bool callOnCreate, bool needLoadFromFile)
		{
			myCallOnCreate = callOnCreate;
			myNeedLoadFromFile = needLoadFromFile;
		}

		public virtual BaseObject createInstance()
		{
			return BaseObject.createObject<TBaseObject>(typeof(TBaseObject), myCallOnCreate);
		}

		public bool needLoadFromFile()
		{
			return myNeedLoadFromFile;
		}
	}
}
