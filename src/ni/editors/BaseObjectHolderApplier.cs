namespace ni.editors
{
	using System;
	using ni.animation.mesh;

	//! Поле инспектора BaseObjectHolder: аниматор, которому принадлежит держатель
	[Serializable]
	public class BaseObjectHolderApplier
	{
		private MeshAnimator myObject;

		public void setObject(MeshAnimator meshAnimator)
		{
			myObject = meshAnimator;
		}
	}
}
