/*
 * The "var" command declares a script variable. Its value is kept as a string, read as a float or
 * as a bool, and stored again by the setValue overloads; a separate object slot holds references
 * such as game objects. On execute it treats its own value as a variable name and copies that
 * variable's value and object when one exists, then registers itself in the script.
 */
using ni.manuscript;
using ni.serialization;
using ni.utils.math;

namespace ni.manuscript.expressions
{
	public class VarExpression : BaseExpression
	{
		private string myName;
		private string myValue;
        private object myObjectValue;

		public VarExpression() : base("var")
		{
		}

		public override IManuscriptExpression create()
		{
			return new VarExpression();
		}

		public string getName()
		{
			return myName;
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("name", myName);
			if (!string.IsNullOrEmpty(myValue))
				serializer.add("value", myValue);
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			// A missing name becomes "<noname>", so several unnamed vars collide and only the
			// first one is stored.
			myName = serializer.getString("name", "<noname>");
			myValue = serializer.getString("value", string.Empty);
            base.unSerialize(serializer);
		}

		public float getValueAsFloat()
		{
			return NIMathUtils.ParseToFloat(myValue);
		}

        public object getValueAsObject()
        {
            return myObjectValue;
        }

		public bool getValueAsBool()
		{
			// Only the exact string "true" counts; "True" or "1" read as false.
			return myValue == "true";
		}

		public void setValue(string value)
		{
			myValue = value;
		}

		public void setValue(float value)
		{
			myValue = value.ToString();
		}

		public void setValue(bool value)
		{
			if(value)
				myValue = "true";
			else
				myValue = "false";
		}		

        public void setObjectValue(object value)
        {
			myObjectValue = value;
        }
		
		public string getValue()
		{
			return myValue;
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			// If no variable has that name, getVar returns a temporary holding the value itself,
			// so the string is unchanged but the object slot becomes null. For example, value "y"
			// with y = "5" becomes "5", while value "5" with no variable named "5" stays "5".
			VarExpression otherVar = script.getVar(myValue);
			if (otherVar != null)
			{
				setValue(otherVar.getValue());
                setObjectValue(otherVar.getValueAsObject());
			}
			script.addVar(this);
			return true;
		}
	}
}
