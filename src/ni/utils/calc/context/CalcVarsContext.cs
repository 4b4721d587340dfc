/*
 * Holds named calculation variables and per-action lists of operations loaded from a JSON "vars"
 * array. "newvar" entries create variables, and other entries become Set or Increment operations
 * keyed by their action tag. commit and rollback run one action's operations in list order.
 * getVariable looks in this context's own variables, then in the parent context. After that it
 * falls back to the global logic manager, or, in a test facade, to a locally cached float copy of
 * the internal context's variable. createTestFacade replays the stored JSON, so unSerialize must
 * have run first.
 */
using System;
using System.Collections.Generic;
using ni.utils.str;
using ni.utils.math;
using ni.serialization;

namespace ni.utils.calc.context
{
	public class CalcVarsContext : ICalcVarContext, ISerializable
	{
		/// <summary>
		/// Name given to every throwaway variable that holds an intermediate expression result.
		/// </summary>
		private static readonly Str strTemp = Str.create("temp");
		
		private ICalcVarContext myParentContext;
		private Dictionary<Str, CalcVarBase> myVars = new Dictionary<Str, CalcVarBase>();
		private Dictionary<Str, List<CalcVarOperation>> myOperations = new Dictionary<Str, List<CalcVarOperation>>();
		
		private JsonSerializer myJsonSerializer;
		/// <summary>
		/// Set only for facades made by createTestFacade, which also points myInternalContext at
		/// the context being copied.
		/// </summary>
		private bool myIsTestFacade;
		private ICalcVarContext myInternalContext;
		
		public CalcVarsContext(ICalcVarContext parentContext = null, bool isTestFacade = false)
		{
			myParentContext = parentContext;
			myIsTestFacade = isTestFacade;
		}
		
		public ICalcVarContext getParentContext()
		{
			return myParentContext;
		}
		
		public ICalcVarContext createTestFacade(ICalcVarContext parentContext)
		{
			CalcVarsContext res = new CalcVarsContext(parentContext, true);
			res.myInternalContext = this;
			// Replays the same JSON so the facade builds its own variables and operations, with
			// every operation target resolved through the facade.
			res.unSerialize(myJsonSerializer);
			return res;
		}
		
		public void addVariable(CalcVarBase calcVar)
		{
			// Dictionary.Add throws ArgumentException when a variable with the same name was
			// already added.
			myVars.Add(calcVar.getName(), calcVar);
		}

		public void commit (Str actionTag)
		{
			if(myOperations.ContainsKey(actionTag))
			{
				List<CalcVarOperation> operations = myOperations[actionTag];
				for (int i = 0; i < operations.Count; i++) {
					operations [i].commit ();
				}
			}
		}
		
		public void rollback (Str actionTag)
		{
			if(myOperations.ContainsKey(actionTag))
			{
				List<CalcVarOperation> operations = myOperations[actionTag];
				// Runs in the same order as commit, not in reverse; only Increment operations undo
				// anything.
				for (int i = 0; i < operations.Count; i++) {
					operations [i].rollback ();
				}
			}
		}
		
		public List<CalcVarOperation> getOperations (Str actionTag)
		{
			if(myOperations.ContainsKey(actionTag))
			{
				return myOperations[actionTag];
			}
			
			// An unknown tag yields a fresh empty list, so adding to it does not register any
			// operation.
			return new List<CalcVarOperation>();
		}
		
		public CalcVarBase getVariable (Str name)
		{
			CalcVarBase res;
			myVars.TryGetValue(name, out res);
			if(res == null && myParentContext != null)
			{
				res = myParentContext.getVariable(name);
			}
			if(res == null)
			{
				if(myIsTestFacade)
				{
					res = myInternalContext.getVariable(name);
					res = new CalcVarFloat(name, TypeConvert.asFloat(res.getValue()), TypeConvert.asFloat(res.getDefaultValue()), string.Empty);
					myVars.Add(name, res);
				} else {
					res = Core.logicManager.tryGetVariable(name);
				}
			}
			
			return res;
		}
		
		/// <summary>
		/// Builds the value expression for one operation entry and appends the operation to its
		/// action's list. The stages wrap in a fixed order: value, linkMul, tempMul, tempAdd, the
		/// not_negative guard, then max. For example, value 2 with a linkMul variable of 3 and a
		/// tempAdd variable of 1 yields 2*3+1 = 7 before the guards.
		/// </summary>
		private void unSerialize (Str tag, JsonSerializer child)
		{
			CalcVarBase value = CalcVarBase.createFromStringValue(strTemp, child.getString("value", string.Empty));
			// Every stage writes into its own fresh temp float variable, so no two stages share a
			// result holder.
			Expression exp = new AssignmentExpression(new CalcVarFloat(strTemp, 0.0f, 0.0f, string.Empty), new VariableExpression(value));
			//part mul
			Str linkMul = child.getStr ("linkMul");
			if(StringUtils.isValidString(linkMul.String))
			{
				// Multiplier and addend variables are resolved here, at load time, through this
				// context's lookup chain; their values are read only when the expression is
				// calculated.
				CalcVarBase temp = this.getVariable (linkMul);
				exp = new MulExpression(new CalcVarFloat(strTemp, 0.0f, 0.0f, string.Empty), exp, new VariableExpression(temp));
			}
			//part temp mul
			Str tempMul = child.getStr ("tempMul");
			if(StringUtils.isValidString(tempMul.String))
			{
				CalcVarBase temp = this.getVariable (tempMul);
				exp = new MulExpression(new CalcVarFloat(strTemp, 0.0f, 0.0f, string.Empty), exp, new VariableExpression(temp));
			}
			//part temp add
			Str tempAdd = child.getStr ("tempAdd");
			if(StringUtils.isValidString(tempAdd.String))
			{
				CalcVarBase temp = this.getVariable (tempAdd);
				exp = new AddExpression(new CalcVarFloat(strTemp, 0.0f, 0.0f, string.Empty), exp, new VariableExpression(temp));
			}
			//part guard
			string guard = child.getString("guard", string.Empty);
			if(StringUtils.isValidString(guard))
			{
				// Only "not_negative" is recognised; any other guard string is ignored.
				if(guard == "not_negative")
				{
					exp = new GuardNotNegativeExpression(new CalcVarFloat(strTemp, 0.0f, 0.0f, string.Empty), exp);
				}
			}
			//part guard max value
			if(child.hasKey("max"))
			{
				// The max limit is taken from the JSON once and held in a constant float variable.
				exp = new GuardMaxValueExpression(new CalcVarFloat(strTemp, 0.0f, 0.0f, string.Empty), exp, new VariableExpression(new CalcVarFloat(strTemp, child.getFloat("max", 0.0f), 0.0f, string.Empty)));
			}
			
			List<CalcVarOperation> operations;
			if(myOperations.ContainsKey(tag))
			{
				operations = myOperations[tag];
			} else {
				operations = new List<CalcVarOperation>();
				myOperations.Add(tag, operations);
			}
			// Only "set" and "add" create operations. Any other op leaves the tag registered with
			// its list unchanged.
			string op = child.getString ("op", string.Empty);
			if(op == "set")
			{
				operations.Add (new CalcVarOperation.Set(getVariable(child.getStr ("var")), exp));
			} else if(op == "add")
			{
				operations.Add (new CalcVarOperation.Increment(getVariable(child.getStr ("var")), exp));
			}
		}
		
		public void unSerialize (JsonSerializer serializer)
		{
			// Kept so that createTestFacade can replay the same data later.
			myJsonSerializer = serializer;
			
			JsonSerializer.Array jsAct = serializer.getArray("vars");
			
			if(jsAct != null)
			{
				for (int i = 0; i < jsAct.size(); i++) {
					JsonSerializer child = jsAct.getItem(i);
					// Entries are processed in array order, so an operation can use a "newvar"
					// variable only if that entry came earlier; otherwise the name must resolve
					// through the parent or the fallback.
					if(child.getString("action", String.Empty) == "newvar")
					{
						addVariable(CalcVarBase.createFromStringValue(child.getStr ("var"), child.getString ("value", string.Empty)));
					} else {
						unSerialize(child.getStr("action"), child);
					}
				}
			}
		}

		public void serialize (JsonSerializer serializer)
		{
		}
	}
}
