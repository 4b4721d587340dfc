/*
 * Adds a label to the entity's LabelComponent and then announces it with an AddLabelActionEvent.
 */
using ni.ee;
using ni.ee.components;
using ni.events;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;
using ni.async;

namespace ni.game.logic.actions
{
    public class AddLabelActionEvent : AbstractEvent
    {
        public VersionedEntity entity;
        public Str label;

        public AddLabelActionEvent(Str label, VersionedEntity entity)
        {
            this.label = label;
            this.entity = entity;
        }
    }

	public class AddLabelAction : ActionBase
	{
        private Str myLabel;

		public AddLabelAction()
		{
		    
		}
		
		/// <summary>
		/// Copies myLabel from the prototype, and loadFromJson then overwrites it with the JSON
		/// value.
		/// </summary>
		public override ActionBase createInstance()
		{
			var action = new AddLabelAction
			{
			    myLabel = myLabel
			};

			return action;
		}
		
		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);

            myLabel = json.getStr("label");
        }
		
		public override void process(FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
		{
		    base.process(feature, entity, complete);

            // The entity must have a LabelComponent; this line does not check for null.
            var labelComponent = entity.getComponent<LabelComponent>(LabelComponent.index);
            labelComponent.addLabel(entity, myLabel);
            
            // The completion callback is invoked before the event is fired.
            complete();
            Core.eventRouter.fireEvent(new AddLabelActionEvent(myLabel, entity));
        }
	}
}
