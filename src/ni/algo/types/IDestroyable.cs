namespace ni.algo.types {

	//---------------------------------------------------------------------------------------
	//*
	// o Object that lives until destroy() is called
	//*/
	public interface IDestroyable {
		void destroy();

		bool isAlive();

	} // IDestroyable

} // ni.algo.types
