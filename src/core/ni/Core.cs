/*
 * Holds the game's process-wide services and settings as static fields on Core, created together
 * the first time Core is touched. The host drives it by calling _tick each frame, _tickFixedUpdate
 * each physics step and _onGUI for UI drawing; Core forwards these to the window, job, logic,
 * entity and screen subsystems. It also keeps small shared registries: named enumeration values,
 * gameplay modes and their active index, parked transforms, the boot manager and strictly
 * increasing unique ids. Exceptions from the job and async processors go to errorManager through
 * one handler.
 */
using ni.algo.cache;
using ni.algo.collection;
using ni.animation.mesh;
using ni.async;
using ni.audio;
using ni.core;
using ni.ee;
using ni.ee.components;
using ni.events;
using ni.fonts;
using ni.game.based;
using ni.game.logic;
using ni.locale;
using ni.resources;
using ni.screen;
using ni.serialization;
using ni.time;
using ni.ui;
using ni.ui.cursor;
using ni.ui.shortcuts;
using ni.user;
using ni.utils.exceptions;
using ni.utils.math;
using ni.utils.str;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace ni {

    /// <summary>
    /// Fired by setGameplayMode only after the new index is stored and the profile is saved, so
    /// listeners can read the current mode at once.
    /// </summary>
    public class SetGameplayModeEvent : AbstractEvent {
        public string gameplayMode;

        public SetGameplayModeEvent(string gameplayMode) {
            this.gameplayMode = gameplayMode;
        }
    }


    /// <summary>
    /// Fired by the EDITOR_MODE setter only when the value actually changes; it carries no data, so
    /// listeners read EDITOR_MODE themselves.
    /// </summary>
    public class EditorModeChangedEvent : AbstractEvent {

    }


    public static class Core {

        /// <summary>
        /// Static field initializers run in declaration order before the static constructor body,
        /// so the build file is read before any manager below is constructed.
        /// </summary>
        public static readonly string buildVersion = loadBuildVersion();

        public static bool TEXT_INPUT_MODE = false;

        //------------------------------------------------------------

        private static HashSet<Transform> myParkers = new HashSet<Transform>();

        //------------------------------------------------------------

        private static Dictionary<string, List<string>> myRegisteredEnumerators = new Dictionary<string, List<string>>();

        public static bool SHOW_LOGGER = false;
        public static string COMPANY_NAME = "COMPANY_NAME";
        public static string PRODUCT_NAME = "PRODUCT_NAME";

        /// <summary>
        /// Null means no override was set; the getter then falls back to the platform's persistent
        /// data path.
        /// </summary>
        private static string _APPLICATION_SAVES_PATH = null;

        public static readonly EventRouter eventRouter = new EventRouter();

        public static readonly PooledEntityEngine entityEngine = new PooledEntityEngine(256, 64);

        /// <summary>
        /// These processors can be built before errorManager exists because exceptionHandler looks
        /// up Core.errorManager only when an exception is reported.
        /// </summary>
        public static readonly JobProcessor jobProcessor = new JobProcessor(false, exceptionHandler);
        public static readonly JobProcessor gameplayProcessor = new JobProcessor(true, exceptionHandler);
        public static readonly AsyncProcessor asyncProcessor = new AsyncProcessor(exceptionHandler);
        public static readonly AsyncProcessor networkProcessor = new AsyncProcessor(exceptionHandler);


        public static readonly AudioManager audioManager = new AudioManager();
        public static readonly ResManager resourceManager = new ResManager();

        public static readonly LevelManager levelManager = new LevelManager();
        public static readonly ILocale locale = createLocale();

        public static readonly LogicManager logicManager = new LogicManager();
        public static readonly LogicManager globalLogicManager = new LogicManager();


        public static readonly WindowManager windowManager = new WindowManager();
        public static readonly UserProfile userProfile = new UserProfile();
        public static readonly ErrorManager errorManager = new ErrorManager();


        public static readonly CustomizedPool objectsPool = new CustomizedPool();
        
        public static readonly ScreenManager screenManager = new ScreenManager();

        public static readonly CursorManager cursorManager = new CursorManager();
        public static readonly ShortcutManager shortcutManager = new ShortcutManager();

        public static readonly GameObjectDescriptorManager gameObjectDescriptorManager = new GameObjectDescriptorManager();

        //------------------------------------------------------------

        static Core() {
            // Reads SystemConstants.CheatMode so its own static setup runs when Core is first
            // used; any exception thrown there is swallowed and Core still initializes.
            try {
                var cheatMode = SystemConstants.CheatMode;
                cheatMode = SystemConstants.CheatMode;
            } catch (Exception) {
            }
        }


        #region Build version info
        /// <summary>
        /// Returns the "build.version" key from Config/build.version, "&lt;no info&gt;" if the file
        /// is valid but lacks that key, and "no info" if the file could not be loaded or fails
        /// validation.
        /// </summary>
        private static String loadBuildVersion() {
            JsonSerializer serializer = JsonSerializer.createFromTextFile(Str.create("Config/build.version"), false);
            if (serializer != null && serializer.validate()) {
                return serializer.getString("build.version", "<no info>");
            }
            return "no info";
        }
        #endregion Build version info
        //------------------------------------------------------------


        #region Application saves path
        public static string APPLICATION_SAVES_PATH {
            get {
                // Resolved lazily and cached; assigning null through the setter makes the next
                // read fall back to the persistent data path again.
                if (_APPLICATION_SAVES_PATH == null) {
                    _APPLICATION_SAVES_PATH = Application.persistentDataPath;
                }
                return _APPLICATION_SAVES_PATH;
            }
            set {
                _APPLICATION_SAVES_PATH = value;
            }
        }

        #endregion

        private static Camera myMainCamera = null;

        public static Camera mainCamera {
            get {
                // Unity's overloaded null check is also true for a destroyed camera, so a
                // destroyed cached camera is replaced by a fresh Camera.main lookup.
                if (myMainCamera == null) {
                    myMainCamera = Camera.main;
                }
                return myMainCamera;
            }
        }
        
        private static bool myEditorMode = false;
        public static bool EDITOR_MODE {
            get {
                return myEditorMode;
            }
            set {
                // The old value is kept so that setting the same value twice fires no event.
                bool oldValue = myEditorMode;
                myEditorMode = value;

                if (value != oldValue) {
                    eventRouter.fireEvent(new EditorModeChangedEvent());
                }
            }
        }


        #region enumeration values

        /// <summary>
        /// Values are appended without a duplicate check, so registering "A" twice under one name
        /// lists it twice.
        /// </summary>
        public static void registerEnumerationValue(string enumName, string value) {
            List<string> v;
            myRegisteredEnumerators.TryGetValue(enumName, out v);
            if (v == null) {
                v = new List<string>();
                myRegisteredEnumerators.Add(enumName, v);
            }
            v.Add(value);
        }


        /// <summary>
        /// An unknown name gets an empty list registered for it; a copy is returned, so callers can
        /// edit the result without touching the registry.
        /// </summary>
        public static List<string> getEnumerationValues(string enumName) {
            List<string> v;
            myRegisteredEnumerators.TryGetValue(enumName, out v);
            if (v == null) {
                v = new List<string>();
                myRegisteredEnumerators.Add(enumName, v);
            }
            return new List<string>(v);
        }

        #endregion

        #region locale

        private static ILocale createLocale() {
            return new LocaleTSV();
        }

        #endregion

        #region boot manager

        private static BaseBootManager myBootManager = null;


        public static void setBootManager(BaseBootManager bootManager) {
            myBootManager = bootManager;
        }


        public static BaseBootManager getBootManager() {
            return myBootManager;
        }

        #endregion

        #region styles

        public static readonly FontStyles fontStyles = loadFontStyles();

        private static FontStyles loadFontStyles() {
            FontStyles res = JsonSerializer.unSerializeAsText<FontStyles>("Config/fontStyles", new FontStyles());
            return res;
        }

        #endregion

        #region Gameplay mode
        /// <summary>
        /// Parallel arrays: registerGameMode appends to both, so index i names a mode in the first
        /// and its with-time flag in the second.
        /// </summary>
        private static AutoArray<String> myGameplayModes = new AutoArray<String>(4);
        private static AutoArray<bool> myGameplayModesWithTime = new AutoArray<bool>(4);

        private static readonly Str strGameplayModeIndex = Str.create("gameplayModeIndex");


        public static void registerGameMode(String name, bool withTime) {
            myGameplayModes.add(name);
            myGameplayModesWithTime.add(withTime);
        }


        public static String getGameMode(int index) {
            return myGameplayModes[index];
        }


        public static bool isTimeGameMode(int index) {
            return myGameplayModesWithTime[index];
        }


        public static int getGameModesCount() {
            return myGameplayModes.size();
        }


        public static bool isCurrentGameModeWithTime() {
            return (myGameplayModesWithTime[getCurrentGameplayModeIndex()]);
        }


        /// <summary>
        /// The active mode is stored as an index in a global logic variable, not as a name, so it
        /// is only meaningful against the current registration order.
        /// </summary>
        public static int getCurrentGameplayModeIndex() {
            var index = TypeConvert.asInt(globalLogicManager.getVariableValue(strGameplayModeIndex));
            return index;
        }


        /// <summary>
        /// Linear search by string value; on a match the index is stored, the name is saved to the
        /// user profile, and only then is the event fired.
        /// </summary>
        public static void setGameplayMode(String mode) {
            for (int i = 0; i < getGameModesCount(); i++) {
                if (getGameMode(i) == mode) {
                    globalLogicManager.setVariableValue(strGameplayModeIndex, i);
                    userProfile.setString("gameplayMode", mode);
                    userProfile.save(true);
                    eventRouter.fireEvent(new SetGameplayModeEvent(mode));
                    return;
                }
            }
            // An unknown name changes nothing: the stored index, the profile and listeners stay as
            // they were.
            log.e("red", "GameplayMode", "GameplayMode \"" + mode + "\" is invalid");
        }


        public static String getCurrentGameplayMode() {
            return getGameMode(getCurrentGameplayModeIndex());
        }

        #endregion

        /// <summary>
        /// The general job processor runs its fixed-step work before the gameplay processor.
        /// </summary>
        public static void _tickFixedUpdate() {
            jobProcessor._processObjectsFixedUpdater();
            gameplayProcessor._processObjectsFixedUpdater();
        }

        #region exceptions

        /// <summary>
        /// Shared by all four processors; the error is registered with an empty context string.
        /// </summary>
        private static void exceptionHandler(Exception exception) {
            Core.errorManager.registerException(exception, string.Empty);
        }

        #endregion

        #region parking
        private static Transform ParkingPlace = null;

        /// <summary>
        /// Reparents the transform under the registered parking place and remembers it; if no place
        /// is registered yet, the parent is set to null, which in Unity moves it to the scene root.
        /// </summary>
        public static void park(Transform tr) {
            tr.parent = ParkingPlace;
            myParkers.Add(tr);
        }


        public static bool isParked(Transform tr) {
            return myParkers.Contains(tr);
        }


        public static void _system_registerParkingPlace(Transform tr) {
            ParkingPlace = tr;
        }


        public static Transform getParkingPlace() {
            return ParkingPlace;
        }

        #endregion

        #region create unique id

        static DateTime epochStart = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
        static long myLastUniqueId = 0;
        static readonly object myUniqueIdLock = new object();

        /// <summary>
        /// Ids are nanoseconds since epochStart, forced strictly increasing under the lock: if the
        /// clock gives 100 and the last id was 150, the result is 151, and 151 becomes the new last
        /// id.
        /// </summary>
        public static long createUniqueId() {
            double timestamp = (DateTime.UtcNow - epochStart).TotalSeconds;
            double nanoseconds = timestamp * 1000000000;

            long id = Convert.ToInt64(nanoseconds);
            lock (myUniqueIdLock) {
                if (id <= myLastUniqueId) {
                    id = myLastUniqueId + 1;
                }
                myLastUniqueId = id;
            }
            return id;
        }
        #endregion

        public static void _tick() {
            // Time is set first so every subsystem below, including entityEngine.update, reads
            // this frame's deltaTime.
            TimeManager._system_setTime(Time.realtimeSinceStartup);

            windowManager._tick();
            jobProcessor._tick();
            gameplayProcessor._tick();

            logicManager._tick();
            globalLogicManager._tick();
            game.achievements.AchieveManager._tick();
            entityEngine.update(TimeManager.deltaTime);

            screenManager._tick();
        }

        public static void _onGUI() {
            windowManager._onGUI();
        }


    //coupling: Serialization!
        public static void reloadAllConfigs() {
            // Mesh animation registry is loaded before its per-object data, then the component and
            // selector registries.
            MeshAnimator.loadRegistry();
            MeshAnimator.loadObjectsData();

            DotsComponent.loadDotsConfig();
            TransformDataComponent.loadRegistry();
            ObjectSelector.loadRegistry();
        }

    }
}
