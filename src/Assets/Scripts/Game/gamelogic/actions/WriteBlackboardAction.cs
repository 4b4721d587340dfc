/*
 * Writes a string value into the blackboard of another entity, then runs nested actions on that
 * entity. The target entity is found in the running entity's own blackboard under a variable name.
 * Only the "byVar" target mode is handled. Any other mode, a missing blackboard or a missing
 * target just completes. The reference to the target can be removed from the source blackboard.
 */
using ni.algo.collection;
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.game.logic.craft;
using ni.game.logic.features;
using ni.serialization;
using ni.@async;
using ni.utils.str;

namespace ni.game.logic.actions
{
	public class WriteBlackboardAction: ActionBase
	{
		private static readonly Str str_byVar		= Str.create( "byVar" );
		private Str 							myVar;
		private Str 							myActionTarget;
		
		private Str 							myVarName;
		private	string 							myVarValue;

		private		bool						myIsClear;

		/// <summary>
		/// Nested actions from the "actions" array, run against the target entity, not the source.
		/// </summary>
		private AutoArray<ActionBase>			myActions = new AutoArray<ActionBase>( 8 );

		public WriteBlackboardAction()
		{
		}
		
		public override ActionBase createInstance()
		{
			return new WriteBlackboardAction();
		}

		public override void loadFromJson( JsonSerializer json )
		{
			base.loadFromJson( json );
			myVar = json.getStr( "var" );
			myIsClear = json.getBool( "clear", false );
			myActionTarget = json.getStr( "actionTarget" );

			myVarName = json.getStr( "varName" );
			myVarValue = json.getString( "varValue", string.Empty );

			JsonSerializer.Array actionsJA = json.getArray( "actions" );
			if( actionsJA != null )
			{
				for( int i = 0; i < actionsJA.size(); i++ )
				{
					JsonSerializer actionJS = actionsJA.getItem( i );
					// ActionFabric builds each element, so any action type it can load may be
					// nested.
					myActions.add( ActionFabric.loadFromJson( actionJS ) );
				}
			}
		}
		
		public override void process( FeatureBase feature, VersionedEntity entity, VoidDelegate complete )
		{
			base.process( feature, entity, complete );	
			if( myActionTarget == str_byVar )
			{
				BlackboardComponent blackboardComp = entity.getComponent<BlackboardComponent>( BlackboardComponent.index );
				if( blackboardComp != null )
				{
					VersionedEntity targetEntity = blackboardComp.myBlackboard[ myVar ] as VersionedEntity;
					if( targetEntity != null )
					{
						if( myIsClear )
						{
							// The entry is removed before the write, but the local targetEntity
							// reference stays valid for the rest of this step.
							blackboardComp.myBlackboard.Remove( myVar );
						}
						BlackboardComponent targetBoardComp = targetEntity.getComponent<BlackboardComponent>( BlackboardComponent.index );
						if( targetBoardComp != null)
						{
							targetBoardComp.myBlackboard[ myVarName ] = myVarValue;
						}
						// Completion passes to the nested actions, so complete is not called here.
						// The return keeps it from being called a second time below.
						ActionBase.processAllActions( feature, myActions, targetEntity, complete );
						return;
					}
				}
			}

			complete();
		}
	}

}
