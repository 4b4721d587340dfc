namespace ni.algo.cache {

	//---------------------------------------------------------------------------------------
	//*
	// o Parks an object each time it is given back to an ObjectsPool
	//*/
	public interface IDisposer {
		void dispose(object obj);

	} // IDisposer

} // ni.algo.cache
