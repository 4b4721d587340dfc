/*
 * Reads a trigger from JSON, builds its condition from the op name, and listens to it. Each
 * condition callback fires a TriggerEvent and, if the condition holds, queues the trigger in a
 * static list shared by all triggers. syncCheckTriggers rechecks that queue once both logic
 * managers are idle, firing TriggerCompletedEvent for each trigger that still holds.
 */
using System;

using System.Collections.Generic;

using ni.serialization;
using ni.events;
using ni.ee;
using ni.utils.str;
using ni.utils.calc;
using ni.game.logic.features;
using ni.game.based;

namespace ni.game.logic
{
	public class Trigger : ISerializable
	{
		/// <summary>
		/// Holds each trigger at most once, and an entry leaves only when a later check finds its
		/// condition true.
		/// </summary>
		private static List<Trigger> triggersToCheck = new List<Trigger> ();

		private LogicManager myLogicManager;

		private ICalcCondition myCondition;
		string myAction;
		bool myUnlistenAfterCompleted;

		string myOp;
		object myParameter;

		public Trigger ( LogicManager logicManager )
		{
			myLogicManager = logicManager;
		}

		public void startListen ()
		{
			// Needs unSerialize to have created myCondition first.
			myCondition.startListen( ( condition ) =>
			{
				Core.eventRouter.fireEvent ( new TriggerEvent ( myAction, condition, myCondition ) );
				if ( myCondition.check () )
				{
					if ( triggersToCheck.IndexOf ( this ) == -1 )
					{
						triggersToCheck.Add ( this );
					}
				}
			} );
		}

		public static void syncCheckTriggers ()
		{
			if ( triggersToCheck.Count == 0 )
			{
				return;
			}

			// If either manager is busy, the queue is left as it is for a later call.
			bool logicIsRun = Core.logicManager.isIdle () && Core.globalLogicManager.isIdle ();

			if ( !logicIsRun )
			{
				return;
			}

			// Walks backwards so RemoveAt does not shift entries not yet visited.
			for ( int i = triggersToCheck.Count - 1; i >= 0; --i )
			{
				Trigger trigger = triggersToCheck [ i ];
				if ( trigger.myCondition.check () )
				{
					if ( trigger.myUnlistenAfterCompleted )
					{
						trigger.myCondition.stopListen ();
					}
					Core.eventRouter.fireEvent ( new TriggerCompletedEvent ( trigger.myAction, trigger.myParameter ) );
					triggersToCheck.RemoveAt ( i );
				}
			}
		}

		public void stopListen ()
		{
			myCondition.stopListen ();
		}

		public void serialize ( JsonSerializer serializer )
		{
			serializer.add ( "action", myAction );
			if ( myParameter != null )
			{
				serializer.add ( "parameter", myParameter.ToString () );
			}
			myCondition.serialize ( serializer );
			if ( myUnlistenAfterCompleted )
			{
				serializer.add("unlistenAfterCompleted", myUnlistenAfterCompleted);
			}
		}

		public void unSerialize ( JsonSerializer serializer )
		{
			// The op must be read first, because it picks the condition class that then reads its
			// own fields from the same serializer.
			myOp = serializer.getString ( "op", String.Empty );
			myCondition = CalcConditionFabric.create ( myLogicManager, myOp );

			myAction = serializer.getString ( "action", String.Empty );
			myUnlistenAfterCompleted = serializer.getBool("unlistenAfterCompleted", false);
			// Comes back as a string, since serialize writes ToString.
			myParameter = serializer.getString ( "parameter", null );

			myCondition.unSerialize ( serializer );
		}

		public void setParameter ( object parameter )
		{
			myParameter = parameter;
		}

		public object getParameter ()
		{
			return myParameter;
		}

		public string getAction ()
		{
			return myAction;
		}

		public string getOp ()
		{
			return myOp;
		}

		public ICalcCondition getCondition ()
		{
			return myCondition;
		}
	}
}
