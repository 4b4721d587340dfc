/*
 * Binds or unbinds one named feature of the entity's game object descriptor. The mode comes from
 * the "action" name.
 */
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;
using ni.async;
using ni.ee.components;
using ni.ee;



namespace ni.game.logic.actions
{
	public class BindFeatureAction : ActionBase
	{
		public BindFeatureAction()
		{
		    
		}
	
		public override ActionBase createInstance()
		{
			return new BindFeatureAction();
		}
		
		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			
			var action = json.getString("action", string.Empty);
			// Only the exact value "bindFeature" selects binding. Any other value, including
			// "unbindFeature", selects unbinding.
			if(action == "bindFeature")
			{
				myIsBind = true;
			}else
			{
				myIsBind = false;
			}

			myFeatureName = json.getStr("featureName");
		}
		
		public override void process(FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
		{
			base.process(feature, entity, complete);

			var goDescriptorComp = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
			if(goDescriptorComp != null)
			{
				var curFeature = goDescriptorComp.myGameObjectDescriptor.getFeature(myFeatureName);
				if(curFeature != null)
				{
					// The feature is always unbound first, so a bind leaves it bound once again
					// even if it was already bound.
					curFeature.unbind(entity);
					if(myIsBind)
					{
						curFeature.bind(entity);
					}
				}
			}
			
			// A missing descriptor component or feature skips the change, but completion still
			// runs.
			complete();
		}

		private Str myFeatureName;
		private bool myIsBind = true;
	}
}
