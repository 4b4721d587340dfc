/*
 * Coordinates moving between levels and UI windows: it tears down the current scenes, creates a
 * fresh active scene, then builds a LevelObject or a window inside it. Transitions usually start
 * by killing gameplay tweens and jobs, optionally fading a black shade in, firing
 * LevelUnLoadedEvent, and doing the swap in a job queued after a delay. The shade is a lazily
 * built offscreen camera window whose tint intensity is tweened. Each loaded path is pushed onto a
 * bounded state stack, and the static InLevel flag follows the load and unload events.
 */
namespace ni.game.based
{
	using utils.calc;
	using System;
	using System.Text.RegularExpressions;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using ni.utils.math;
	using ni.async;
	using ni.events;
	using ni.editors;
	using ni.serialization;
	using ni.resources;
	using ni.ui;
	using ni.utils.debug;
	using ni.utils.str;
	using ni.algo.collection;
	using ni.utils;
	using ni.exceptions;
	using ni.tween;
	using ni.tween.ease;
	using ni.camera;
    using ni.game.gameresources;
    using ni.game.gameresources.events;
    using ni.game.logic;

    /// <summary>
    /// Registers for level load and unload events at construction, so it must be created after
    /// Core.eventRouter exists.
    /// </summary>
    public class LevelManager
	{
        /// <summary>
        /// Static, so every instance and static caller reads the same flag.
        /// </summary>
        private static bool myInLevel = false;

        public LevelManager() 
        {
            log.i("blue", "core", "LevelManager is up");
                       
            int sceneCount = SceneManager.sceneCount;
            // Records the scenes already open at startup so the first unloadAllScenes also unloads
            // them.
            for (int i = 0; i < sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                log.i("blue", "LevelManager", "Active scene: " + scene.name);
                myScenes.Add(scene);
            }

            Core.eventRouter.registerListener<LevelLoadedEvent>(onLevelLoadedHandler);
            Core.eventRouter.registerListener<LevelUnLoadedEvent>(onLevelUnLoadedHandler);
		}

        private void onLevelLoadedHandler(LevelLoadedEvent anEvent)
        {
            // InLevel turns true only 500 ms after the loaded event, while unloading clears it at
            // once.
            Core.jobProcessor.queueJob(500, () =>
            {
                InLevel = true;
            }, "test");
        }

        private void onLevelUnLoadedHandler(LevelUnLoadedEvent anEvent)
        {
            InLevel = false;
        }

        public static bool InLevel
        {
            get
            {
                return myInLevel;
            }

            set
            {
                myInLevel = value;
            }
        }

        public Str getPreviousStatePath ()
        {
            return myStates.peekPrev ();
        }

        public void setLevelObjectType(Type levelObjectType)
        {
            myLevelObjectType = levelObjectType;
        }

		public void fadingOn()
		{
			myFading = true;		
		}

		public UIWindowBaseObject getShadeWindow()
		{
			// Built once on first use and then reused for every later fade.
			if (myShadeWindow == null)
			{
				myShadeWindow = BaseObject.createObject<UIWindowBaseObject>();
				myShadeWindow.name = "ShadeWindow";
				
				OffscreenCameraTexture offscreenCameraTexture = BaseObject.createObject<OffscreenCameraTexture>();
				myShadeWindow.addChild(offscreenCameraTexture);
				// The offscreen camera renders into a 200×200 texture.
				offscreenCameraTexture.myTextureSizeX = 200;
				offscreenCameraTexture.myTextureSizeY = 200;
				offscreenCameraTexture._onCreated();
				// The camera first sees every layer, and the calls below remove the UI-specific
				// ones from its mask.
				offscreenCameraTexture.getCamera().cullingMask = ~0;
				// The tint starts black at half intensity, and the shading tweens later drive its
				// intensity between 0 and 1.
				myTint = offscreenCameraTexture.gameObject.AddComponent<VellaLioOtherTintShader2>();
				myTint._Tint = Color.black;
				myTint._Intensity = 0.5f;
				myTint.updateShader();
				
				CameraUtils.excludeLayer(offscreenCameraTexture.getCamera(),"Offscreen");
				CameraUtils.excludeLayer(offscreenCameraTexture.getCamera(),"Offscreen1");
				CameraUtils.excludeLayer(offscreenCameraTexture.getCamera(),"CompoundButton");
                CameraUtils.excludeLayer(offscreenCameraTexture.getCamera(), "SlideArea");


                // Kept inactive and parked until a shading tween turns it on.
                myShadeWindow.setActive(false);
				Core.park(myShadeWindow.transform);
			}
			return myShadeWindow;
		}
		
		public void unloadAllScenes ()
		{
			Core.windowManager.removeAllWindows ();
			
			GameObject levelObjects = GameObject.Find ("LevelObjects");
			if (levelObjects != null)
			{
                // Renaming the outgoing root keeps a later GameObject.Find("LevelObjects") from
                // returning it while its scene is still being unloaded asynchronously.
                levelObjects.name = String.Empty;
			}
			
            foreach(Scene scene in myScenes)
            {
			    log.i("yellow","LevelManager", "Unload scene: " + scene.name);
                SceneManager.UnloadSceneAsync(scene);
            }
            // Unloads are only started here, but the list is cleared at once, so the new scene is
            // tracked on its own.
            myScenes.Clear();
            Core.resourceManager.freeResources ();
        }

        public string sceneName ()
        {
            // Incremented before use, so the first name is "scene1", then "scene2", and so on.
            sceneCounter++;
            return "scene" + sceneCounter;
        }

        public Scene createScene(string sceneName)
        {
            Scene scene = SceneManager.CreateScene(sceneName);
            // Making it active means objects created after this call land in the new scene.
            SceneManager.SetActiveScene(scene);
            myScenes.Add(scene);
            log.i("blue", "LevelManager", "Scene transfered to: " + sceneName);
            return scene;
        }

        public void loadScene (string sceneName)
		{
            SceneManager.LoadScene (sceneName, LoadSceneMode.Single);
            myScenes.Add(SceneManager.GetSceneByName(sceneName));
            log.i("blue", "LevelManager", "Scene loaded: " + sceneName);
		}

        public void loadSceneAsync(string sceneName, int timeoutInMilliSeconds)
        {
            // After the delay the current scenes are dropped and the named scene is loaded in
            // Single mode.
            Core.jobProcessor.queueJob(timeoutInMilliSeconds, () =>
            {
                Core.levelManager.unloadAllScenes();
                loadScene(sceneName);
            }, "Transfer Scene : " + sceneName);
        }

        /// <summary>
        /// Concatenates every digit in the path, so "World2/Level15" becomes "215" before parsing.
        /// </summary>
        public static int getLevelNumFromPath(string path)
        {
            string numText = Regex.Replace(path, @"[^0-9]", "");
            int res = 0;
            NIMathUtils.TryParse(numText, out res);
            return res;
        }

        private void destroyTween ()
		{
			if (myShadingTween != null)
			{
				myShadingTween.destroy ();
				myShadingTween = null;
			}
		}

		public void createShadingTween (TweenCompleted tweenCompleted = null)
		{
			getShadeWindow().setActive(true);
			getShadeWindow().transform.localPosition = Vector3.zero;

			destroyTween ();
            // With fading off, the callback runs at once and the shade window stays active without
            // a tween.
            if (!myFading)
            {
                if(tweenCompleted != null)
                {
                    tweenCompleted();
                }
                return;
            }

            // A fade-in restarts from zero, but if an unshade is running its intensity is left
            // alone.
            if (!myShadingOut)
            {
                myTint._Intensity = 0;
                myTint.updateShader();
            }
            // Fades the tint from 0 to 1 over 0.5 s linearly, and updates are skipped while an
            // unshade owns the tint.
            myShadingTween = new Tween(0.5f, 0, 1, EaseLinear.easeNone, (value) =>
            {
                if (myShadingOut)
                {
                    return;
                }
                myTint._Intensity = (float)value;
                myTint.updateShader();
            },false);

			myShadingTween.setTweenCompletedDelegate (() =>
			{
				if (tweenCompleted != null)
				{
					tweenCompleted ();
				}
				
				// The callback runs before the tween is released.
				destroyTween ();

            });
            
			TweenEngine.addTween (myShadingTween);
		}

		public void createUnshadingTween (float shadingTime = 0.5f)
		{
            // A fade-out already in progress is not restarted.
            if(myShadingOut)
            {
                return;
            }
            myShadingOut = true;
			if (!myFading)
			{
				myShadingOut = false;
				return;
			}

			getShadeWindow ().setActive (true);
			myTint._Intensity = 1;
			myTint.updateShader();
			getShadeWindow().transform.localPosition = Vector3.zero;
			
			destroyTween ();
			
			// Fades from full intensity to 0 with an exponential ease-in, then hides the shade and
			// clears myShadingOut.
			myShadingTween = new Tween(shadingTime, 1, 0, EaseExponential.easeIn, (value) =>
			{
				myTint._Intensity = (float)value;
				myTint.updateShader();
			},false);

			myShadingTween.setTweenCompletedDelegate (() =>
			{
				destroyTween ();
				getShadeWindow ().setActive (false);
                myShadingOut = false;
            });
			
			TweenEngine.addTween (myShadingTween);
		}

        private void _loadLevelAsync (Str levelPath, int timeoutInMilliSeconds, bool directFile)
		{
			// Fired before the delay, so listeners such as onLevelUnLoadedHandler react before the
			// old scene goes away.
			Core.eventRouter.fireEvent<LevelUnLoadedEvent>(new LevelUnLoadedEvent());
			Core.jobProcessor.queueJob (timeoutInMilliSeconds, () =>
             {
				getShadeWindow().setActive(false);
				Core.levelManager.unloadAllScenes();
				// A new scene is made active before loading so the level objects are created
				// inside it.
				createScene (sceneName());
                __system_loadLevel(levelPath, directFile);
            }, "Load level : " + levelPath);
		}

        public void loadLevelAsync(Str levelPath, int timeoutInMilliSeconds, bool withShading = true, bool directFile = false)
        {
            // Gameplay tweens and jobs are cancelled first, so nothing from the old level runs
            // during the fade or the delay.
            TweenEngine.destroyGameplayTweens();
            Core.gameplayProcessor.cancelAllJobs();

            if (withShading)
            {
                createShadingTween(() =>
                {
                    _loadLevelAsync(levelPath, timeoutInMilliSeconds, directFile);
                });
            }
            else
            {
                _loadLevelAsync(levelPath, timeoutInMilliSeconds, directFile);
            }
        }

        public void loadWindowAsync<T>(Str windowPath,int timeoutInMilliSeconds, bool loadFromFile = true) where T : UIWindowBaseObject
		{
			TweenEngine.destroyGameplayTweens ();
			Core.gameplayProcessor.cancelAllJobs();

            createShadingTween(() =>
            {
                Core.eventRouter.fireEvent<LevelUnLoadedEvent>(new LevelUnLoadedEvent());
                // Same sequence as _loadLevelAsync, except the last step builds a window instead
                // of a level.
                Core.jobProcessor.queueJob(timeoutInMilliSeconds, () =>
                {
                    getShadeWindow().setActive(false);
                    Core.levelManager.unloadAllScenes();
                    createScene(sceneName());
                    loadWindow<T>(windowPath, loadFromFile);
                }, "Load window : " + windowPath);
            });
		}

		private T loadWindow<T>(Str windowPath, bool loadFromFile = true) where T : UIWindowBaseObject
		{
            myStates.push(windowPath);
            UIWindowBaseObject window = Core.windowManager.addWindowAsComponent (windowPath, typeof(T));
			// Named like a level root, so the next unloadAllScenes renames it.
			window.name = "LevelObjects";
			if (loadFromFile)
			{
				window.loadFromFile (windowPath);
			}
			// Uses the same Z of 900 as loaded levels.
			window.transform.SetZ (900f);
			Core.windowManager.addWindow (window, WindowType.Main);

			log.i("blue","LevelManager","Window loaded: " + windowPath);
			Core.eventRouter.fireEvent<UIWindowLoadedEvent> (new UIWindowLoadedEvent (windowPath, window));
			return window as T;
		}

        public LevelObject __system_loadLevel(Str levelPath, bool directFile)
		{
            myStates.push(levelPath);
            // This fixes bugs with runtime defined varaibles when a level with tutorial is run on next iteration
            List<CalcVarBase> vars = Core.logicManager.getVariables ();
			for (int i = 0; i < vars.Count; ++i)
			{
				CalcVarBase vr = vars [i];
				vr.setDefaultValue ();
			}

			LevelObject levelObject = LevelObject.createLevelObject(myLevelObjectType);
            if(! levelPath.String.Contains("tempLevel"))
            {
                // Paths containing "tempLevel" reuse the last real level number, which starts at
                // -1 if no numbered level has loaded yet.
                myPrevLevelNum = getLevelNumFromPath(levelPath.String);
                levelObject.setLevelNum(myPrevLevelNum);
            } else
            {
                levelObject.setLevelNum(myPrevLevelNum);
            }

            Core.eventRouter.fireEvent<LevelPreLoadEvent>(new LevelPreLoadEvent());
            // Load errors are registered and not rethrown, so the object still gets positioned,
            // added and announced.
            try
            {
                if (directFile)
                {
                    levelObject.loadFromDirectFile(levelPath);
                } else
                {
                    levelObject.loadFromFile(levelPath);
                }
            } catch (Exception e)
            {
                Core.errorManager.registerException(e);
            }

            levelObject.transform.SetZ(900f);
            // With 150 the background, grid and foreground layers sit at Z 0, -150 and -300.
            levelObject.setScaleForZ(150f);
            levelObject.onLoaded ();
			log.i("blue","LevelManager","Level loaded: " + levelPath);

			// Variables tagged "clearAfterLevelLoading" are reset after the file load, so any
			// values they got while loading are discarded.
			vars = Core.logicManager.getVariables (Str.create("clearAfterLevelLoading"));
			for (int i = 0; i < vars.Count; ++i)
			{
					CalcVarBase vr = vars [i];
							vr.setDefaultValue ();
			}

			Core.windowManager.addWindow (levelObject, WindowType.Main);
			// Fired last, after the level is added as the main window, and it starts the delayed
			// InLevel update.
			Core.eventRouter.fireEvent<LevelLoadedEvent> (new LevelLoadedEvent (levelObject));
			return levelObject;
		}

		public void loadLevelOrWindow (Str startLevel, int timeout = 0)
		{
			// Any path containing "Windows" is loaded as a plain window, and every other path
			// loads as a level with shading.
			if (startLevel.String.IndexOf ("Windows") != -1)
			{
				loadWindowAsync<UIWindowBaseObject> (startLevel, timeout);
			} 
            else
			{
                loadLevelAsync(startLevel, timeout, true);
			}
		}

		private UIWindowBaseObject myShadeWindow;
		private VellaLioOtherTintShader2 myTint;
		private bool myFading;
		private List<Scene> myScenes = new List<Scene>();
		private Type myLevelObjectType = typeof(LevelObject);
        private int sceneCounter = 0;
        private Tween myShadingTween;
        /// <summary>
        /// Holds at most 100 paths, and getPreviousStatePath reads from it.
        /// </summary>
        private FiniteStack<Str> myStates = new FiniteStack<Str>(100);
        private int myPrevLevelNum = -1;
        private bool myShadingOut;


    }
}
