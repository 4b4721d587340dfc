/*
 * Base for the scripted actions that features run on entities, and the runner that chains a list
 * of them. loadFromJson reads the shared settings: blackboard assignments, object name and sound
 * options. process applies the "blackboard" assignments to the entity. processAllActions runs the
 * actions one at a time through the gameplay job processor. Each action's process must call its
 * completion callback for the next action to start.
 */
using System;
using ni.ee;
using ni.ee.components;
using ni.events;
using ni.game.logic.features;
using ni.serialization;
using ni.algo.collection;
using ni.tween;
using ni.utils;
using ni.utils.str;
using ni.utils.math;
using ni.game.based;
using ni.async;
using ni.audio;

namespace ni.game.logic.actions
{
	public class ActionBase 
	{
		protected string myBlackboard;
		protected string myNewBlackboard;

		protected Str myObjName;
		protected Str myType;

		public string mySoundPath;
		public Str mySoundLabel;
        public int mySoundCount = 1;
        public int mySoundDelayBetweenSounds;
        public bool mySoundDuringAction;


        public ActionBase()
		{
		    
		}
		
		public void setType(Str actionType)
		{
			myType = actionType;
		}
	
		public Str getType()
		{
			return myType;
		}
		
		public virtual ActionBase createInstance()
		{
			return new ActionBase();
		}
		
		/// <summary>
		/// Every key is optional. The sound label defaults to "loopSound" and the sound count
		/// defaults to 1.
		/// </summary>
		public virtual void loadFromJson(JsonSerializer featureJson)
		{
			myBlackboard = featureJson.getString("blackboard", string.Empty);
			myNewBlackboard = featureJson.getString("newBlackboard", string.Empty);
			myObjName = featureJson.getStr("objName", Str.Empty);
			mySoundLabel = featureJson.getStr("soundLabel", Str.create("loopSound"));
			mySoundPath = featureJson.getString("playSound", string.Empty);
			mySoundDelayBetweenSounds = featureJson.getInt("soundDelayBetween", 0);
		    mySoundCount = featureJson.getInt("soundCount", 1);
		    mySoundDuringAction = featureJson.getBool("soundDuringAction", false);
        }
		
		/// <summary>
		/// Subclasses call this first, so the blackboard assignments are written before their own
		/// work.
		/// </summary>
		public virtual void process(FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
		{
		    if (entity != null)
		        addBlackboardValue(entity, entity, myBlackboard, false);
		}
		
		/// <summary>
		/// The string holds ';'-separated "key=value" pairs, such as "target=this;mode=idle". An
		/// empty string splits into one empty part, which parseBlackboard rejects, so nothing is
		/// written.
		/// </summary>
		protected static void addBlackboardValue(Entity caller, Entity entity, string blackboardString, bool forCreatedObject)
		{
			var blackboards = blackboardString.Split(';');
			foreach (var blackboard in blackboards)
			{
				_addBlackboardValue(caller, entity, blackboard, forCreatedObject);
			}
			
		}

		private static void _addBlackboardValue(Entity caller, Entity newEntity, string blackboardString, bool forCreatedObject)
		{
			var blackboardStringArray = parseBlackboard(blackboardString);
				
			if(blackboardStringArray != null)
			{
				BlackboardComponent blackboardComp;

				// forCreatedObject selects whose blackboard receives the value. Values taken from
				// another blackboard, and "this", still come from the caller.
				if(forCreatedObject)
				{
					blackboardComp = newEntity.getComponent<BlackboardComponent>(BlackboardComponent.index);
				}else
				{
					blackboardComp = caller.getComponent<BlackboardComponent>(BlackboardComponent.index);
				}

				if(blackboardComp != null)
				{
					object value;

					// For "$blackboard.owner", the text after the twelve-character prefix,
					// "owner", is looked up in the caller's blackboard.
					if(blackboardStringArray[1].IndexOf("$blackboard.") != -1)
					{
						var property = blackboardStringArray[1].Substring("$blackboard.".Length);
						BlackboardComponent callerBlackboardComp = caller.getComponent<BlackboardComponent>(BlackboardComponent.index);
						value = callerBlackboardComp.myBlackboard[Str.create(property)];
					}else if(blackboardStringArray[1] == "this")
					{
						value = caller;
					}else if(blackboardStringArray[1] == "new")
					{
						value = newEntity;
					}
					else
					{

						// Anything else is stored as the literal string.
						value = blackboardStringArray[1];
					}

					blackboardComp.myBlackboard.Add(Str.create(blackboardStringArray[0]), value);
				}
			}
		}
		
		/// <summary>
		/// Returns null unless the text contains exactly one '='. "a=1" yields ["a","1"], while "a"
		/// and "a=b=c" are rejected.
		/// </summary>
		protected static string[] parseBlackboard(string blackboard)
		{
			if(!string.IsNullOrEmpty(blackboard))
			{
				var blackboardStringArray = blackboard.Split('=');
				
				if(blackboardStringArray.Length == 2)
				{
					return blackboardStringArray;
				}
			}
			return null;
		}

		/// <summary>
		/// Each action's completion queues the next one with delay 0. If process throws, the error
		/// is registered and complete is called, so the remaining actions are skipped.
		/// </summary>
		private static void iterateActions(FeatureBase feature, AutoArray<ActionBase> actions, int index, VersionedEntity entity, VoidDelegate complete)
		{
		    try
		    {
                actions[index].process(feature, entity, delegate ()
                {
                    int newIndex = index + 1;
                    if(newIndex < actions.size())
                    {
                        Core.gameplayProcessor.queueJob(0, () => iterateActions(feature, actions, newIndex, entity, complete), "iterateActions");
                    }else
                    {
                        complete();
                    }
                });
		    }
		    catch (Exception e)
		    {
		        Core.errorManager.registerException(e);
                complete();
            }

        }
		
		/// <summary>
		/// With actions [A, B, C], the jobs run A, then B after A completes, then C, and then
		/// complete. An empty list completes at once without queuing.
		/// </summary>
		public static void processAllActions(FeatureBase feature, AutoArray<ActionBase> actions, VersionedEntity entity, VoidDelegate complete)
		{
            if(actions.size() == 0)
            {
                complete();
                return;
            }

            Core.gameplayProcessor.queueJob(0, () => iterateActions(feature, actions, 0, entity, complete), "iterateActions");
		}
	}
}
