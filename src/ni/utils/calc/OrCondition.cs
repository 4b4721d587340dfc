/*
 * Combines child conditions with logical OR: check returns true at the first child that passes,
 * and false when there are no children or all of them fail. startListen and stopListen are
 * forwarded to every child. serialize writes op "OR" and a conditions array. On load, each item of
 * that array is rebuilt through the condition factory.
 */
using System;
using System.Collections.Generic;
using ni.serialization;
using ni.game.logic;

namespace ni.utils.calc
{
	public class OrCondition : ICalcCondition, ISerializable
	{
		private LogicManager myLogicManager;
		
		private List<ICalcCondition> myConditions = new List<ICalcCondition>();
		
		public OrCondition (LogicManager logicManager)
		{
			myLogicManager = logicManager;
		}
		
		public void addCondition (ICalcCondition condition)
		{
			myConditions.Add (condition);
		}
		
		public string getOp ()
		{
			return "OR";
		}
		
		
		public void startListen (DelegateVarChanged varChanged)
		{
			for (int i = 0; i < myConditions.Count; i++) {
				myConditions[i].startListen(varChanged);
			}
		}
		
		public void stopListen ()
		{
			for (int i = 0; i < myConditions.Count; i++) {
				myConditions[i].stopListen();
			}
		}
		
		/// <summary>
		/// The combination has no variable or value of its own, so both getters return null.
		/// </summary>
		public CalcVarBase getCalcVar ()
		{
			return null;
		}
		
		public IComparable getValue ()
		{
			return null;
		}
		
		public bool check ()
		{
			for (int i = 0; i < myConditions.Count; i++) {
				if(myConditions[i].check())
				{
					return true;
				}
			}
			
			return false;
		}
		
		public void serialize (JsonSerializer serializer)
		{
						
			serializer.add ("op", "OR");
			JsonSerializer.Array jsArray = serializer.addArray ("conditions", null);
			for (int i = 0; i < myConditions.Count; i++) {
				myConditions[i].serialize (jsArray.addItem());
			}
		}
		
		/// <summary>
		/// Each item's op picks the concrete condition, which then reads its own fields. A missing
		/// array leaves the list unchanged. Loaded items are appended after any conditions already
		/// held.
		/// </summary>
		public void unSerialize (JsonSerializer serializer)
		{
			JsonSerializer.Array jsArray = serializer.getArray("conditions");
			if(jsArray != null)
			{
				for (int i = 0; i < jsArray.size(); i++) {
					JsonSerializer jsCond = jsArray.getItem(i);
					// An item without an op passes an empty string, which the factory rejects with
					// ArgumentException.
					ICalcCondition cond = CalcConditionFabric.create (myLogicManager, jsCond.getString ("op", string.Empty));
					cond.unSerialize (jsCond);
					addCondition(cond);
				}
			}
		}
	}
}
