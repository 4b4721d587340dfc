namespace ni.editors
{
	using System;
	using ni.game.based;

	//! Поле инспектора MeshAnimatorObject: применяет выбранный в списке аниматор
	[Serializable]
	public class NIMeshAnimatorObjectApplier
	{
		private MeshAnimatorObject myObject;

		public NIMeshAnimatorObjectApplier(MeshAnimatorObject meshAnimatorObject)
		{
			myObject = meshAnimatorObject;
		}
	}
}
