/*
 * Links a target variable to source variables so that a change in a source queues the rule with
 * its manager, which later writes the computed value into the target. Construction registers the
 * rule as new. addSourceValue subscribes the rule to a source and queues it. removeRule detaches
 * it from the target, from every source and from both manager queues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ni.utils.str;

namespace ni.utils.calc
{

	public class CalcRule
	{
		public delegate IComparable DelegateCalcFunction();
		
		/// <summary>
		/// Shared by all rules, so every name gets a distinct numeric suffix, e.g. "hp #0" and then
		/// "hp #1".
		/// </summary>
		private static int RULE_COUNTER = 0;
		
		private Str                 myName;
		private CalcRulesManager    myCalcRulesManager;
		private CalcVarBase         myTargetVar;
		private List<CalcVarBase>   mySourceValues = new List<CalcVarBase>();
		
		private bool                myMarkLock;
		
		public DelegateCalcFunction delegateCalcFunction;
		
		public CalcRule(Str name, CalcRulesManager manager, CalcVarBase targetVar)
		{
			myName              = Str.create(name.String + " #" + (RULE_COUNTER++));
			myCalcRulesManager  = manager;
			myTargetVar         = targetVar;
			
			myCalcRulesManager.addNewRule(this);
		}
		
		public Str getName()
		{
			return myName;
		}
		
		public void removeRule()
		{
			myTargetVar.removeRule (this);
					
			// The list is swapped out before the loop, so calls made while detaching cannot change
			// the list being iterated.
			List<CalcVarBase>	sourceValues = mySourceValues;
			mySourceValues = new List<CalcVarBase>();
			foreach(CalcVarBase var in sourceValues)
			{
				var.removeRule(this);
			}
			
			ArrayList rules = myCalcRulesManager.myNewRules;
			// Walks backwards so RemoveAt does not shift entries that have not been checked yet.
			// Every occurrence is removed, because a queue can hold the same rule more than once.
			for (int i = rules.Count - 1; i >= 0; i--)
				if (rules[i] == this)
					rules.RemoveAt (i);
			
			rules = myCalcRulesManager.myRulesToCalculate;
			for (int i = rules.Count - 1; i >= 0; i--)
				if (rules[i] == this)
					rules.RemoveAt (i);
		}
		
		public void addSourceValue(CalcVarBase sourceValue)
		{
			sourceValue.addRule (this);
			mySourceValues.Add(sourceValue);
			
			markToCalculate();
		}
		
		public void removeSourceValue(CalcVarBase sourceValue)
		{
			sourceValue.removeRule (this);
			mySourceValues.Remove(sourceValue);
		}
		
		public List<CalcVarBase> getSourceValues()
		{
			return mySourceValues;
		}
		
		public void markToCalculate()
		{
			// Guards against re-entry: if promoteChange leads back to this rule, the nested call
			// returns at once instead of recursing.
			if(myMarkLock)
			{
				return;
			}
			myMarkLock = true;
			
			myTargetVar.promoteChange();
			
			myCalcRulesManager.ruleToCalculate(this);
			
			myMarkLock = false;
		}
		
		public void calculate()
		{
			myTargetVar._setValue (calcFunction());
		}
		
		/// <summary>
		/// With no delegate, the target's current value is returned, so calculate writes the
		/// target's own value back into it.
		/// </summary>
		public IComparable calcFunction()
		{
			if(delegateCalcFunction != null)
			{
				return delegateCalcFunction();
			}
			
			return myTargetVar.getValue();
		}
	}
}
