/*
 * Creates action objects from JSON by name. A static map holds one prototype per action name.
 * loadFromJson looks up the "action" value, asks the prototype for a fresh instance through
 * createInstance, loads that instance from the same JSON and tags it with the name.
 */
using ni.algo.collection;
using ni.events;
using ni.serialization;
using ni.utils.str;

namespace ni.game.logic.actions
{
	public static class ActionFabric
	{
		/// <summary>
		/// Several names share one class. BindAction and BindFeatureAction read the "action" value
		/// again to choose bind or unbind. ShowHideAction gets its mode through the constructor.
		/// </summary>
		static ActionFabric()
		{
			myActionsMap = new HashMap<Str, ActionBase>();
			
			myActionsMap[Str.create("trace")] = new TraceAction(string.Empty);
			myActionsMap[SystemStrings.str_changeVariables] = new ChangeVariablesAction();
			myActionsMap[SystemStrings.str_changeMeshAnimator] = new ChangeMeshAnimator();
			myActionsMap[SystemStrings.str_stopMeshAnimator] = new StopMeshAnimator();
			myActionsMap[SystemStrings.str_startMeshAnimator] = new StopMeshAnimator();
			myActionsMap[Str.create("changeObjName")] = new ChangeObjName();
			myActionsMap[Str.create("changeDescription")] = new ChangeDescriptionAction();
			myActionsMap[Str.create("bind")] = new BindAction();
			myActionsMap[Str.create("unbind")] = new BindAction();
			myActionsMap[SystemStrings.str_createObject] = new CreateObjectAction();
			myActionsMap[Str.create("changeDisplayParameters")] = new ChangeParametersAction();
			myActionsMap[Str.create("destroy")] = new DestroyAction();
			myActionsMap[SystemStrings.str_show] = new ShowHideAction(true);
			myActionsMap[SystemStrings.str_hide] = new ShowHideAction(false);
			myActionsMap[Str.create("unblockSpot")] = new UnblockSpotAction();
			myActionsMap[SystemStrings.str_queueForWork] = new QueueForWorkAction();
			myActionsMap[Str.create("fireEventFromTag")] = new FireEventFromTagAction();
			myActionsMap[Str.create("sendAllCharacters")] = new SendAllCharacters();
			myActionsMap[Str.create("sendCharacter")] = new SendCharacter();
			myActionsMap[Str.create("bindFeature")] = new BindFeatureAction();
			myActionsMap[Str.create("unbindFeature")] = new BindFeatureAction();
			myActionsMap[Str.create("writeBlackboard")] = new WriteBlackboardAction();
			myActionsMap[Str.create("checkBlackboard")] = new CheckBlackboardAction();
			myActionsMap[Str.create("fireTriggerEvent")] = new FireTriggerEventAction();
			myActionsMap[Str.create("fireEvent")] = new FireEventAction();
			myActionsMap[Str.create("addLabel")] = new AddLabelAction();
			myActionsMap[Str.create("playSound")] = new PlaySoundAction();
			myActionsMap[Str.create("delay")] = new DelayAction(0);
		}
		
		/// <summary>
		/// Adds a prototype or replaces the existing one for that name.
		/// </summary>
		public static void registerAction(Str name, ActionBase actionFabric)
		{
			myActionsMap[name] = actionFabric;
		}
		
		public static ActionBase loadFromJson(JsonSerializer json)
		{
			var actionStr = json.getStr("action");

			var action = myActionsMap[actionStr];

			// An unknown name leaves the lookup null. It then falls back to a plain ActionBase,
			// which only applies blackboard assignments.
			if (action != null)
			{
				action = action.createInstance();
			}
			else
			{
				action = new ActionBase();
			}

			// Loading happens on the new instance, so the shared prototype is never changed.
			action.loadFromJson(json);
			action.setType(actionStr);

			return action;
		}
		
		private static HashMap<Str, ActionBase> myActionsMap;
	}
}
