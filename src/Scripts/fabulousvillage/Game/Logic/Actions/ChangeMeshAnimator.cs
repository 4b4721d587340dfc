/*
 * Switches the entity's mesh animator to another sequence. It stops the current animation and
 * starts the new one once the stop finishes.
 */
using ni.ee.components;
using ni.game.logic.features;
using ni.serialization;
using ni.utils.str;
using ni.async;
using ni.ee;

using strings = ni.utils.str.StringUtils;


namespace ni.game.logic.actions
{
	public class ChangeMeshAnimator : ActionBase
	{
		public ChangeMeshAnimator()
		{
		    
		}

        public Str getSequence()
        {
            return mySequence;
        }

		public override ActionBase createInstance()
		{
			return new ChangeMeshAnimator();
		}
		
		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			
			// A missing or zero inLength leaves the animator's in-sequence length unchanged.
			mySequence = json.getStr("sequence");
		    myInLength = json.getInt("inLength", 0);
		}
		
		public override void process(FeatureBase feature, VersionedEntity entity , VoidDelegate complete)
		{
			base.process(feature, entity, complete);

			var meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			if(myInLength != 0)
			    meshAnimatorComponent.meshAnimator.setInSequenceLength(mySequence, myInLength);
			// complete runs only inside the stop callback, so the next action waits until the new
			// sequence has started playing.
			meshAnimatorComponent.meshAnimator.stop(delegate () {
				meshAnimatorComponent.meshAnimator.setSequence(this.mySequence, false);
				meshAnimatorComponent.meshAnimator.play();
				complete();
			});
		}

		private Str mySequence;
	    private int myInLength;
	}
}
