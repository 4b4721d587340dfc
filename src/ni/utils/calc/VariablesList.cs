/*
 * Keeps a list of named values in which adding a name replaces any earlier entry with that name.
 * The list is stored as keys of a JSON object. serialize writes each value as an int, and
 * unSerialize walks node keys by index until none is left.
 */
using System;
using System.Collections.Generic;
using ni.serialization;
using ni.utils.str;
using ni.utils.math;

namespace ni.utils.calc
{
	public class VariablesList : ISerializable
	{
		public delegate void DelegateProcessVariable(Variable variable);
		
		private List<Variable>  myVariablesList = new List<Variable>();
		
		public VariablesList ()
		{
		}
		
		public List<Variable> getVariablesList()
		{
			return myVariablesList;
		}
		
		public void serialize (JsonSerializer serializer)
		{
			forEach(delegate(Variable variable){
				serializer.add (variable.getName().String, TypeConvert.asInt(variable.getValue()));
			});
		}

		public void unSerialize (JsonSerializer serializer)
		{
			int i = 0;
			while (true) {
				string key = serializer.getNodeKey(i);
				if(key == null)
				{
					break;
				}
				addVariable(new Variable(Str.create(key), (IComparable)serializer.getValue(key)));
				i++;
			}
		}
		
		public void forEach(DelegateProcessVariable delegateProcessVariable)
		{
			foreach(Variable variable in myVariablesList)
			{
				delegateProcessVariable(variable);
			}
		}
		
		
		public IComparable getVariableValue(Str name)
		{
			IComparable res = null;
			// Scans the whole list and keeps the last match. Returns null when no name matches.
			// Names are compared with Str's == operator.
			myVariablesList.ForEach(delegate(Variable variable) {
				if(variable.getName() == name)
				{
					res = variable.getValue();
				}
			});
			return res;
		}
		
		public void addVariable(Variable item)
		{
			removeVariable(item.getName());
			myVariablesList.Add(item);
		}
		
		public void removeVariable(Str name)
		{
			// Returning right after Remove stops the foreach from continuing over the changed
			// list, so only the first match is removed.
			foreach(Variable variable in myVariablesList)
			{
				if(name == variable.getName())
				{
					myVariablesList.Remove(variable);
					return;
				}
			}
		}
	}
}
