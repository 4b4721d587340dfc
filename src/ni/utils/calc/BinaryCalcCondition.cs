/*
 * Compares one logic-manager variable against a value, with the comparison itself left to
 * subclasses in check(). The variable is either given to the first constructor or found by name
 * through getCalcVar after unSerialize has cleared it. startListen attaches one value listener to
 * that variable, which passes this condition to the callback on each change, and stopListen
 * detaches it. serialize writes op, var and value.
 */
using System;
using ni.game.logic;
using ni.serialization;
using ni.utils.str;

namespace ni.utils.calc
{
	// a condition on one variable of the logic manager and a value: {"op": ">=", "var": "gold", "value": 100}
	public abstract class BinaryCalcCondition : ICalcCondition
	{
		private LogicManager myLogicManager;
		private string myOp;
		private Str myVarName;
		private CalcVarBase myCalcVar;
		private IComparable myValue;

		/// <summary>
		/// The variable a listener is attached to, and the id that addValueListener returned for
		/// it; myListenedVar is null when no listener is attached.
		/// </summary>
		private CalcVarBase myListenedVar;
		private ulong myListenerId;

		public BinaryCalcCondition(LogicManager logicManager, CalcVarBase var, IComparable value, string op)
		{
			myLogicManager = logicManager;
			myCalcVar = var;
			myVarName = var.getName();
			myValue = value;
			myOp = op;
		}

		public BinaryCalcCondition(LogicManager logicManager, string op)
		{
			myLogicManager = logicManager;
			myOp = op;
		}

		public abstract bool check();

		public string getOp()
		{
			return myOp;
		}

		// the variable is looked up when first needed: a trigger may be read before the level declares it
		public CalcVarBase getCalcVar()
		{
			if (myCalcVar == null)
			{
				myCalcVar = myLogicManager.getVariable(myVarName);
			}
			return myCalcVar;
		}

		public IComparable getValue()
		{
			return myValue;
		}

		public void startListen(DelegateVarChanged varChanged)
		{
			// Detaching first keeps a repeated startListen from leaving an earlier listener behind
			// on the old variable.
			stopListen();
			myListenedVar = getCalcVar();
			myListenerId = myListenedVar.addValueListener(delegate(CalcVarBase calcVar, IComparable oldValue, IComparable newValue)
			{
				varChanged(this);
			});
		}

		public void stopListen()
		{
			if (myListenedVar != null)
			{
				myListenedVar.removeValueListener(myListenerId);
				myListenedVar = null;
			}
		}

		public void serialize(JsonSerializer serializer)
		{
			serializer.add("op", myOp);
			serializer.add("var", myVarName);
			serializer.add("value", myValue);
		}

		public void unSerialize(JsonSerializer serializer)
		{
			myVarName = serializer.getStr("var");
			// Cleared so that the next getCalcVar looks the new name up.
			myCalcVar = null;
			myValue = serializer.getFloat("value", 0);
		}
	}
}
