/*
 * Renames the entity to the "objName" value read by ActionBase, then binds it again through the
 * game object descriptor manager.
 */
using ni.ee;
using ni.ee.components;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;
using ni.async;



namespace ni.game.logic.actions
{
	public class ChangeObjName : ActionBase
	{
		public ChangeObjName()
		{
		    
		}
		
		public override ActionBase createInstance()
		{
			return new ChangeObjName();
		}
		
		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			
		}
		
		public override void process(FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
		{
			base.process(feature, entity, complete);
			
			// An empty name skips both the rename and the rebinding, leaving only the blackboard
			// writes and completion.
			if(!Str.isNullOrEmpty(myObjName))
			{
				var nameComponent = entity.getComponent<NameComponent>(NameComponent.index);
				// The entity must have a NameComponent; this line does not check for null.
				nameComponent.setName(entity, myObjName);
				Core.gameObjectDescriptorManager.bindEntity(entity);
			}

			complete();
		}
		
	}
}
