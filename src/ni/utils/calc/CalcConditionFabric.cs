/*
 * Maps an operator string to a new condition object bound to the given logic manager. OrCondition
 * uses it to rebuild nested conditions loaded from JSON.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ni.game.logic;

namespace ni.utils.calc {
	public static class CalcConditionFabric
	{
		private static Dictionary<string, int> amo;

		
		public static ICalcCondition create(LogicManager logicManager, string op)
		{
			// Matching is exact and case-sensitive, so "and" or "> " falls through to the
			// exception below.
			switch (op) {
				case "AND":
				return new AndCondition(logicManager);
				
				case "OR":
				return new OrCondition(logicManager);
				
				case "=":
				return new EqualCalcCondition(logicManager);
				
				case "<>":
				return new NotEqualCalcCondition(logicManager);
				
				case ">=":
				return new MoreOrEqualCalcCondition(logicManager);

				case "<=":
				return new LessOrEqualCalcCondition(logicManager);

				case ">":
				return new MoreCalcCondition(logicManager);

				case "<":
				return new LessCalcCondition(logicManager);

			}
			
			// Any op not matched above, including an empty string, ends here instead of returning
			// null.
			throw new ArgumentException(op + " not supported");
		}
	}
}
