/*
 * Logs a configured message at error level each time the action runs, then completes at once. The
 * message comes from the constructor or from the JSON "message" key, and defaults to empty.
 */
using ni.utils.str;
using ni.serialization;
using ni.@async;
using ni.ee;
using ni.ee.components;
using UnityEngine;
using ni.game.gameresources.events;
using ni.utils.json;
using ni.game.gameresources;
using ni.events;
using ni.game.logic.features;
namespace ni.game.logic.actions
{
	public class TraceAction : ActionBase
	{
		private string 				myMessage;
		
		public TraceAction( string message = "" )
		{	
			myMessage = message;
		}
				
		public override ActionBase createInstance()
		{
			// The new instance starts with an empty message until loadFromJson fills it.
			return new TraceAction(string.Empty);
		}

		public override void loadFromJson( JsonSerializer json )
		{
			base.loadFromJson( json );
			myMessage = json.getString( "message", string.Empty );
		}
		
		public override void process( FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
		{
			base.process( feature, entity, complete );		
			Debug.LogError( myMessage );
			complete();
		}
	}
}
