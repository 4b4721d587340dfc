/*
 * Boots the game and drives its per-frame loop as a Unity component that concrete games subclass.
 * Start culture-pins the thread, runs the private start setup (single-instance mutex, event
 * system, logger window, locale and level-unload listeners) and then registers entity systems,
 * locale, scenes, the data model and event handlers, with virtual hooks before and after. Once
 * started() is called, a chain of up to four timed splash screens runs before the start level.
 * Update counts frames for the FPS figure, advances whichever splash timer is active, ticks the
 * core engines and resizes the screen when the camera's visible corners move. The rest covers
 * player switching, level replay, and running foreword and afterword comics, dialogs and briefings
 * in sequence.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ni.algo.collection;
using ni.camera;
using ni.core;
using ni.ui;
using ni.game.based;
using ni.manuscript;
using UnityEngine;
using ni.serialization;
using ni.time;
using ni.user;
using ni.utils.debug;
using ni.utils.str;
using ni.utils.log.ui;
using ni.locale;
using ni.@async;
using ni.exceptions;
using ni.events;
using ni.tween;
using ni.ee;
using ni.ee.components;
using ni.ee.systems;
using ni.game.briefings;
using ni.game.logic;
using ni.game.logic.workqueue;
using ni.leveleditor;

namespace ni.core {

public abstract class BaseBootManager : MonoBehaviour {

    /// <summary>
    /// Lets callers hand over a coroutine factory to startCoroutine rather than an already-created
    /// IEnumerator.
    /// </summary>
    public delegate IEnumerator IEnumeratorDelegate();

    /////////////////////////////////////////////////////////////
    /////////// PUBLIC 
    /////////////////////////////////////////////////////////////
    public static int Frames = 0;
    /// <summary>
    /// Frames, Fps and the interval fields are static, so the FPS figure is shared by every boot
    /// manager instance.
    /// </summary>
    public static bool LowFPSDetected = false;
    public static float Fps;

    /// <summary>
    /// Win32 imports used by setWindowTitle; they resolve only where user32.dll exists.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern bool SetWindowText(IntPtr hwnd, string lpString);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern IntPtr FindWindow(string className, string windowName);

    /////////////////////////////////////////////////////////////
    /////////// PRIVATE 
    /////////////////////////////////////////////////////////////
    private static float UpdateInterval = 1;
    /// <summary>
    /// LastInterval is the real time the current FPS sample began and FutureInterval the real time
    /// it ends, both in seconds of Time.realtimeSinceStartup.
    /// </summary>
    private static float LastInterval = 0;
    public static float FutureInterval;
    private static DebugStats myDebugStats;
    /// <summary>
    /// Set by loadAndRunBriefing when a briefing exists; it holds the continuation that loads the
    /// level once the briefing ends.
    /// </summary>
    protected JobDelegate myBriefingCompletedDelegate;

    /// <summary>
    /// These three flags let OnApplicationPause restore the TimeManager's own pause state on resume
    /// instead of always unpausing it.
    /// </summary>
    private bool myPauseDueToBackgroundProcess = false;
    private bool myTimeManagerPaused = false;
    private bool myApplicationPause = false;

    /// <summary>
    /// Static so the single-instance check runs only once per process, even if another boot manager
    /// is created later.
    /// </summary>
    private static bool myMutexWasTested = false;

    private static readonly Str PROFILE_ERROR = Str.create("%PROFILE_ERROR%");

    /// <summary>
    /// Splash countdowns in milliseconds, one per splash screen; a positive value means that splash
    /// is showing and Update counts it down. splashTimerMin is the value below which a click may
    /// skip the current splash.
    /// </summary>
    private float splashTimer;
    private float splashTimer2;
    private float splashTimer3;
    private float splashTimer4;
    private float splashTimerMin;

    /////////////////////////////////////////////////////////////

    private NILoggerAppWindow myLoggerUIWindow;

    /// <summary>
    /// Kept so onLevelUnLoadedHandler can run this system directly when a level unloads.
    /// </summary>
    private EntitySystem myLevelUnloadedPolicySystem;

    /////////////////////////////////////////////////////////////
    /////////// IMPLEMENTATION 
    /////////////////////////////////////////////////////////////
    protected abstract DataModel createDataModel();

    /// <summary>
    /// Called by prepareGameResourcesInformation after the JSON config has been read into the
    /// model, so subclasses see filled-in values.
    /// </summary>
    protected abstract void onProcessDataModel(DataModel model);

    protected BaseBootManager() : base() {

    }

    public NILoggerAppWindow getNILoggerAppWindow() {
        return myLoggerUIWindow;
    }

    private Vector3 myRightTopPoint;
    private Vector3 myLeftBottomPoint;

    /// <summary>
    /// Called from Start before any other setup. When the mutex constructor reports the name was
    /// not newly created, another process holds it, so the game quits before building anything
    /// else.
    /// </summary>
    private void start() {
        UnitWorkQueue.init();

        myRightTopPoint = CameraUtils.getRightTopPoint();
        myLeftBottomPoint = CameraUtils.getLeftBottomPoint();
        if (!myMutexWasTested && !SystemConstants.DebugMode) {
            bool ok;
            // The name combines the source folder and the OS user name, so separate users get
            // separate mutexes. It is stored in myMutex so the handle stays open while the manager
            // lives.
            myMutex = new Mutex(true, SystemConstants.SourceFolder + Environment.UserName, out ok);
            if (!ok) {
                Debug.LogError("" + myMutex.GetType());
                quit();
                return;
            }
        }
        // Set even in debug mode, so the check is skipped for the rest of the process.
        myMutexWasTested = true;
        
        log.i("blue", "core", "BaseBootManager.Awake");
        // A Unity EventSystem with a standalone input module is created under this object so UI
        // input works in every scene.
        var eventSystem = new GameObject("EventSystem");
        eventSystem.transform.parent = transform;
        eventSystem.AddComponent<UnityEngine.EventSystems.EventSystem>();
        eventSystem.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
        eventSystem.AddComponent<UnityEngine.EventSystems.BaseInput>();

        var nbCreator = new GameObject("BootManager");
        nbCreator.transform.SetParent(transform);
        // The logger window type is looked up by name and added as a component on a child object.
        var loggerType = Type.GetType("ni.utils.log.ui.NILoggerAppWindow");
        if (loggerType == null) {
            log.e("red", "core", "Console class cannot be found");
        }

        myLoggerUIWindow = (NILoggerAppWindow)nbCreator.AddComponent(loggerType);

        // Without synchronous writing, flushing logs to file is queued on the async processor with
        // a 1000 delay argument.
        if (!NILoggerAppWindow.mySyncWriting) {
            Core.asyncProcessor.queueJob(1000, delegate {
                myLoggerUIWindow.asyncWriteLogsToFile();
            }, "logging", true);
        }

        // Names and the saves path are recomputed on each locale change because the names are
        // localized. Example: an AppData path with backslashes becomes forward-slashed, then the
        // Collector's or Standard edition suffix is appended.
        LocaleChangedEvent.listen((evt) => {
                Core.COMPANY_NAME = Core.locale.get(Str.create(SystemConstants.CompanyName));
                Core.PRODUCT_NAME = Core.locale.get(Str.create(SystemConstants.ProductName));

                Core.APPLICATION_SAVES_PATH = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).Replace("\\", "/");
                Core.APPLICATION_SAVES_PATH += (SystemConstants.CollectorsEdition ? SystemConstants.SavesPathCE_Windows : SystemConstants.SavesPathSE_Windows);

                log.i("blue", "core", "LocaleChangedEvent(" + evt.locale + ") callback invoked");
                log.i("blue", "core", "ni.Core.APPLICATION_SAVES_PATH: " + Core.APPLICATION_SAVES_PATH);
        });
        // Clears scripts and gameplay tweens on level unload; the base onLevelUnLoadedHandler,
        // registered later in Start, also runs the policy system.
        Core.eventRouter.registerListener<LevelUnLoadedEvent>((evt) => {
            // обнуляем менеджеры перед новым уровнем, который может не иметь
            // Monisher`а на сцене
            ManuscriptEngine.removeAll();
            TweenEngine.destroyGameplayTweens();

        }, false);

        reportSystemInfo();
    }

    /// <summary>
    /// Writes the build version and hardware and OS details to the log at startup.
    /// </summary>
    public static void reportSystemInfo() {
        log.i("blue", "core", "************************");
        log.i("blue", "core", "build.version: " + Core.buildVersion);
        log.i("blue", "core", "************************");

        log.i("blue", "core", "System Info");
        log.i("blue", "core", "deviceUniqueIdentifier = " + SystemInfo.deviceUniqueIdentifier);
        log.i("blue", "core", "deviceName = " + SystemInfo.deviceName);
        log.i("blue", "core", "deviceModel = " + SystemInfo.deviceModel);
        log.i("blue", "core", "deviceType = " + SystemInfo.deviceType);
        log.i("blue", "core", "graphicsDeviceVendor = " + SystemInfo.graphicsDeviceVendor);
        log.i("blue", "core", "graphicsDeviceName = " + SystemInfo.graphicsDeviceName);
        log.i("blue", "core", "graphicsDeviceType = " + SystemInfo.graphicsDeviceType);
        log.i("blue", "core", "graphicsDeviceVersion = " + SystemInfo.graphicsDeviceVersion);
        log.i("blue", "core", "graphicsMemorySize = " + SystemInfo.graphicsMemorySize);
        log.i("blue", "core", "graphicsShaderLevel = " + SystemInfo.graphicsShaderLevel);
        log.i("blue", "core", "graphicsMultiThreaded = " + SystemInfo.graphicsMultiThreaded);
        log.i("blue", "core", "maxTextureSize = " + SystemInfo.maxTextureSize);
        log.i("blue", "core", "operatingSystemFamily = " + SystemInfo.operatingSystemFamily);
        log.i("blue", "core", "operatingSystem = " + SystemInfo.operatingSystem);
        log.i("blue", "core", "processorType = " + SystemInfo.processorType);
        log.i("blue", "core", "processorCount = " + SystemInfo.processorCount);
        log.i("blue", "core", "processorFrequency = " + SystemInfo.processorFrequency);
        log.i("blue", "core", "systemMemorySize = " + SystemInfo.systemMemorySize);
        log.i("blue", "core", "************************");
    }

    /// <summary>
    /// Switches the active player profile. With no players it opens the create-player window on the
    /// job processor and returns without calling complete.
    /// </summary>
    public static void tryToChangePlayer(int playerIndex, VoidDelegate complete = null) {
        if (Core.userProfile.getPlayersCount() == 0) {
            Core.jobProcessor.queueJob(0, delegate {
                Core.windowManager.openWindow<CreatePlayerWindow>(Str.create(SystemConstants.СreatePlayerWindowPath0), WindowType.System);
            }, "OpenCreatePlayerWindowJob", false);
            return;
        }

        // complete runs only when changePlayer returns normally.
        try {
            Core.userProfile.changePlayer(playerIndex);

            if (complete != null) {
                complete();
            }
        } catch (IllegalStateException e) {
            // On a failed profile, a job shows the error with the player's name, deletes that
            // player, and on closing the window retries with index 0. The name is read before
            // deletePlayer so it is still available. If no players remain, the retry opens the
            // create-player window instead.
            Core.jobProcessor.queueJob(0, delegate {
                var infoWindow = Core.windowManager.openWindow<InfoWindow>(Str.create(SystemConstants.InfoWindowPath), WindowType.System);
                infoWindow.setInfoText(string.Format(Core.locale.get(BaseBootManager.PROFILE_ERROR), Core.userProfile.getPlayerName(playerIndex)));
                Core.userProfile.deletePlayer(playerIndex);

                infoWindow.setClosedDelegate(delegate {
                    BaseBootManager.tryToChangePlayer(0);
                });
            }, "OpenCreatePlayerWindowJob", false);
        }
    }

    /// <summary>
    /// Does nothing in the editor; in a build the process is killed at once, so Unity's quit
    /// callbacks do not run.
    /// </summary>
    public static void quit() {
        if (Application.isEditor) {
            return;
        }

        System.Diagnostics.Process.GetCurrentProcess().Kill();
    }

    /////////////////////////////////////////////////////////////
    public virtual void onSetupEnumerations() {

    }

    /// <summary>
    /// Renames the top-level window whose title exactly matches oldTitle.
    /// </summary>
    public static void setWindowTitle(string oldTitle, string newTitle) {
        SetWindowText(FindWindow(null, oldTitle), newTitle);
    }

    protected virtual void onStartBeginProcess() {

    }

    protected virtual void onStartEndProcess() {

    }

    /// <summary>
    /// Unity entry point. The en-us culture makes number parsing and formatting on this thread
    /// independent of the OS locale.
    /// </summary>
    private void Start() {
        Thread.CurrentThread.CurrentCulture = new CultureInfo("en-us");

        start();
        // hook

        onStartBeginProcess();

        // Entity systems are added in this order; the unload policy system is kept for
        // onLevelUnLoadedHandler.
        Core.entityEngine.addSystem(new MeshAnimationSystem());
        Core.entityEngine.addSystem(new TransformSystem());
        Core.entityEngine.addSystem(new BrainSystem());
        Core.entityEngine.addSystem(new MovingSystem());
        myLevelUnloadedPolicySystem = Core.entityEngine.addSystem(new LevelUnloadedPolicySystem());

        // Registries and the dots config are loaded between the system registrations.
        TransformDataComponent.loadRegistry();
        ObjectSelector.loadRegistry();
        DotsComponent.loadDotsConfig();

        Core.entityEngine.addSystem(new UpdaterSystem());

        // In debug mode the FPS overlay and cheat-window logging follow the debug config.
        if (SystemConstants.DebugMode) {
            showDebugStats(SystemConstants.ShowFPS);
            CheatPropertiesWindow.enableLog(DebugConfig.getBool("EnableLogs", true));
        }

        // Starts the first one-second FPS sample from the current real time.
        Frames = 0;
        LastInterval = Time.realtimeSinceStartup;
        FutureInterval = LastInterval + UpdateInterval;

        Core.setBootManager(this);
        Debug.Log("BootManager Start");

        Core.screenManager.setScreenSize(Screen.fullScreen);

        Core.locale.initialize(Str.create(SystemConstants.Locale));
        // The window is found by Unity's product name and retitled with the localized name plus
        // the edition postfix.
        setWindowTitle(Application.productName, Core.locale.get(Str.create(SystemConstants.ProductName)) + (SystemConstants.CollectorsEdition ? SystemConstants.CollectorsEditionPostfix : SystemConstants.StandardEditionPostfix));

        // All scenes are unloaded before engine scripts load and the splash scene is created.
        Core.levelManager.unloadAllScenes();

        ManuscriptEngine.loadEngineScripts();

        Core.levelManager.createScene("MySplash");

        // Called only for its side effect of loading the data model now, before the processors
        // start.
        getGameDataModel();

        Core._system_registerParkingPlace(transform);

        {
            Core.asyncProcessor.start();
            Core.networkProcessor.start();

            // The gameplay-mode and player-change handlers are registered before
            // onStartEndProcess. The level load and unload handlers are registered after it.
            Core.eventRouter.registerListener<SetGameplayModeEvent>(onSetGameplayModeHandler, false);
            Core.eventRouter.registerListener<ChangePlayerEvent>(onChangePlayerHandler, false);

            // hook
            onStartEndProcess();

            Core.eventRouter.registerListener<LevelLoadedEvent>(onLevelLoadedHandler, false);
            Core.eventRouter.registerListener<LevelUnLoadedEvent>(onLevelUnLoadedHandler, false);
        }
	}

    protected virtual void onLevelLoadedHandler(LevelLoadedEvent anEvent) {
    }

    /// <summary>
    /// Runs the level-unloaded policy system once with a zero delta at each level unload; overrides
    /// that skip the base call also skip this.
    /// </summary>
    protected virtual void onLevelUnLoadedHandler(LevelUnLoadedEvent anEvent) {
        myLevelUnloadedPolicySystem.update(0);
    }

    protected virtual void onSetGameplayModeHandler(SetGameplayModeEvent evt) {
    }

    /// <summary>
    /// Applies the new player's saved settings: tutorial scripts follow the hint checkbox, falling
    /// back to SystemConstants.ShowHints, and the custom cursor is on unless its checkbox was saved
    /// as false.
    /// </summary>
    protected virtual void onChangePlayerHandler(ChangePlayerEvent evt) {
        ManuscriptEngine.enableScriptsForType("tutorial", Core.userProfile.getBool("CURRENT_HINT_CHECKBOX_STATE", SystemConstants.ShowHints));
        if (Core.userProfile.getBool("CUSTOM_CURSOR_CHECKBOX_STATE", true)) {
            Core.cursorManager.setCursor(0);
        } else {
            Core.cursorManager.resetCursor();
        }
    }

    /// <summary>
    /// Showing reuses any DebugStats component already on this object; hiding destroys the
    /// component if one is held.
    /// </summary>
    public void showDebugStats(bool isVisible) {
        if (isVisible) {
            myDebugStats = gameObject.GetOrCreate<DebugStats>();
        } else {
            if (myDebugStats != null) {
                BaseObject.destroy(myDebugStats);
            }
        }
    }

    public bool isDebugStatsShown() {
        return myDebugStats != null;
    }

    /// <summary>
    /// Registers a window fabric for each of the four splash paths and starts the splash chain;
    /// Start does not call it.
    /// </summary>
    protected void started() {
        Core.windowManager.registerWindowFabric(Str.create("Data/Windows/splash"), new SplashWindowFabric());
        Core.windowManager.registerWindowFabric(Str.create("Data/Windows/splash2"), new SplashWindowFabric());
        Core.windowManager.registerWindowFabric(Str.create("Data/Windows/splash3"), new SplashWindowFabric());
        Core.windowManager.registerWindowFabric(Str.create("Data/Windows/splash4"), new SplashWindowFabric());

        initSplash1();
    }

    public void replayLevel() {
        LevelObject levelObject = LevelObject.getLevelObject();
        if (levelObject != null) {
            string levelNum = levelObject.getLevelNum().ToString();
            playLevel(levelNum);
        }
    }

    /// <summary>
    /// Example: level 12 becomes "13", which playLevel pads to "013".
    /// </summary>
    public void playNextLevel() {
        LevelObject levelObject = LevelObject.getLevelObject();
        if (levelObject != null) {
            string levelNum = levelObject.getLevelNum().ToString();
            levelNum = (int.Parse(levelNum) + 1).ToString();
            playLevel(levelNum);
        }
    }

    /// <summary>
    /// Left-pads the number to three digits, so "7" loads "Data/Levels/level007". Longer numbers
    /// are used unchanged.
    /// </summary>
    public void playLevel(string levelNum) {
        while (levelNum.Length < 3) {
            levelNum = "0" + levelNum;
        }

        // The editor, or debug mode with comics and dialogs turned off, loads the level directly
        // and skips the briefing.
        if (Core.EDITOR_MODE || (SystemConstants.DebugMode && !DebugConfig.getBool("ShowComicsAndDialogs", true))) {
            Core.levelManager.loadLevelAsync(Str.create("Data/Levels/level" + levelNum), 0, true);
        } else {
            loadAndRunBriefing(false, levelNum, delegate {
                Core.levelManager.loadLevelAsync(Str.create("Data/Levels/level" + levelNum), 0, true);
            });
        }
    }

    // load briefing if it exists, and run it, when loading completed
    protected void loadAndRunBriefing(bool isFinal, string levelNum, JobDelegate completed)
    {
        // Existence is checked under the Resources path with the Common prefix, while the level
        // manager loads the path without it.
        string briefingFilepath = "Data/Briefings/briefing" + levelNum;
        string briefingPath = "Common/Data/Briefings/briefing" + levelNum;

        if (Resources.Load(briefingPath) != null)
        {
            // completed is stored for later rather than called, so the level loads only once
            // something invokes myBriefingCompletedDelegate after the briefing.
            myBriefingCompletedDelegate = completed;
            Core.jobProcessor.queueJob(0, delegate
            {
                Core.levelManager.loadLevelAsync(Str.create(briefingFilepath), 0, true);
            }, "Load briefing : " + briefingFilepath);
        }
        else
        {
            // Without a briefing resource the continuation runs at once.
            completed();
        }
    }

    public virtual void toggleShowUI() {
    }

    public virtual void toggleShowLevelBorder() {
    }

    public virtual void showUI(bool isShow) {
    }

    /// <summary>
    /// Each initSplash step shows its splash only if it is enabled, its level name is valid and its
    /// Resources asset exists; otherwise it falls through to the next step and finally to the start
    /// level. Example: a SplashTimeout of 3000 gives a splashTimerMin of 2700, so clicks are
    /// ignored for the first 300 ms.
    /// </summary>
    void initSplash1() {
        if (SystemConstants.ShowSplash1 && StringUtils.isValidString(SystemConstants.splashLevel)) {
            if (Resources.Load("Common/splash1") != null) {
                Core.levelManager.loadLevelOrWindow(Str.create(SystemConstants.splashLevel));
                splashTimer = SystemConstants.SplashTimeout;
                splashTimerMin = splashTimer * 0.9f;
                return;
            }
        }
        initSplash2();
    }

    void initSplash2() {
        // Zeroes the previous splash timer so Update stops counting it down once this step takes
        // over.
        splashTimer = 0;
        if (SystemConstants.ShowSplash2 && StringUtils.isValidString(SystemConstants.splashLevel2)) {
            if (Resources.Load("Common/splash2") != null) {
                Core.levelManager.loadLevelOrWindow(Str.create(SystemConstants.splashLevel2));
                splashTimer2 = SystemConstants.SplashTimeout;
                splashTimerMin = splashTimer2 * 0.9f;
                return;
            }
        }
        initSplash3();
    }

    void initSplash3() {
        splashTimer2 = 0;
        if (SystemConstants.ShowSplash3 && StringUtils.isValidString(SystemConstants.splashLevel3)) {
            if (Resources.Load("Common/splash3") != null) {
                Core.levelManager.loadLevelOrWindow(Str.create(SystemConstants.splashLevel3));
                splashTimer3 = SystemConstants.SplashTimeout;
                splashTimerMin = splashTimer3 * 0.9f;
                return;
            }
        }
        initSplash4();
    }

    void initSplash4() {
        splashTimer3 = 0;
        if (SystemConstants.ShowSplash4 && StringUtils.isValidString(SystemConstants.splashLevel4)) {
            if (Resources.Load("Common/splash4") != null) {
                Core.levelManager.loadLevelOrWindow(Str.create(SystemConstants.splashLevel4));
                splashTimer4 = SystemConstants.SplashTimeout;
                splashTimerMin = splashTimer4 * 0.9f;
                return;
            }
        }
        initStartLevel();
    }

    void initStartLevel() {
        splashTimer4 = 0;
        // Guards against a missing start level name before loading it.
        Guard.NullLocalVariable(SystemConstants.startLevel, "Please, setup startLevel scene in Assets/Resources/Common/Config/dataModel.txt file");
        loadStartLevel();
    }

    void loadStartLevel() {
        // The Collector's Edition loads its own start level and passes 1 as the extra argument.
        if (SystemConstants.CollectorsEdition) {
            Core.levelManager.loadLevelOrWindow(Str.create(SystemConstants.startLevelCollectorsEdition), 1);
        } else {
            Core.levelManager.loadLevelOrWindow(Str.create(SystemConstants.startLevel));
        }
    }

    public virtual void OnGUI() {
        Core._onGUI();
    }


    /// <summary>
    /// Runs the FPS sample, trigger checks, the splash countdowns, then the core, tween and
    /// manuscript ticks, and finally checks for screen changes.
    /// </summary>
    public virtual void Update() {
        Frames++;
        // When the sample's second ends, Fps becomes frames divided by elapsed real seconds.
        // Example: 58 frames over 1.02 s gives about 56.9, and the next sample starts.
        if (Time.realtimeSinceStartup > FutureInterval) {
            Fps = Frames / (Time.realtimeSinceStartup - LastInterval);
            Frames = 0;
            LastInterval = Time.realtimeSinceStartup;
            FutureInterval = Time.realtimeSinceStartup + UpdateInterval;

            if (myDebugStats != null) {
                myDebugStats.onFutureIntervalUpdated();
            }
        }

        Trigger.syncCheckTriggers();

        // deltaTime is in seconds, so it is multiplied by 1000 to match the millisecond timers. A
        // splash ends when its timer runs out, or on any click once the timer is below
        // splashTimerMin.
        if (splashTimer > 0) {
            splashTimer -= Time.deltaTime * 1000;
            if (splashTimer <= 0 || (splashTimer < splashTimerMin && Core.windowManager.isAnyClicked())) {
                initSplash2();
            }
        }
        if (splashTimer2 > 0) {
            splashTimer2 -= Time.deltaTime * 1000;
            if (splashTimer2 <= 0 || (splashTimer2 < splashTimerMin && Core.windowManager.isAnyClicked())) {
                initSplash3();
            }
        }
        if (splashTimer3 > 0) {
            splashTimer3 -= Time.deltaTime * 1000;
            if (splashTimer3 <= 0 || (splashTimer3 < splashTimerMin && Core.windowManager.isAnyClicked())) {
                initSplash4();
            }
        }
        if (splashTimer4 > 0) {
            splashTimer4 -= Time.deltaTime * 1000;
            if (splashTimer4 <= 0 || (splashTimer4 < splashTimerMin && Core.windowManager.isAnyClicked())) {
                initStartLevel();
            }
        }
        Core._tick();
        TweenEngine.update();
        ManuscriptEngine.update();

        // The world positions of the screen corners change when the resolution or the camera
        // changes; either change triggers a screen-size update.
        var newRightTopPoint = Core.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
        var newLeftBottomPoint = Core.mainCamera.ScreenToWorldPoint(Vector3.zero);

        if (newRightTopPoint != myRightTopPoint || newLeftBottomPoint != myLeftBottomPoint) {
            myRightTopPoint = newRightTopPoint;
            myLeftBottomPoint = newLeftBottomPoint;

            Core.screenManager.setScreenSize(Screen.fullScreen);
        }
    }

    public virtual void FixedUpdate() {
        Core._tickFixedUpdate();
    }

    /// <summary>
    /// Logs a message's condition, stack trace and type as three separate errors; the parameters
    /// match Unity's log callback shape.
    /// </summary>
    public void HandleException(string condition, string stackTrace, LogType type) {
        Debug.LogError("condition = " + condition + "\n");
        Debug.LogError("stackTrace = " + stackTrace + "\n");
        Debug.LogError("type = " + type.ToString() + "\n");
    }

    /// <summary>
    /// The pause-changed event is fired every time, but the duplicate check stops a repeated pause
    /// or resume from being applied twice.
    /// </summary>
    void OnApplicationPause(bool pause) {
        Core.eventRouter.fireEvent(new ApplicationPauseChangedEvent(pause));

        if(myApplicationPause == pause) {
            return;
        }

        myApplicationPause = pause;

        if(pause) {
            // The previous TimeManager pause state is remembered before forcing a pause, so
            // resuming restores it.
            myTimeManagerPaused = ni.time.TimeManager.isPaused;
            ni.time.TimeManager.setPause(true);
            myPauseDueToBackgroundProcess = true;
        } else if (myPauseDueToBackgroundProcess) {
            // Game time is reset to the current real time on resume, so the time spent in the
            // background is not counted as game time.
            ni.time.TimeManager._system_resetTime(Time.realtimeSinceStartup);
            myPauseDueToBackgroundProcess = false;
            ni.time.TimeManager.setPause(myTimeManagerPaused);
        }
    }

    /// <summary>
    /// Losing focus is treated as a pause and mutes all audio; regaining focus reverses both.
    /// </summary>
    void OnApplicationFocus(bool hasFocus) {
        OnApplicationPause(!hasFocus);
        Core.audioManager.setMuteForAll(!hasFocus);
    }

    #region game data model
    private DataModel myDataModel;


    /// <summary>
    /// Loads the model lazily on first access; later calls return the same instance.
    /// </summary>
    public DataModel getGameDataModel() {
        if (myDataModel == null) {
            prepareGameResourcesInformation();
        }

        return myDataModel;
    }

    /// <summary>
    /// The subclass creates the model, JSON from "Config/dataModel" fills it, then the subclass
    /// post-processes it. Calling this again replaces the cached model.
    /// </summary>
    public void prepareGameResourcesInformation() {
        // Загружаем информацию о ресурсах
        myDataModel = createDataModel();
        JsonSerializer.unSerializeAsText<DataModel>("Config/dataModel", myDataModel);
        onProcessDataModel(myDataModel);
    }
    #endregion

    /// <summary>
    /// Lets code without its own MonoBehaviour run coroutines on this component.
    /// </summary>
    public void startCoroutine(IEnumeratorDelegate coroutine) {
        StartCoroutine(coroutine());
    }

    #region briefings
    /// <summary>
    /// isFinal picks the afterword comics instead of the foreword, and closes the frame popup when
    /// they end. Without comics, or with the debug flag off, completed runs at once.
    /// </summary>
    protected void processComics(LevelObject levelObject, bool isFinal, JobDelegate completed) {
        if (isFinal) {
            myCurrentComics = levelObject.getAfterwordComics();
        }
        else {
            myCurrentComics = levelObject.getForewordComics();
        }

        if ((SystemConstants.DebugMode && !DebugConfig.getBool("ShowComicsAndDialogs", true))
            || myCurrentComics == null) {
            completed();
            return;
        }
        myCurrentComics.onComplete(delegate {
            if (isFinal) {
                myCurrentComics.destroyFramePopup();
            }
            completed();
        });
        myCurrentComics.start();
    }

    /// <summary>
    /// The dialog's frame is reset before starting so a replay begins at its first frame. completed
    /// runs through a hook handler when the dialog ends.
    /// </summary>
    public void processDialog(Dialog dialog, JobDelegate completed) {
        myCurrentDialog = dialog;
        if ((SystemConstants.DebugMode && !DebugConfig.getBool("ShowComicsAndDialogs", true))
            || myCurrentDialog == null) {
            completed();
            return;
        }
        myCurrentDialog.addHandler(new HookHandler(delegate {
            completed();
        }));

        myCurrentDialog.resetCurrentFrame();
        myCurrentDialog.start();
    }

    /// <summary>
    /// A null briefing completes at once; otherwise completed runs from the briefing's hook
    /// handler.
    /// </summary>
    protected void processBriefing(Briefing briefing, JobDelegate completed) {
        if (briefing == null) {
            completed();
            return;
        }
        briefing.addHandler(new HookHandler(delegate {
            completed();
        }));
        briefing.start();
    }

    /// <summary>
    /// Foreword order is comics, then the forewordDialog, then the foreword briefing, each step
    /// starting in the previous one's completion callback. Editor mode skips all of them.
    /// </summary>
    protected void processForeword(LevelObject levelObject, JobDelegate completed) {

        if (Core.EDITOR_MODE)
        {
            completed();
            return;
        }

        processComics(levelObject, false, delegate
        {
            processDialog(levelObject.getDialog("forewordDialog"), delegate
            {
                processBriefing(levelObject.getForeword(), completed);
            });
        }
       );
    }

    /// <summary>
    /// Afterword order differs from the foreword: afterwordDialog first, then the afterword comics,
    /// then the afterword briefing.
    /// </summary>
    protected void processAfterword(LevelObject levelObject, JobDelegate completed) {
        if (Core.EDITOR_MODE)
        {
            completed();
            return;
        }

        processDialog(levelObject.getDialog("afterwordDialog"), delegate {
            processComics(levelObject, true, delegate {
                processBriefing(levelObject.getAfterword(), completed);
            });
        });
    }
    #endregion

    /// <summary>
    /// The comics and dialog in progress are kept so the completion callbacks act on the same
    /// instances.
    /// </summary>
    private Comics myCurrentComics;
    private Dialog myCurrentDialog;
    private Mutex myMutex;
}

}
