/*
 * Sets the description text of one feature on the entity's game object descriptor, read from the
 * "description" key.
 */
using ni.ee;
using ni.ee.components;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;
using ni.async;



namespace ni.game.logic.actions
{
    public class ChangeDescriptionAction : ActionBase
    {
		public ChangeDescriptionAction()
		{
		    
		}
		
		public override ActionBase createInstance()
		{
			return new ChangeDescriptionAction();
		}
		
		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			
			myDescription = json.getStr("description");
		}
		
		public override void process(FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
		{
			base.process(feature, entity, complete);
			
            var goDescriptorComp = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            if (goDescriptorComp != null)
            {
                // The feature is looked up under the SystemStrings.str_queueForWork key, whatever
                // the action name.
                FeatureBase descriptionFeature = goDescriptorComp.myGameObjectDescriptor.getFeature(SystemStrings.str_queueForWork);
                // Without a descriptor component or that feature, nothing changes and the action
                // just completes.
                if (descriptionFeature != null)
                {
                    descriptionFeature.setDescription(myDescription.String);
                }
            }

			complete();
		}
		
		private Str myDescription;
	}
}
