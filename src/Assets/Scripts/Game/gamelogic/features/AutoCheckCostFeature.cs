/*
 * Runs a feature's actions whenever one of its cost variables changes and the cost check passes,
 * or fails when "revert" is set. bind creates a Listener for each entity and stores it in the
 * entity's blackboard. Any earlier Listener is unbound and replaced, so rebinding does not stack
 * subscriptions. unbind detaches the Listener and removes it. The Listener subscribes to each cost
 * variable, keeps one removal delegate per subscription, and checks the condition once when
 * created.
 */
using System.Collections.Generic;
using ni.ee;
using ni.ee.components;
using ni.@async;
using ni.utils.calc;
using ni.serialization;
using ni.utils.json;
using ni.utils.str;
using ni.game.logic.actions;
using ni.ai.b3;
using ni.game.based;
using ni.events;
namespace ni.game.logic.features
{
	public class AutoCheckCostFeature : FeatureBase
	{
		private static readonly Str	str_AutoCheckCostFeatureData = Str.create("AutoCheckCostFeatureData");
		/// <summary>
		/// When true, actions fire when the cost check fails instead of when it passes.
		/// </summary>
		private bool				myIsRevertCondition;
		
		public AutoCheckCostFeature()
		{
		}
		
		public override void loadFromJson( JsonSerializer json )
		{
			base.loadFromJson( json );
			myIsRevertCondition = json.getBool( "revert", false );
		}
		
		public override void bind(VersionedEntity entity)
		{
			base.bind( entity );
			BlackboardComponent boardComp = entity.getComponent<BlackboardComponent>( BlackboardComponent.index );
			Listener listener = boardComp.myBlackboard[ str_AutoCheckCostFeatureData ] as Listener;
			if( listener != null )
			{
				listener.unbind();
			}
			boardComp.myBlackboard[ str_AutoCheckCostFeatureData ] = new Listener( this, entity );
		}
		
		public override void unbind(VersionedEntity entity)
		{
			base.unbind( entity );
			BlackboardComponent boardComp = entity.getComponent<BlackboardComponent>( BlackboardComponent.index );
			Listener listener = boardComp.myBlackboard[ str_AutoCheckCostFeatureData ] as Listener;
			if( listener != null )
			{
				listener.unbind();
				boardComp.myBlackboard.Remove( str_AutoCheckCostFeatureData );
			}
		}
		
		private class Listener
		{
			private AutoCheckCostFeature		myFeature;
			private VersionedEntity				myEntity;
			private List< VoidDelegate >		myUnbinders = new List< VoidDelegate >();
			public Listener( AutoCheckCostFeature feature, VersionedEntity entity )
			{
				myFeature = feature;
				myEntity = entity;
				List<CalcVarBase> costs = myFeature.getCost();
				for( int i=0; i < costs.Count; i++ )
				{
					CalcVarBase cost = costs[i];
					// The subscription id is captured in the closure, so unbind later removes this
					// exact subscription.
					ulong listenerId = Core.logicManager.getVariable( cost.getName() ).addValueListener( listener );
					myUnbinders.Add( delegate 
                    {
                        cost.removeValueListener( listenerId );
					});
				}

				// An immediate check lets an entity that already meets the condition act without
				// waiting for a variable change.
				bool canDo = myFeature.canDoActions();
				if( !myFeature.myIsRevertCondition && canDo || myFeature.myIsRevertCondition && !canDo )
				{
					myFeature.doActions( myEntity );
				}
			}
			
			/// <summary>
			/// A change to any cost variable re-checks the whole condition, so actions can fire
			/// again on every change while the condition holds.
			/// </summary>
			public void listener(CalcVarBase calcVar, System.IComparable oldValue, System.IComparable newValue)
			{
				if( !myFeature.myIsRevertCondition && myFeature.canDoActions() || 
				    myFeature.myIsRevertCondition && !myFeature.canDoActions() )
				{
					myFeature.doActions( myEntity );
				}
			}
			
			public void unbind()
			{
				// Each stored delegate removes one subscription. The list itself is not emptied.
				if( myUnbinders != null )
				{   
					for( int i=0; i < myUnbinders.Count; i++ )
					{
						myUnbinders[i]();
					}
				}
			}
		}
	}
}
