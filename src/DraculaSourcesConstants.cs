/*
 * Loads a JSON configuration once, when the class is first touched, and exposes each entry as a
 * read-only static property. Static fields initialize in textual order: first the resource path,
 * then the serializer built from it, then each value field, which calls one of the private typed
 * readers with its JSON key. Each reader fetches the node by key, and when the node or its value
 * is null it logs the key and returns a default (0, false or null) instead of throwing. The values
 * are cached for the life of the process, so later edits to the source are not seen.
 */
using ni;
using ni.serialization;
using ni.utils.json;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

public static class DraculaSourcesConstants
{
    /// <summary>
    /// This field must stay declared above json, because json's initializer reads it and static
    /// initializers run top to bottom. Moved below json, it would still be null when json is built.
    /// </summary>
    private static readonly Str strResPath = Str.create("Config/appConfig");
    /// <summary>
    /// Every reader uses this serializer, so it must be initialized before any value field below,
    /// since each of those calls a reader during type initialization. If building it throws, the
    /// runtime wraps the error in a TypeInitializationException, and every later access to this
    /// class fails too.
    /// </summary>
    private static readonly JsonSerializer json = JsonSerializer.createFromTextFile(strResPath, true);

    /// <summary>
    /// Each field holds the value read once from the key of the same name. A missing key yields 0
    /// for numbers and null for strings, so a 0 here can mean either an explicit zero or an absent
    /// entry.
    /// </summary>
    private static readonly int _boostersCount = getInt("boostersCount");
    /// <summary>
    /// This value is read as raw text. The only other string entries are the two amulet variable
    /// names.
    /// </summary>
    private static readonly string _comment = getString("comment");
    private static readonly string _boosterWoodAmuletVariable = getString("boosterWoodAmuletVariable");
    private static readonly int _boosterWoodAmuletIncValue = getInt("boosterWoodAmuletIncValue");
    private static readonly string _boosterStoneAmuletVariable = getString("boosterStoneAmuletVariable");
    private static readonly int _boosterStoneAmuletIncValue = getInt("boosterStoneAmuletIncValue");
    private static readonly int _boosterVerticalProgressbarTime = getInt("boosterVerticalProgressbarTime");
    private static readonly int _boosterHorizontalProgressbarTime = getInt("boosterHorizontalProgressbarTime");
    /// <summary>
    /// The float entries are the amulet multipliers (all except booster_worker_add_amulet) and the
    /// two speeds. All the timing, offset and count entries are integers.
    /// </summary>
    private static readonly float _booster_runspeed_amulet = getFloat("booster_runspeed_amulet");
    private static readonly float _booster_jobspeed_amulet = getFloat("booster_jobspeed_amulet");
    private static readonly float _booster_worker_runspeed_amulet = getFloat("booster_worker_runspeed_amulet");
    private static readonly float _booster_worker_jobspeed_amulet = getFloat("booster_worker_jobspeed_amulet");
    private static readonly int _booster_worker_add_amulet = getInt("booster_worker_add_amulet");
    private static readonly float _booster_productionspeed_amulet = getFloat("booster_productionspeed_amulet");
    private static readonly int _boosterWoodAmuletTime = getInt("boosterWoodAmuletTime");
    private static readonly int _boosterStoneAmuletTime = getInt("boosterStoneAmuletTime");
    private static readonly int _boosterRunspeedAmuletTime = getInt("boosterRunspeedAmuletTime");
    private static readonly int _boosterJobspeedAmuletTime = getInt("boosterJobspeedAmuletTime");
    private static readonly int _boosterWorkerRunspeedAmuletTime = getInt("boosterWorkerRunspeedAmuletTime");
    private static readonly int _boosterWorkerJobspeedAmuletTime = getInt("boosterWorkerJobspeedAmuletTime");
    private static readonly int _boosterWorkerAddAmuletTime = getInt("boosterWorkerAddAmuletTime");
    private static readonly int _boosterLevelupAmuletTime = getInt("boosterLevelupAmuletTime");
    private static readonly int _boosterGatherAmuletTime = getInt("boosterGatherAmuletTime");
    private static readonly int _boosterProduceAmuletTime = getInt("boosterProduceAmuletTime");
    private static readonly int _boosterProductionspeedAmuletTime = getInt("boosterProductionspeedAmuletTime");
    private static readonly float _WorkerSpeed = getFloat("WorkerSpeed");
    private static readonly float _CharacterSpeed = getFloat("CharacterSpeed");
    private static readonly int _TimeoutBuildingIncome = getInt("TimeoutBuildingIncome");
    private static readonly int _LevelCompletedEventDelay = getInt("LevelCompletedEventDelay");
    private static readonly int _levelInfoPopupShowTimeout = getInt("levelInfoPopupShowTimeout");
    private static readonly int _levelInfoPopupHideTimeout = getInt("levelInfoPopupHideTimeout");
    private static readonly int _levelInfoPopupOffsetY = getInt("levelInfoPopupOffsetY");
    private static readonly int _mapInfoPopupShowTimeout = getInt("mapInfoPopupShowTimeout");
    private static readonly int _mapInfoPopupHideTimeout = getInt("mapInfoPopupHideTimeout");
    private static readonly int _mapInfoPopupOffsetY = getInt("mapInfoPopupOffsetY");
    private static readonly int _boosterInfoPopupLifetime = getInt("boosterInfoPopupLifetime");
    private static readonly int _timeToShowAchieveFoundPopup = getInt("timeToShowAchieveFoundPopup");
    private static readonly int _achieveTooltipOffsetY = getInt("achieveTooltipOffsetY");
    private static readonly int _timeToBlinkCraftButton = getInt("timeToBlinkCraftButton");

    /// <summary>
    /// The properties below only return the cached fields and never re-read the file, so each call
    /// is cheap and returns the same value.
    /// </summary>
    public static int boostersCount
    {
        get { return _boostersCount; }
    }

    public static string comment
    {
        get { return _comment; }
    }

    public static string boosterWoodAmuletVariable
    {
        get { return _boosterWoodAmuletVariable; }
    }

    public static int boosterWoodAmuletIncValue
    {
        get { return _boosterWoodAmuletIncValue; }
    }


    public static string boosterStoneAmuletVariable
    {
        get { return _boosterStoneAmuletVariable; }
    }

    public static int boosterStoneAmuletIncValue
    {
        get { return _boosterStoneAmuletIncValue; }
    }

    public static int boosterVerticalProgressbarTime
    {
        get { return _boosterVerticalProgressbarTime; }
    }

    public static int boosterHorizontalProgressbarTime
    {
        get { return _boosterHorizontalProgressbarTime; }
    }

    public static float booster_runspeed_amulet
    {
        get { return _booster_runspeed_amulet; }
    }

    public static float booster_jobspeed_amulet
    {
        get { return _booster_jobspeed_amulet; }
    }

    public static float booster_worker_runspeed_amulet
    {
        get { return _booster_worker_runspeed_amulet; }
    }

    public static float booster_worker_jobspeed_amulet
    {
        get { return _booster_worker_jobspeed_amulet; }
    }

    public static int booster_worker_add_amulet
    {
        get { return _booster_worker_add_amulet; }
    }

    public static float booster_productionspeed_amulet
    {
        get { return _booster_productionspeed_amulet; }
    }

    public static int boosterWoodAmuletTime
    {
        get { return _boosterWoodAmuletTime; }
    }

    public static int boosterStoneAmuletTime
    {
        get { return _boosterStoneAmuletTime; }
    }

    public static int boosterRunspeedAmuletTime
    {
        get { return _boosterRunspeedAmuletTime; }
    }

    public static int boosterJobspeedAmuletTime
    {
        get { return _boosterJobspeedAmuletTime; }
    }

    public static int boosterWorkerRunspeedAmuletTime
    {
        get { return _boosterWorkerRunspeedAmuletTime; }
    }

    public static int boosterWorkerJobspeedAmuletTime
    {
        get { return _boosterWorkerJobspeedAmuletTime; }
    }

    public static int boosterWorkerAddAmuletTime
    {
        get { return _boosterWorkerAddAmuletTime; }
    }

    public static int boosterLevelupAmuletTime
    {
        get { return _boosterLevelupAmuletTime; }
    }

    public static int boosterGatherAmuletTime
    {
        get { return _boosterGatherAmuletTime; }
    }

    public static int boosterProduceAmuletTime
    {
        get { return _boosterProduceAmuletTime; }
    }

    public static int boosterProductionspeedAmuletTime
    {
        get { return _boosterProductionspeedAmuletTime; }
    }

    public static float WorkerSpeed
    {
        get { return _WorkerSpeed; }
    }

    public static float CharacterSpeed
    {
        get { return _CharacterSpeed; }
    }

    public static int TimeoutBuildingIncome
    {
        get { return _TimeoutBuildingIncome; }
    }

    public static int LevelCompletedEventDelay
    {
        get { return _LevelCompletedEventDelay; }
    }

    public static int levelInfoPopupShowTimeout
    {
        get { return _levelInfoPopupShowTimeout; }
    }

    public static int levelInfoPopupHideTimeout
    {
        get { return _levelInfoPopupHideTimeout; }
    }

    public static int levelInfoPopupOffsetY
    {
        get { return _levelInfoPopupOffsetY; }
    }

    public static int mapInfoPopupShowTimeout
    {
        get { return _mapInfoPopupShowTimeout; }
    }

    public static int mapInfoPopupHideTimeout
    {
        get { return _mapInfoPopupHideTimeout; }
    }

    public static int mapInfoPopupOffsetY
    {
        get { return _mapInfoPopupOffsetY; }
    }

    public static int boosterInfoPopupLifetime
    {
        get { return _boosterInfoPopupLifetime; }
    }

    public static int timeToShowAchieveFoundPopup
    {
        get { return _timeToShowAchieveFoundPopup; }
    }

    public static int achieveTooltipOffsetY
    {
        get { return _achieveTooltipOffsetY; }
    }


    public static int timeToBlinkCraftButton
    {
        get { return _timeToBlinkCraftButton; }
    }

    /// <summary>
    /// This looks up key and then parses the node's text form through NIMathUtils, so it is the
    /// entry's text that has to be a valid integer.
    /// </summary>
    private static int getInt(string key)
    {
        JSONNode json_node = json.getJSONNode(key);
        int result = 0;
        // A missing key is logged as an ordinary message containing only the key name, not as an
        // error, and the caller gets 0.
        if (json_node == null || json_node.Value == null)
        {
            Debug.Log(key);
            return 0;
        }
        // When parsing fails, the error is logged but no exception is raised. The method still
        // returns whatever the parser left in result, which started at 0.
        if (!NIMathUtils.TryParse(json_node.Value, out result))
        {
            Debug.LogError("Error parsing Int! Key: \"" + key + "\"");
        }
        return result;
    }

    /// <summary>
    /// This follows the same flow as getInt but for floats, with its own error text so the log
    /// shows which kind of parse failed.
    /// </summary>
    private static float getFloat(string key)
    {
        JSONNode json_node = json.getJSONNode(key);
        float result = 0;
        if (json_node == null || json_node.Value == null)
        {
            Debug.Log(key);
            return 0;
        }
        if (!NIMathUtils.TryParse(json_node.Value, out result))
        {
            Debug.LogError("Error parsing Float! Key: \"" + key + "\"");
        }
        return result;
    }

    /// <summary>
    /// Unlike the numeric readers, this does not catch a value that is present but unparsable.
    /// bool.Parse throws a FormatException for text other than true or false after lowercasing,
    /// while "True" and "TRUE" both give true.
    /// </summary>
    private static bool getBool(string key)
    {
        JSONNode json_node = json.getJSONNode(key);
        if (json_node == null || json_node.Value == null)
        {
            Debug.Log(key);
            return false;
        }
        return bool.Parse(json_node.Value.ToLower());
    }

    /// <summary>
    /// This returns the node text unchanged. A missing key returns null rather than a default
    /// string, so callers of the string properties must handle null.
    /// </summary>
    private static string getString(string key)
    {
        JSONNode json_node = json.getJSONNode(key);
        if (json_node == null || json_node.Value == null)
        {
            Debug.Log(key);
            return null;
        }
        return json_node.Value;
    }
}
