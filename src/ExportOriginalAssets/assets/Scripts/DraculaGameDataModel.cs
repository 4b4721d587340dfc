/*
 * Registers six integer variables, each starting at zero, once the base `DataModel` has finished
 * unserializing. Three go to `Core.globalLogicManager` and three to `Core.logicManager`. The value
 * listener has an empty body, so calls to it change nothing.
 */
namespace dracula
{
	using System;
	using ni;
	using ni.core;
	using ni.serialization;
	using ni.utils.calc;
	using ni.utils.str;
	using IComparable = System.IComparable;

	public class DraculaGameDataModel : DataModel
	{
		public DraculaGameDataModel()
		{
		}

		public void setValueListener(CalcVarBase calcVar, IComparable oldValue, IComparable newValue)
		{
		}

		public override void unSerialize(JsonSerializer serializer)
		{
			base.unSerialize(serializer);
			// Only the level number, gameplay mode index and extra mode flag use the global
			// manager. The three lastLevel stars and time values go to `Core.logicManager`.
			Core.globalLogicManager.addVariableInt(Str.create("lastLevelNum"), Str.Empty, 0, string.Empty);
			Core.logicManager.addVariableInt(Str.create("lastLevelStars"), Str.Empty, 0, string.Empty);
			Core.logicManager.addVariableInt(Str.create("lastLevelTime"), Str.Empty, 0, string.Empty);
			Core.logicManager.addVariableInt(Str.create("lastLevelBestTime"), Str.Empty, 0, string.Empty);
			Core.globalLogicManager.addVariableInt(Str.create("gameplayModeIndex"), Str.Empty, 0, string.Empty);
			Core.globalLogicManager.addVariableInt(Str.create("extraModeFlag"), Str.Empty, 0, string.Empty);
		}
	}
}
