namespace ni.algo.collection {

	//---------------------------------------------------------------------------------------
	//*
	// o Read-only view of AutoArray
	//*/
	public interface IAutoArrayRO<ItemType> {
		int size();

		ItemType this[int index] { get; }

	} // IAutoArrayRO

} // ni.algo.collection
