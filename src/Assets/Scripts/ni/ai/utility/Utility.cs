using ni.utils.math;
using UnityEngine;

namespace ni.ai.utility {

	//IMPORTANT: be careful that this class mutable - if you put object of this type in
	//container (Dictionary for example) and change field via prop - container's element
	//will also change! be careful - for example on second enum and next modify - `value` in enum will
	//become that new-second enum (the same element!).

	//WARN: be careful with implements - it IS NOT THE SAME which abo fields are included in hash code
	//and what is an actual fields!

	public class Utility : System.IEquatable<Utility>, System.IComparable<Utility> {
		private float myValue;
		private float myWeight;
		private float myCombined;
		private bool myNeedUpdate;

		public Utility(float value = 0) {
			// Value and weight are always clamped to 0..1.
			myValue = value < 0 ? 0 : (value > 1 ? 1 : value);
			// Weight 1, so Combined equals Value.
			myWeight = 1;
			myNeedUpdate = true;
		}

		public Utility(float value, float weight)
		{
			myValue = value < 0 ? 0 : (value > 1 ? 1 : value);
			myWeight = weight < 0 ? 0 : (weight > 1 ? 1 : weight);
			myNeedUpdate = true;
		}

		public float Value
		{
			get
			{
				return myValue;
			}
			set
			{
				float v = value < 0 ? 0 : (value > 1 ? 1 : value);
				// Only a real change after clamping marks Combined stale, so setting 1.5 on a
				// value of 1 keeps the cache.
				if (v != myValue)
				{
					myNeedUpdate = true;
				}
				myValue = v;
			}
		}

		public float Weight
		{
			get
			{
				return myWeight;
			}
			set
			{
				float v = value < 0 ? 0 : (value > 1 ? 1 : value);
				if (v != myWeight)
				{
					myNeedUpdate = true;
				}
				myWeight = v;
			}
		}

		public float Combined
		{
			get
			{
				if (myNeedUpdate)
				{
					// Cached product. Example: value 0.5, weight 0.4 gives 0.2.
					myCombined = Value * Weight;
					myNeedUpdate = false;
				}
				return myCombined;
			}
		}

		public bool IsZero
		{
			get
			{
				return NIMathUtils.zero(Combined);
			}
		}
		
		public bool IsOne
		{
			get
			{
				return Combined.equal(1.0f);
			}
		}
		
		//IEquatable methods
		public bool Equals(Utility other)
		{
			// Equality compares Value and Weight with tolerance, not Combined.
			return Value.equal(other.Value) && Weight.equal(other.Weight);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			Utility p = (Utility)obj;
			return Equals(p);
		}

		public override int GetHashCode()
		{
			return Combined.GetHashCode();
		}

		//IComparable methods
		public int CompareTo(Utility other)
		{
			// Ordering uses Combined only. So 0.5/0.4 and 0.4/0.5 compare as 0 yet are not ==.
			return Combined.CompareTo(other.Combined);
		}

		//implicit conversions

		public static implicit operator Utility(float a)
		{
			// A float becomes a Utility with weight 1, clamped: 1.5f gives Value 1.
			return new Utility(a);
		}

		//operators

		public static bool operator ==(Utility a, Utility b)
		{
			// Two nulls are equal; one null and one instance are not.
			if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
				return object.ReferenceEquals(a, b);
			return a.Value.equal(b.Value) && a.Weight.equal(b.Weight);
		}

		public static bool operator !=(Utility a, Utility b)
		{
			if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
				return !object.ReferenceEquals(a, b);
			return NIMathUtils.notEqual(a.Value, b.Value) || NIMathUtils.notEqual(a.Weight, b.Weight);
		}

		public static bool operator >(Utility a, Utility b)
		{
			return a.Combined > b.Combined;
		}

		public static bool operator <(Utility a, Utility b)
		{
			return a.Combined < b.Combined;
		}

		public static bool operator >=(Utility a, Utility b)
		{
			return a.Combined >= b.Combined;
		}

		public static bool operator <=(Utility a, Utility b)
		{
			return a.Combined <= b.Combined;
		}

		public override string ToString()
		{
			return string.Format("[Utility: Value={0}, Weight={1}, Combined={2}]", Value, Weight, Combined);
		}
	}
}
