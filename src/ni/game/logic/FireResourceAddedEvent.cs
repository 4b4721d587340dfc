/*
 * Turns a configured list of named values into a ResourcesAddedEvent raised at the entity's
 * position when the action runs. loadFromJson must fill the list before process can use it.
 */
using System.Collections.Generic;
using ni.ee;
using ni.ee.components;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.serialization;
using ni.utils;
using ni.utils.calc;
using ni.utils.str;
using UnityEngine;
using VersionedEntity = ni.ee.VersionedEntity;

namespace ni.game.logic
{
	public class FireResourceAddedEvent : ActionBase
	{
		public List<CalcVarBase> myVariables = new List<CalcVarBase>();
		public FireResourceAddedEvent()
		{
		}
    
		public override ActionBase createInstance()
		{
			return new FireResourceAddedEvent();
		}
    
		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
        
			// The "variables" string holds entries separated by ';', each written as name+value,
			// so "a+1;b+2" yields two variables. An entry without '+' is logged as an error and
			// skipped.
			Str variablesString = json.getStr("variables");
        
			Str[] variables = variablesString.split(';');
			foreach (Str variable in variables)
			{
				if (variable.String.Contains("+"))
				{
					// Only the first two parts are used, so any text after a second '+' is
					// ignored.
					Str[] variableNamePair = variable.split('+');
					CalcVarBase v = CalcVarBase.createFromStringValue( variableNamePair[0], variableNamePair[1].String);
					myVariables.Add(v);
				}
				else
				{
					Debug.LogError("FireResourceAddedEvent error: operation must contain the +");
				}
			}
		}

		public override void process(FeatureBase feature, VersionedEntity entity, ni.async.VoidDelegate complete)
		{
			base.process(feature, entity, complete);
			
			if (myVariables.Count > 0 && entity.isAlive())
			{
				Core.eventRouter.fireEvent(new ResourcesAddedEvent(myVariables, entity.getComponent<TransformComponent>(TransformComponent.index).myTransform.position));
			}

			// Completion is reported even when no event fired, for an empty list or a dead entity.
			complete();
		}
	}
}
