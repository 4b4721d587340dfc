/*
 * Gives a sprite object a collider, created at setup and resized to the window dimensions when
 * modifications are applied; sizes are restored from serialized data before setup runs.
 */
using ni.game.based;
using UnityEngine;
using ni.serialization;

namespace ni.ui
{
	public class NIContainer : SpriteObject
	{
		public float myColliderWidth = 1;
		public float myColliderHeight = 1;

		protected override void onCreated()
		{
			base.onCreated();
			
			setCollider(createColliderFabric());
			registerForUpdates();
		}
		
		protected virtual Collider createColliderFabric()
		{
			return gameObject.GetOrCreate<BoxCollider>();
		}

		/// <summary>
		/// Base skips creation so onCreated runs once, after the sizes load; a window key wins over
		/// a collider key, falling back to 1.
		/// </summary>
		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			base._unSerializeImpl(serializer, false);
            myColliderWidth = serializer.getFloat("myWindowWidth", serializer.getFloat("myColliderWidth", 1));
            myColliderHeight = serializer.getFloat("myWindowHeight", serializer.getFloat("myColliderHeight", 1));

			if(callOnCreate)
			{
				onCreated();
			}
		}

		protected override void onApplyModifications()
		{
			setColliderSize(getWindowWidth(), getWindowHeight());
		}
		
		public void _editor_initialize_NIContainer()
		{
			explicitOnCreated();
		}
	}
}
