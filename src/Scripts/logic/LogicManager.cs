/*
 * Registry of named calculation variables, indexed both by name and by tag, that also builds
 * CalcRule objects tied to one shared CalcRulesManager. A name is registered once, and later adds
 * with that name return the first variable unchanged. _tick runs the manager's calculation and
 * isIdle reports its state.
 */
using System.Collections.Generic;

using UnityEngine;

using ni.utils.calc;
using ni.utils.str;
using ni.exceptions;

namespace ni.game.logic
{
	public class LogicManager
	{
		public class VariableNotFoundException : IllegalArgumentException
		{
			public Str myVarName;

			public VariableNotFoundException(Str varName) : base("Variable not found: " + varName.String)
			{
				myVarName = varName;
			}
		} // class VariableNotFoundException

		CalcRulesManager myCalcManager = new CalcRulesManager();
		Dictionary<Str, CalcVarBase> myVariables = new Dictionary<Str, CalcVarBase>();
		Dictionary<Str, Dictionary<Str, CalcVarBase>> myVariablesByTags = new Dictionary<Str, Dictionary<Str, CalcVarBase>>();

		/// <summary>
		/// This one shared list is returned for every tag with no variables.
		/// </summary>
		private static List<CalcVarBase> emptyVariables = new List<CalcVarBase>();
		private static readonly Str stub = Str.create("stub");

		/// <summary>
		/// Stands in as the result variable for rules created without a target name.
		/// </summary>
		private CalcVarBase myStubVar = new CalcVarInt(stub, 0, 0, "");

		public LogicManager()
		{
		}

		private void addVariableByTag(Str tag, CalcVarBase calcVar)
		{
			Dictionary<Str, CalcVarBase> variablesForTag;

			if (myVariablesByTags.ContainsKey(tag))
			{
				variablesForTag = myVariablesByTags[tag];
			}
			else
			{
				variablesForTag = new Dictionary<Str, CalcVarBase>();
				myVariablesByTags.Add(tag, variablesForTag);
			}
			// Dictionary.Add throws if the tag already holds this name, but the add methods only
			// reach here for names that are new.
			variablesForTag.Add(calcVar.getName(), calcVar);
		}

		public CalcVarBase addVariableInt(Str name, Str tag, int value, string range = "")
		{
			log.i("blue", "LogicManager", "Add var: " + name);
			CalcVarBase calcVar;
			// When the name exists, the old variable is returned and the new value, range and tag
			// are ignored.
			myVariables.TryGetValue(name, out calcVar);
			if (calcVar == null)
			{
				calcVar = new CalcVarInt(name, value, value, range);
				myVariables.Add(name, calcVar);
				addVariableByTag(tag, calcVar);
			}
			return calcVar;
		}

		public CalcVarBase addVariableFloat(Str name, Str tag, float value, string range = "")
		{
			log.i("blue", "LogicManager", "Add var: " + name);
			CalcVarBase calcVar;
			myVariables.TryGetValue(name, out calcVar);
			if (calcVar == null)
			{
				calcVar = new CalcVarFloat(name, value, value, range);
				myVariables.Add(name, calcVar);
				addVariableByTag(tag, calcVar);
			}
			return calcVar;
		}

		public void setVariableValue(Str name, int value)
		{
			// The indexer throws KeyNotFoundException for unknown names, unlike getVariable's
			// VariableNotFoundException.
			myVariables[name].setValue(value);
		}

		public void setVariableValue(Str name, float value)
		{
			myVariables[name].setValue(value);
		}

		public System.IComparable getVariableDefaultValue(Str name)
		{
			return getVariable(name).getDefaultValue();
		}

		public System.IComparable getVariableValue(Str name)
		{
			return getVariable(name).getValue();
		}

		public CalcVarBase tryGetVariable(Str name)
		{
			CalcVarBase result = null;
			myVariables.TryGetValue(name, out result);

			return result;
		}

		public CalcVarBase getVariable(Str name)
		{
			if (!myVariables.ContainsKey(name))
			{
				throw new VariableNotFoundException(name);
			}
			return myVariables[name];
		}

		public List<CalcVarBase> getVariables()
		{
			// Returns a new list, so the caller may change it without touching the registry.
			List<CalcVarBase> result = new List<CalcVarBase>(myVariables.Values);
			return result;
		}

		public List<CalcVarBase> getVariables(Str tag)
		{
			Dictionary<Str, CalcVarBase> variablesForTag = null;
			myVariablesByTags.TryGetValue(tag, out variablesForTag);
			if (variablesForTag != null)
			{
				List<CalcVarBase> result = new List<CalcVarBase>(variablesForTag.Values);
				return result;
			}
			else
			{
				return emptyVariables;
			}
		}

		/// <summary>
		/// Each name is resolved through getVariable, so an unknown target or source name throws
		/// VariableNotFoundException.
		/// </summary>
		public CalcRule addRule(Str name, Str[] srcVars, Str targetVarName = null)
		{
			CalcVarBase resultVar = myStubVar;

			if (targetVarName != null)
			{
				resultVar = getVariable(targetVarName);
			}
			CalcRule rule = new CalcRule(name, myCalcManager, resultVar);

			foreach (Str srcVarName in srcVars)
			{
				rule.addSourceValue(getVariable(srcVarName));
			}
			return rule;
		}

		/// <summary>
		/// Sources are taken as given, and only the target is looked up by name, with the stub as
		/// fallback.
		/// </summary>
		public CalcRule addRule(Str name, CalcVarBase[] srcVars, Str targetVarName = null)
		{
			CalcVarBase resultVar = myStubVar;

			if (targetVarName != null)
			{
				resultVar = getVariable(targetVarName);
			}
			CalcRule rule = new CalcRule(name, myCalcManager, resultVar);

			foreach (CalcVarBase srcVar in srcVars)
			{
				rule.addSourceValue(srcVar);
			}
			return rule;
		}

		public CalcRule addRule(Str name, CalcVarBase[] srcVars, CalcVarBase targetVar)
		{
			// The target is used directly, so a null here is passed through rather than replaced
			// by the stub.
			CalcRule rule = new CalcRule(name, myCalcManager, targetVar);

			foreach (CalcVarBase srcVar in srcVars)
			{
				rule.addSourceValue(srcVar);
			}
			return rule;
		}

		public void _tick()
		{
			// Delegates to the shared rules manager that every rule from addRule was created with.
			myCalcManager.calculate();
		}

		public bool isIdle()
		{
			return myCalcManager.isIdle();
		}
	} // class LogicManager
}
