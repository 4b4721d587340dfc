namespace ni.algo.cache {

	//---------------------------------------------------------------------------------------
	//*
	// o Prepares an object each time an ObjectsPool gives it out
	//*/
	public interface IAllocator {
		void allocate(object obj);

	} // IAllocator

} // ni.algo.cache
