/*
 * Loads one resource definition from JSON and registers it as a logic variable, float or int. It
 * also creates a second int variable that adds up every increase of the first one. A value
 * listener on the main variable feeds that counter.
 */
using ni.serialization;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;

namespace ni.game.gameresources
{
    public class GameResource: ISerializable
    {
        private Str myName;
        private Str myIcon;

        private CalcVarBase myCalcVar = null;
        private CalcVarBase myCalcVarIncremented = null;

        public GameResource()
        {
        }

        public void serialize(JsonSerializer serializer)
        {
            
        }

        /// <summary>
        /// Any type other than "float", including a missing one, produces an int variable. The
        /// counter is named from the created variable's name, so a resource "gold" gets
        /// "global.gold.incremented.counter".
        /// </summary>
        public void unSerialize(JsonSerializer serializer)
        {
            myName = serializer.getStr("name");
            myIcon = serializer.getStr("icon");

            var type = serializer.getStr("type");
            var range = serializer.getString("range", string.Empty);
            var logicManager = Core.logicManager;

            Str tagValue = serializer.getStr("tag");
            if(type == Str.create("float"))
            {
                myCalcVar = logicManager.addVariableFloat(myName, tagValue,
                    serializer.getFloat("default", 0), range);
            }
            else
            {
                myCalcVar = logicManager.addVariableInt(myName, tagValue,
                    serializer.getInt("default", 0), range);
            }

            myCalcVarIncremented = Core.logicManager.addVariableInt(Str.create("global." +
                   myCalcVar.getName().String + ".incremented.counter"), Str.create("clearAfterLevelLoading"), 0);

            // Resources named "workers" get no listener, so their counter stays at 0.
            if(myCalcVar.getName() != Str.create("workers"))
                myCalcVar.addValueListener(setValueListener);
        }

        /// <summary>
        /// Counts only increases. Going from 10 to 15 adds 5 to the counter, while going from 15 to
        /// 12 adds nothing.
        /// </summary>
        public void setValueListener(CalcVarBase calcVar, System.IComparable oldValue, System.IComparable newValue)
        {
            float _oldValue = TypeConvert.asFloat(oldValue);
            float _newValue = TypeConvert.asFloat(newValue);

            float data = _newValue - _oldValue;

            if(data > 0)
            {
                myCalcVarIncremented.inc((object) data);
            }
        }
        
        public Str getName()
        {
            return myName;
        }

        /// <summary>
        /// Falls back to the resource name when the icon string is not valid for
        /// StringUtils.isValidString.
        /// </summary>
        public Str getIcon()
        {
            if(StringUtils.isValidString(myIcon.String))
                return myIcon;

            return myName;
        }

        public CalcVarBase getValue()
        {
            return myCalcVar;
        }
    }
}
