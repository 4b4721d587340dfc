namespace ni.animation.mesh
{
	//! Индексы камер (ракурсов) последовательностей аниматора
	public enum Cameras
	{
		MAIN_BACKGROUND = 6
	}
}
