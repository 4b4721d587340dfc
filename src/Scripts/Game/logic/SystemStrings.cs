/*
 * Shared table of string keys used across the game logic. They serve as event and trigger names,
 * feature and action types, animation sequence names, labels, dot names, variable names and JSON
 * keys. Each key is created once with Str.create into a static readonly field, so callers reuse
 * the same Str values instead of building strings at run time. The class holds no state beyond
 * these fields.
 */
using ni.utils.str;

namespace ni.game.logic
{
	public class SystemStrings
	{
		/// <summary>
		/// Every member is static, so an instance carries no data.
		/// </summary>
		public SystemStrings ( )
		{
		}

		/// <summary>
		/// Static field initializers run when the type is initialised, so the first access to any
		/// field creates all of them.
		/// </summary>
		public static readonly Str str_show = Str.create("show");
		public static readonly Str str_hide = Str.create("hide");
		public static readonly Str str_click = Str.create("click");
		public static readonly Str str_spot = Str.create("spot");
		public static readonly Str str_checkPath = Str.create("checkPath");
		public static readonly Str str_blackboard = Str.create("blackboard");
		public static readonly Str str_hoverEnter = Str.create("hoverEnter");
		public static readonly Str str_hoverLeave = Str.create("hoverLeave");
		public static readonly Str str_timer = Str.create("timer");
		public static readonly Str str_ownerspawn = Str.create("ownerspawn");
		public static readonly Str str_autorun = Str.create("autorun");
		public static readonly Str str_autoproduction = Str.create("autoproduction");
		public static readonly Str str_unbinded = Str.create("unbinded");
		public static readonly Str str_clickActionsDisabled = Str.create("clickActionsDisabled");
		public static readonly Str str_baselights = Str.create("baselights");

		public static readonly Str str_worker = Str.create("worker");
		public static readonly Str str_idle = Str.create("idle");
		/// <summary>
		/// ObjectSelector returns this when a passable path to a worker base exists and the queue
		/// feature can act.
		/// </summary>
		public static readonly Str str_idle0 = Str.create("idle0"); //работаю, айдл вокруг здания
		/// <summary>
		/// ObjectSelector returns this when a path exists but the feature cannot act. For big
		/// selectors it is also used in place of idle2 when there is no path.
		/// </summary>
		public static readonly Str str_idle1 = Str.create("idle1"); //НЕ работаю, есть путь, айдл вокруг здания
		/// <summary>
		/// ObjectSelector's default when there is no passable path, or when the queue feature has
		/// no QueueForWorkAction.
		/// </summary>
		public static readonly Str str_idle2 = Str.create("idle2"); //НЕ работаю, НЕТ пути, рабочий у себя дома
		public static readonly Str str_indicator = Str.create("indicator");
		public static readonly Str str_run0 = Str.create("run0");
		/// <summary>
		/// ObjectSelector uses this both as the feature name and as the action type when deciding
		/// whether a target gets a marker.
		/// </summary>
		public static readonly Str str_queueForWork = Str.create("queueForWork");
		public static readonly Str str_workCompleted = Str.create("workCompleted");
		public static readonly Str str_itemProduction = Str.create("itemProduction");
		public static readonly Str str_runToBase = Str.create("runToBase");
		public static readonly Str str_runToWork = Str.create("runToWork");
		public static readonly Str str_returnedToBase = Str.create("returnedToBase");

		public static readonly Str str_featuresMenu = Str.create("featuresMenu");

		public static readonly Str str_shadow = Str.create("shadow");

		public static readonly Str str_up = Str.create("up");

		//Names of additional scripts
		public static readonly Str str_meshAnimator = Str.create("meshAnimator");

		//Variables
		public static readonly Str str_IsTutorialActive = Str.create("isTutorialActive");
        public static readonly Str str_tutorialDarkenHSBA = Str.create("tutorialDarkenHSBA");
        public static readonly Str str_tutorialDarkenRGBT = Str.create ( "tutorialDarkenRGBT" );
		public static readonly Str str_IsRunningToWork = Str.create("IsRunningToWork");
		public static readonly Str str_returnToBaseSwitch = Str.create("returnToBaseSwitch");

		public static readonly Str str_actorSequenceOnFinish = Str.create("actorSequenceOnFinish");
		public static readonly Str str_actorBagOnFinish = Str.create("actorBagOnFinish");

		public static readonly Str str_createObject = Str.create("createObject");

		public static readonly Str str_stopMeshAnimator = Str.create("stopMeshAnimator");
		public static readonly Str str_startMeshAnimator = Str.create("startMeshAnimator");

		public static readonly Str str_changeMeshAnimator = Str.create("changeMeshAnimator");

		public static readonly Str str_resource = Str.create("resource");
		public static readonly Str str_lastLevelStars = Str.create("lastLevelStars");
		public static readonly Str str_lastLevelTime = Str.create("lastLevelTime");
		public static readonly Str str_lastLevelBestTime = Str.create("lastLevelBestTime");
		public static readonly Str str_lastLevelNum = Str.create("lastLevelNum");

		public static readonly Str str_digitGroupingSymbolKey = Str.create("%digit_grouping_symbol%");

		public static readonly Str str_ObjectSelectorHover = Str.create("ObjectSelectorHover");
		public static readonly Str str_EntityUnderConstruction = Str.create("EntityUnderConstruction");
		/// <summary>
		/// Label that keeps a big selector on idle2 instead of idle1 in
		/// ObjectSelector.checkPathAndAction.
		/// </summary>
		public static readonly Str str_levelUpBoost = Str.create("levelUpBoost");
		public static readonly Str str_pivot = Str.create("pivot");
		public static readonly Str str_blocker = Str.create("blocker");

		public static readonly Str str_spawn_item = Str.create ( "spawn.item" );
		public static readonly Str str_spawn_character = Str.create ( "spawn.character" );

		/// <summary>
		/// Dot names looked up on a target, with smallSelector checked first. Each maps to a marker
		/// mesh: selectareaSmall for small and selectarea for big.
		/// </summary>
		public static readonly Str str_bigSelector = Str.create("bigSelector");
		public static readonly Str str_smallSelector = Str.create("smallSelector");
		/// <summary>
		/// Marker mesh names given to MeshAnimatorSerializer. The small one also triggers the small
		/// scale factors.
		/// </summary>
		public static readonly Str str_selectarea = Str.create("selectarea");
		public static readonly Str str_selectareaSmall = Str.create("selectareaSmall");

        public static readonly Str str_worker_parked = Str.create ( "worker.parked" );

		public static readonly Str str_acceptedForWork = Str.create ( "acceptedForWork" );

        public static readonly Str str_workerBase = Str.create ( "workerBase" );

        public static readonly Str str_changeVariables = Str.create ( "changeVariables" );

        public static readonly Str str_workerParkedCamera = Str.create ( "workerParkedCamera" );
        public static readonly Str str_workerParkedPosition = Str.create ( "workerParkedPosition" );
        public static readonly Str str_workerParkedSequence = Str.create ( "workerParkedSequence" );

        public static readonly Str str_disableMoving = Str.create ( "disableMoving" );

        public static readonly Str str_bind = Str.create("bind");
	}
}
