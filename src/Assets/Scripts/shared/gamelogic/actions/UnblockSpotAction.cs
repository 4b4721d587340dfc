/*
 * Frees the spot an entity has blocked. For descriptors marked as spot blockers, it reads the spot
 * stored under "BlockedSpot", removes the entity from that spot's blockers and deletes the entry.
 * Entities that are not blockers, or that have no stored spot, complete with no changes.
 */
using ni.utils.str;
using ni.serialization;
using ni.@async;
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.game.logic.features;
namespace ni.game.logic.actions
{
	public class UnblockSpotAction: ActionBase
	{
		private static readonly Str str_BlockedSpot		= Str.create( "BlockedSpot" );
		
		public UnblockSpotAction()
		{
		}
		
		public override ActionBase createInstance()
		{
			return new UnblockSpotAction();
		}

		public override void process( FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
		{
			base.process( feature, entity, complete );	
			GameObjectDescriptorComponent gameObjectDescrComp = entity.getComponent< GameObjectDescriptorComponent >( GameObjectDescriptorComponent.index );
			if( gameObjectDescrComp.myGameObjectDescriptor.isSpotBlocker() )
			{
				BlackboardComponent blackboardComp = entity.getComponent< BlackboardComponent >( BlackboardComponent.index );
				if( blackboardComp.myBlackboard[ str_BlockedSpot ] != null )
				{
					Spot spot = ( Spot )blackboardComp.myBlackboard[ str_BlockedSpot ];
					spot.mySpotData.removeBlocker( entity );
					// Deleting the entry keeps a second run from removing the same blocker again.
					blackboardComp.myBlackboard.Remove( str_BlockedSpot );
				}
			}
			complete();
		}
	}
}
