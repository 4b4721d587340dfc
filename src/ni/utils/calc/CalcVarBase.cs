using System;
using System.Collections.Generic;
using ni.utils.math;
using ni.utils.str;

namespace ni.utils.calc
{
	// a named game variable (a resource, a time, a counter): its value and default value, an optional range
	// that clamps the value ("min..max", either side may be left empty), the listeners told of every change
	// and the calc rules that take it as a source
	public abstract class CalcVarBase
	{
		public delegate void SetValueListener(CalcVarBase calcVar, IComparable oldValue, IComparable newValue);

		private Str myName;
		private bool myHasMin;
		private bool myHasMax;
		private double myMin;
		private double myMax;

		private List<CalcRule> myRules = new List<CalcRule>();
		private List<KeyValuePair<ulong, SetValueListener>> myListeners = new List<KeyValuePair<ulong, SetValueListener>>();
		private ulong myListenerCounter;

		protected CalcVarBase(Str name, string range)
		{
			myName = name;
			parseRange(range == null ? string.Empty : range);
		}

		public Str getName()
		{
			return myName;
		}

		public abstract IComparable getValue();

		public abstract IComparable getDefaultValue();

		// the value in the variable's own type, clamped to its range
		protected abstract IComparable convert(double value);

		protected abstract void storeValue(IComparable value);

		public void setValue(object value)
		{
			if (_setValue(convert(TypeConvert.asDouble(value))))
			{
				promoteChange();
			}
		}

		public void setDefaultValue()
		{
			setValue(getDefaultValue());
		}

		public void inc(object value)
		{
			setValue(TypeConvert.asDouble(getValue()) + TypeConvert.asDouble(value));
		}

		public void dec(object value)
		{
			setValue(TypeConvert.asDouble(getValue()) - TypeConvert.asDouble(value));
		}

		public void mul(object value)
		{
			setValue(TypeConvert.asDouble(getValue()) * TypeConvert.asDouble(value));
		}

		// sets the value without marking the rules (a rule computing this variable calls it); true if it changed
		public bool _setValue(IComparable value)
		{
			IComparable newValue = convert(TypeConvert.asDouble(value));
			IComparable oldValue = getValue();
			if (oldValue.CompareTo(newValue) == 0)
			{
				return false;
			}

			storeValue(newValue);
			fireValueChanged(oldValue, newValue);
			return true;
		}

		// the rules that take this variable as a source must be calculated again
		public void promoteChange()
		{
			CalcRule[] rules = myRules.ToArray();
			for (int i = 0; i < rules.Length; i++)
			{
				rules[i].markToCalculate();
			}
		}

		public void addRule(CalcRule rule)
		{
			if (!myRules.Contains(rule))
			{
				myRules.Add(rule);
			}
		}

		public void removeRule(CalcRule rule)
		{
			myRules.Remove(rule);
		}

		public ulong addValueListener(SetValueListener listener)
		{
			ulong id = ++myListenerCounter;
			myListeners.Add(new KeyValuePair<ulong, SetValueListener>(id, listener));
			return id;
		}

		public void removeValueListener(ulong listenerId)
		{
			for (int i = myListeners.Count - 1; i >= 0; i--)
			{
				if (myListeners[i].Key == listenerId)
				{
					myListeners.RemoveAt(i);
					return;
				}
			}
		}

		private void fireValueChanged(IComparable oldValue, IComparable newValue)
		{
			if (myListeners.Count == 0)
			{
				return;
			}

			KeyValuePair<ulong, SetValueListener>[] listeners = myListeners.ToArray();
			for (int i = 0; i < listeners.Length; i++)
			{
				listeners[i].Value(this, oldValue, newValue);
			}
		}

		protected double clamp(double value)
		{
			if (myHasMin && value < myMin)
			{
				value = myMin;
			}
			if (myHasMax && value > myMax)
			{
				value = myMax;
			}
			return value;
		}

		private void parseRange(string range)
		{
			string text = range.Trim().TrimStart('[', '(').TrimEnd(']', ')');
			if (text.Length == 0)
			{
				return;
			}

			string separator = text.Contains("..") ? ".." : text.Contains(";") ? ";" : ",";
			string[] parts = text.Split(new string[] { separator }, StringSplitOptions.None);
			if (parts.Length != 2)
			{
				throw new ArgumentException("Wrong range of variable " + myName + ": " + range);
			}

			myHasMin = NIMathUtils.TryParse(parts[0].Trim(), out myMin);
			myHasMax = NIMathUtils.TryParse(parts[1].Trim(), out myMax);
		}

		// an int variable for a whole number ("12"), a float one for any other ("0.5"); an empty text is 0
		public static CalcVarBase createFromStringValue(Str name, string value)
		{
			string text = value == null ? string.Empty : value.Trim();
			if (text.Length == 0)
			{
				return new CalcVarInt(name, 0, 0, string.Empty);
			}

			int intValue;
			if (text.IndexOf('.') == -1 && NIMathUtils.TryParse(text, out intValue))
			{
				return new CalcVarInt(name, intValue, intValue, string.Empty);
			}

			float floatValue;
			if (!NIMathUtils.TryParse(text, out floatValue))
			{
				throw new ArgumentException("Wrong value of variable " + name + ": " + value);
			}
			return new CalcVarFloat(name, floatValue, floatValue, string.Empty);
		}
	}
}
