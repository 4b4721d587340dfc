namespace ni.algo.types {

	//---------------------------------------------------------------------------------------
	//*
	// o Object that lives until destroy() is called
	//*/
	public interface IDestroyable {
	} // IDestroyable

} // ni.algo.types
