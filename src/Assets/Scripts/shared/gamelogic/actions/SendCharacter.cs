/*
 * Sends the entity the action runs on to follow the first entity with a configured role, to a
 * named dot on it if one is set. It then resets the entity's AI to the idle tree and starts a run
 * or configured sequence. When "speed" is configured, it fixes the entity's speed. A missing
 * target is logged, and the action completes without moving anything.
 */
using ni.animation.mesh;
using ni.ai.b3;
using ni.ee;
using ni.ee.components;
using ni.game.logic.features;
using ni.game.units;
using ni.serialization;
using ni.@async;
using ni.utils.str;
using ni.game.based;
using System.Collections.Generic;
using UnityEngine;
namespace ni.game.logic.actions
{
	public class SendCharacter: ActionBase
	{
		private Str								myCharacterSequence;
		private Str								myTargetRole;
		private Str								myTargetDot;
		private bool							isSpeedChanged;
		private float							mySpeed;

		public SendCharacter()
		{
		}
		
		public override ActionBase createInstance()
		{
			return new SendCharacter();
		}
		
		public override void loadFromJson( JsonSerializer json )
		{
			base.loadFromJson( json );
			
			myCharacterSequence = json.getStr( "characterSequence" );
			myTargetRole = json.getStr( "targetRole" );
			myTargetDot = json.getStr( "targetDot" );
			// isSpeedChanged records whether the key was present. mySpeed falls back to 0
			// otherwise.
			isSpeedChanged = json._getFloat( "speed", out mySpeed, 0 );
		}
		
		public override void process(FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
		{
			base.process(feature, entity, complete);

			List<VersionedEntity> targetEntities = Core.gameObjectDescriptorManager.getEntitiesWithRole(myTargetRole);
			if( targetEntities == null || targetEntities.Count == 0 ) 
			{
				Debug.LogError("SendCharacter cannot find target object with role: " + myTargetRole);
				complete();
				return;
			}
			VersionedEntity target = targetEntities[0];

			UnitsManager.sendCharacterToFollowTarget(entity, target, myTargetDot);
			BrainComponent brain = entity.getComponent<BrainComponent>( BrainComponent.index );
			// Replacing the blackboard drops earlier AI state before the idle tree starts.
			brain.myBrain = new Blackboard(entity, null);
			brain.myBrain.setRootTask( AIEngine.getBTree(SystemStrings.str_idle));

			MeshAnimatorComponent mesh = entity.getComponent<MeshAnimatorComponent>( MeshAnimatorComponent.index );
			if (Str.isNullOrEmpty(myCharacterSequence))
			{
				mesh.meshAnimator.setSequence( SystemStrings.str_run0, false );
			}
			else 
			{
				mesh.meshAnimator.setSequence( myCharacterSequence, false );
			}

			if (isSpeedChanged)
			{
				SpeedComponent speedComp = entity.getComponent<SpeedComponent>( SpeedComponent.index );
				// Unlike SendAllCharacters, this speed ignores the disableMoving and
				// acceptedForWork flags and always returns the configured value.
				speedComp.getValue = delegate { return mySpeed; };
			}

			complete();
		}
	}
}
