/*
 * Sends every entity with a character role to follow the first entity with a target role. For each
 * one it resets the behaviour tree to idle, starts a run or configured animation sequence, and can
 * override its speed. When a name is configured, only characters with that name are sent. A
 * missing target is logged as an error. A missing target or no characters both complete with no
 * changes. All work is synchronous, and complete is called once.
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
	public class SendAllCharacters: ActionBase
	{
		private Str								myCharacterRole;
		private Str								myCharacterSequence;
		private Str								myTargetRole;
		/// <summary>
		/// True only when "speed" was present in the JSON. Otherwise each character's speed
		/// provider is left unchanged.
		/// </summary>
		private bool							isSpeedChanged;
		private float							mySpeed;

		public SendAllCharacters()
		{
		}

		public override ActionBase createInstance()
		{
			return new SendAllCharacters();
		}

		public override void loadFromJson( JsonSerializer json )
		{
			base.loadFromJson( json );

			myCharacterRole = json.getStr( "characterRole");
			myCharacterSequence = json.getStr( "characterSequence" );
			myTargetRole = json.getStr( "targetRole" );
			isSpeedChanged = json._getFloat( "speed", out mySpeed, 0 );
		}

		public override void process(FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
		{
			base.process(feature, entity, complete);

			List<VersionedEntity> targetEntities = Core.gameObjectDescriptorManager.getEntitiesWithRole(myTargetRole);
			if( targetEntities == null || targetEntities.Count == 0 ) 
			{
				Debug.LogError("SendAllCharacters cannot find target object with role: " + myTargetRole);
				complete();
				return;
			}

			// When several entities share the target role, only the first is used.
			Entity targer = targetEntities[0];

			List<VersionedEntity> characterEntities = Core.gameObjectDescriptorManager.getEntitiesWithRole(myCharacterRole);
			if( characterEntities == null || characterEntities.Count == 0 ) 
			{
				complete();
				return;
			}
			for( int i = 0; i < characterEntities.Count; i++ )
			{
				VersionedEntity characterEntity = characterEntities[i];
				NameComponent nameComp = characterEntity.getComponent<NameComponent>( NameComponent.index );
				// With a non-empty myObjName, only characters with that exact name are sent. The
				// name component is read only in that case.
				if( !Str.isNullOrEmpty( myObjName ) && nameComp.Name != myObjName ) 
				{
					continue;
				}

				UnitsManager.sendCharacterToFollowTarget(characterEntity, targer);
				BrainComponent brain = characterEntity.getComponent<BrainComponent>( BrainComponent.index );
				// A fresh blackboard replaces the brain's earlier state, so previous AI tasks do
				// not carry over into the idle tree.
				brain.myBrain = new Blackboard(characterEntity, null);
				brain.myBrain.setRootTask( AIEngine.getBTree(SystemStrings.str_idle));
				
				MeshAnimatorComponent mesh = characterEntity.getComponent<MeshAnimatorComponent>( MeshAnimatorComponent.index );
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
					SpeedComponent speedComp = characterEntity.getComponent<SpeedComponent>( SpeedComponent.index );
					// The delegate runs on every speed query, so it follows later blackboard
					// changes. Example: with speed 3, a character moves at 3 until disableMoving
					// or acceptedForWork is set, then at 0.
					speedComp.getValue = delegate () 
					{ 
						BlackboardComponent boardComp = characterEntity.getComponent<BlackboardComponent>(BlackboardComponent.index);
						if( boardComp != null )
						{
							if( boardComp.myBlackboard[SystemStrings.str_disableMoving] != null || 
								boardComp.myBlackboard[SystemStrings.str_acceptedForWork] != null )
							{
								return 0;
							}
						}
						return mySpeed; 
					};
				}
			}
			complete();
		}
	}
}
