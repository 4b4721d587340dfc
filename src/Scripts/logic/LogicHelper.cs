	/*
	 * Static helpers that read level progress and the extra-mode flag. Progress lives in the user
	 * profile under boolean keys made of the current gameplay mode, "_COMPLETED_LEVEL_", "EXTRA_"
	 * in extra mode, and the level number. The extra-mode flag is the global logic variable
	 * extraModeFlag, stored as 1 or 0. Three-star times are read from a level file's "properties"
	 * block.
	 */
	using System;
	using UnityEngine;

	using ni.game.based;
	using ni.serialization;
	using ni.utils.calc;
	using ni.utils.math;
	using ni.utils.str;

namespace ni.game.logic
{
	public static class LogicHelper
	{
		public static readonly Str strExtraModeFlag = Str.create("extraModeFlag");
		public static readonly Str str_3stars_level_time = Str.create("3stars.level.time");

		public static void setExtraMode(bool mode)
		{
			// setVariableValue indexes the variable dictionary directly, so extraModeFlag must
			// already be registered or a KeyNotFoundException is thrown.
			Core.globalLogicManager.setVariableValue(strExtraModeFlag, mode ? 1 : 0);
		}

		public static bool isExtraModeAvailable()
		{
			// Requires the collector's edition, plus either debug and cheat modes together or
			// completion of the last standard level. With LevelsNumber 20, the key checked is
			// "<mode>_COMPLETED_LEVEL_20".
			bool result =	(SystemConstants.CollectorsEdition) &&
                            ((SystemConstants.DebugMode && SystemConstants.CheatMode) || 
                            Core.userProfile.getBool(Core.getCurrentGameplayMode() + "_COMPLETED_LEVEL_" + SystemConstants.LevelsNumber));
               
			return result;
		}

		public static bool isExtraMode()
		{
			bool result = false;

			// getVariableValue throws when the variable is not registered, so this check only
			// guards against a null value. Any nonzero parsed value counts as extra mode on.
			if (Core.globalLogicManager.getVariableValue(strExtraModeFlag) != null)
			{
				int value = 0;
				NIMathUtils.TryParse(Core.globalLogicManager.getVariableValue(strExtraModeFlag).ToString(), out value);
				result = value == 0 ? false : true;
			}
			return result;
		}


		// Uses in "only extra levels" mode
		public static int getFirstNotPassedExtraLevel()
		{
			// Counts up from 1 and stops at the first level not completed, so completions 1, 2 and
			// 4 give 3. The search is capped at 1000.
			int result = 1;

			while (result < 1000)
			{
				if (Core.userProfile.getBool(Core.getCurrentGameplayMode()+"_COMPLETED_LEVEL_EXTRA_" + result))
				{
					result++;
				}
				else
				{
					break;
				}
			}
			return result;
		}

		// Uses in "normal levels" mode
		public static int getFirstNotPassedStandardLevel()
		{
			int result = 1;

			while (result < 1000)
			{
				if (Core.userProfile.getBool(Core.getCurrentGameplayMode()+"_COMPLETED_LEVEL_" + result))
				{
					result++;
				}
				else
				{
					break;
				}
			}
			return result;
		}

		public static int getFirstNotPassedLevel()
		{
			int result = 1;

			while (result < 1000)
			{
				// Chooses the extra or standard key set by calling isExtraMode, which is evaluated
				// again on every iteration.
				if (Core.userProfile.getBool(Core.getCurrentGameplayMode()+"_COMPLETED_LEVEL_" + (isExtraMode() ? "EXTRA_" : "") + result))
				{
					result++;
				}
				else
				{
					break;
				}
			}
			return result;
		}

		public static int getLevelToPlay()
		{
			int lastCompletedLevel = Core.userProfile.getInt(Core.getCurrentGameplayMode() + "_LAST_COMPLETED_LEVEL");
			int lastPlayedLevel = Core.userProfile.getInt(Core.getCurrentGameplayMode() + "_LAST_PLAYED_LEVEL");

            // Last played 5 and last completed 5 (with 20 levels) gives 6. Played 5 and completed
            // 4 gives 5. Played 20 and completed 20 stays 20, and no played level (0) gives 1.
            if (lastPlayedLevel > 0)
            {
                if ((lastPlayedLevel == lastCompletedLevel) && (lastPlayedLevel < SystemConstants.LevelsNumber))
                {
                    return lastPlayedLevel + 1;
                }
                return lastPlayedLevel;
            }
            return 1;
		}

		public static int getPassedLevelsCount()
		{
			int levelsNumber = isExtraMode() ? SystemConstants.ExtraLevelsNumber : SystemConstants.LevelsNumber;
			int result = 0;

            // Checks levels 1 through levelsNumber inclusive and counts every completion, without
            // stopping at gaps.
            for (int i = 1; i < levelsNumber + 1; i++)
			{
				if (Core.userProfile.getBool(Core.getCurrentGameplayMode()+"_COMPLETED_LEVEL_" + (isExtraMode() ? "EXTRA_" : "") + i))
				{
					result++;
				}
			}
			return result;
		}

		public static bool isEqualNames(string str1, string str2)
		{
			// True when the strings match ignoring case, or when one equals the other uppercased
			// and wrapped in percent signs. For example, "door" matches "%DOOR%" but not "%door%".
			return ((str1.ToUpper() == str2.ToUpper()) || ("%" + str1.ToUpper() + "%" == str2) || (str1 == "%" + str2.ToUpper() + "%"));
		}

		public static bool isAvailableAtCurrentLevel(int availableFromLevel)
		{
			// Everything counts as available in extra mode or when no level object exists.
			if (isExtraMode())
			{
				return true;
			}
			LevelObject levelObject = LevelObject.getLevelObject();

			if (levelObject == null)
			{
				return true;
			}
			return (levelObject.getLevelNum() >= availableFromLevel);
		}

        public static int getLevel3StarsTime(int levelNum, bool isExtraLevel = false)
        {
            int result = 0;
            Str levelPath;

            if (isExtraLevel)
            {
                // D3 pads the number to three digits, so level 7 reads "levelExtra007".
                levelPath = Str.create("Data/LevelsExtra/levelExtra" + levelNum.ToString("D3"));
            }
            else
            {
                levelPath = Str.create("Data/Levels/level" + levelNum.ToString("D3"));
            }
         
			JsonSerializer jsonSerializer = JsonSerializer.createFromTextFile(levelPath);
			JsonSerializer jsonProperties = jsonSerializer.getObject("properties");

            if (jsonProperties != null)
            {
                VariablesList vl = new VariablesList();
                vl.unSerialize(jsonProperties);
                IComparable value = vl.getVariableValue(str_3stars_level_time);

                if (value != null)
                {
                    // The stored time is scaled by ThreeStarsLevelTimeMul and truncated by the int
                    // cast. The result is 0 when the properties block or value is absent.
                    result = (int)(TypeConvert.asInt(value) * SystemConstants.ThreeStarsLevelTimeMul);
                }
            }
            return result;
        }
	}
}
