/*
 * Binds the entity through the game object descriptor manager, or unbinds it from its own
 * descriptor. The mode comes from the "action" name.
 */
using ni.ee;
using ni.ee.components;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;
using ni.async;
using ni.tween;



namespace ni.game.logic.actions
{
	public class BindAction : ActionBase
	{
		public BindAction()
		{
		    
		}
		
		public override ActionBase createInstance()
		{
			return new BindAction();
		}
		
		/// <summary>
		/// Only the exact value "bind" selects binding. "unbind", or any other value, selects
		/// unbinding.
		/// </summary>
		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);

			var action = json.getString("action", string.Empty);
			if(action == "bind")
			{
				myIsBind = true;
			}else
			{
				myIsBind = false;
			}
		}
		
		public override void process(FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
		{
		    log.info("Process BindAction: myIsBind = " + myIsBind + ", feature name: " + feature.getName().String);
			base.process(feature, entity, complete);

			if(myIsBind)
			{
				Core.gameObjectDescriptorManager.bindEntity(entity);
			}else
			{
				// An entity without a descriptor component is left as it is when unbinding.
				var goDescriptorComp = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
				if(goDescriptorComp != null)
				{
					goDescriptorComp.myGameObjectDescriptor.unbind(entity);
				}
			}

			// Completion is always called synchronously, whichever branch ran.
			complete();
		}

		private bool myIsBind = true;
	}
}
