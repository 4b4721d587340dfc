namespace ni.algo.cache {

	//---------------------------------------------------------------------------------------
	//*
	// o Creates the objects of an ObjectsPool
	//*/
	public interface ICreator {
		object create();

		object create(string allocator);

	} // ICreator

} // ni.algo.cache
