/*
 * Collects new and changed rules and evaluates them in one batch through calculate.
 */
using System.Collections;
using ni.utils.str;
using ni.utils.debug;

namespace ni.utils.calc
{
	public class CalcRulesManager
	{
		public ArrayList myRulesToCalculate = new ArrayList();
		public ArrayList myNewRules = new ArrayList();
		
		public void addNewRule (CalcRule rule)
		{
			myNewRules.Add (rule);
		}
		
		public void ruleToCalculate(CalcRule rule)
		{
			// Only an immediate repeat of the last queued rule is skipped; the same rule further
			// back in the list can still be queued twice.
			if(myRulesToCalculate.Count > 0 && myRulesToCalculate[myRulesToCalculate.Count-1] == rule)
			{
				return;
			}
			
			myRulesToCalculate.Add(rule);
		}
		
		public bool isIdle()
		{
			return myNewRules.Count == 0 && myRulesToCalculate.Count == 0;
		}
		
		public int calculate()
		{
			// Every new rule is queued through its own markToCalculate before the batch runs.
			foreach (CalcRule rule in myNewRules) {
				rule.markToCalculate ();
			}
			
			int n = myRulesToCalculate.Count;
			if(n == 0)
			{
				return 0;
			}
			
			// Runs the queued rules newest first, then clears both lists and returns how many were
			// queued, e.g. 3.
			for (int i = n-1; i >= 0; i--)
			{
				CalcRule rule = (CalcRule) myRulesToCalculate[i];
				if (rule != null)
					rule.calculate ();
			}
			
			myRulesToCalculate.Clear();
			myNewRules.Clear ();
			
			return n;
		}
	}
}
