/*
 * Keeps the game's UI windows in eight stacked layers, sends window events from the top layer
 * down, and tracks mouse and keyboard state for the rest of the UI. Each frame, _tick reads the
 * mouse buttons and casts a ray from the main camera, keeping only hits on colliders registered to
 * a BaseObject. _onGUI keeps the set of held keys that isKeyPressed reads. Opening a System window
 * captures a blurred copy of the screen as a backdrop. It also holds a shared fog screen, counted
 * by reference, and pauses updates of the lower layers until the System window is removed.
 */
namespace ni.ui
{
	using ni.algo.collection;
	using ni.@async;
	using ni.events;
	using ni.game.based;
	using ni.screen;
	using ni.serialization;
	using ni.tween;
	using ni.tween.ease;
	using ni.utils.material;
	using ni.utils.mesh;
	using ni.utils.str;
	using ni.utils.math;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

    public class WindowManager
	{
		/// <summary>
		/// Indexed by (int)WindowType in addWindow and by fixed indices in the start and stop
		/// helpers, so the constructor must add layers in the enum's numeric order.
		/// </summary>
		private List<WindowsLayer> myLayers = new List<WindowsLayer>();

		/// <summary>
		/// Rebuilt by every _tick: each registered, non-ignored collider under the cursor, mapped
		/// to its ray hit.
		/// </summary>
		private Dictionary<Collider,RaycastHit> myHoveredColliders = new Dictionary<Collider,RaycastHit>();
		private HashSet<Collider> myIgnoredColliders = new HashSet<Collider>();
		/// <summary>
		/// Maps physics colliders back to the UI objects that own them; _tick treats a null lookup
		/// result as a collider that is not part of the UI.
		/// </summary>
		private HashMap<Collider,BaseObject> myColliders = new HashMap<Collider,BaseObject>();
		private Dictionary<Str,IBaseObjectFabric> myWindowFactories = new Dictionary<Str,IBaseObjectFabric>();
	
		/// <summary>
		/// Replaced by each _tick that reaches the raycast; when the pointer is over an EventSystem
		/// object, _tick returns early and the previous array stays.
		/// </summary>
		private RaycastHit[] myRaycastHits;
		private RaycastHit myTopRaycastHit;
		
		private BaseObject myOnTopWindow;
		
		/// <summary>
		/// Taken from Core.eventRouter once, when the type is first used.
		/// </summary>
		private static EventRouter staticEventRouter = Core.eventRouter;

		private Material myFogShaderMaterial = MaterialUtils.allocMaterialHSBA("FogShaderMaterial");
		private BaseObject myFogScreen;
		/// <summary>
		/// Reference count of callers wanting the fog screen; only the 0→1 and 1→0 transitions add
		/// or remove the window.
		/// </summary>
		private int myFogCount = 0; 

		private float myScrollWheelInput;

		private bool myLBPressed;
		/// <summary>
		/// Set when a button goes down over an EventSystem object; cleared only once the pointer is
		/// off that UI and both buttons are up.
		/// </summary>
		private bool myMouseLockedByUI;
		private bool myRBPressed;
		
		/// <summary>
		/// Clicked flags are true only on the frame a button went down; Pressed flags stay true
		/// while it is held.
		/// </summary>
		private bool myLBClicked;
		private bool myRBClicked;

		/// <summary>
		/// When set, isKeyPressed reports false for every key, except in editor mode.
		/// </summary>
		private bool myKeyBlock;

	    /// <summary>
	    /// Filled by KeyDown and KeyUp events in _onGUI. Cleared on application pause changes so
	    /// that keys held at that moment are not reported as still down.
	    /// </summary>
	    private HashSet<KeyCode> myPressedKeys = new HashSet<KeyCode>();

		public WindowManager()
		{
			// Order here sets each layer's index: Main=0 … SystemTopNoModal=7.
			// stopUpdatingWindows, startUpdatingWindows and resetUpdatingWindowsAfterSystemRemoved
			// depend on these positions.
			myLayers.Add( new WindowsLayer(this, getLayerZBase(WindowType.Main), false, true) );
			myLayers.Add( new WindowsLayer(this, getLayerZBase(WindowType.HUD), false) );
			myLayers.Add( new WindowsLayer(this, getLayerZBase(WindowType.Form), false) );
			myLayers.Add( new WindowsLayer(this, getLayerZBase(WindowType.Popup), true) );
			myLayers.Add( new WindowsLayer(this, getLayerZBase(WindowType.Tooltip), false) );
			myLayers.Add( new WindowsLayer(this, getLayerZBase(WindowType.System), true, true) );
			myLayers.Add( new WindowsLayer(this, getLayerZBase(WindowType.SystemTop), true) );
			myLayers.Add( new WindowsLayer(this, getLayerZBase(WindowType.SystemTopNoModal), false) );
			
			// Window events raised anywhere reach dispatchEvent, which offers them to the layers
			// from the top down.
			WindowEvent.listen(dispatchEvent);

			staticEventRouter.registerListener<ChangeFullscreenEvent>((evt) =>
			{
				setFullscreen(Screen.fullScreen);
			});

			staticEventRouter.registerListener<ApplicationPauseChangedEvent>((evt) =>
			{
                myPressedKeys.Clear();
            });
		}

		/// <summary>
		/// Creates the fog object once, on first use, and parks its transform through Core; later
		/// calls return the same object.
		/// </summary>
		private BaseObject getFogScreen()
		{
			if (myFogScreen == null)
			{
				myFogScreen = BaseObject.createObject<BaseObject>();
				myFogScreen.name = "fogScreen";
				Core.park(myFogScreen.transform);
			}

			return myFogScreen;
		}

		/// <summary>
		/// For example, two System windows opening raise the count to 2 but add the fog window only
		/// once.
		/// </summary>
		public void addFogScreen()
		{
			if (myFogCount == 0)
			{
				addWindow(getFogScreen(), WindowType.SystemTop);
			}
			myFogCount++;
		}

		/// <summary>
		/// The window is removed only when the count drops back to 0; an unbalanced extra call is
		/// clamped to 0 instead of going negative.
		/// </summary>
		public void removeFogScreen()
		{
			myFogCount--;
			if (myFogCount == 0)
			{
				removeWindow(getFogScreen());

			}
			else if (myFogCount < 0)
			{
				myFogCount = 0;
			}
		}

		public BaseObject getRegisteredCollider(Collider collider)
		{
			return myColliders[collider];
		}
		
		public void registerCollider(Collider collider, BaseObject baseObject)
		{
			myColliders.Add(collider, baseObject);
		}

		public void unRegisterCollider(Collider collider)
		{
			myColliders.Remove(collider);
		}

		/// <summary>
		/// Restores layer updating first, then scans from the top layer down to the first layer
		/// that has a window. onWindowOnTopEvent fires only when that window differs from the last
		/// one reported. If every layer is empty, the stored top window is left as it was.
		/// </summary>
		public void afterRemoveWindow()
		{
			resetUpdatingWindowsAfterSystemRemoved();
			for (int i = myLayers.Count - 1; i >= 0; --i)
			{
				WindowsLayer layer = myLayers[i];
				BaseObject window = layer.getWindowOnTop();
				if (window != null)
				{
					if (window != myOnTopWindow)
					{
						myOnTopWindow = window;
						myOnTopWindow.onWindowOnTopEvent();
					}
					break;
				}
			}
		}
		
		/// <summary>
		/// Same top-down scan as afterRemoveWindow, but without notifying the window.
		/// </summary>
		public BaseObject getWindowOnTop()
		{
			for (int i = myLayers.Count - 1; i >= 0; --i)
			{
				WindowsLayer layer = myLayers[i];
				BaseObject window = layer.getWindowOnTop();
				if (window != null)
				{
					return window;
				}
			}
			
			return null;
		}

		/// <summary>
		/// With the constructor's order, Form (index 2) maps to 400. The values fall as the index
		/// rises, which matches _tick taking the smallest z as the topmost hit.
		/// </summary>
		public float getLayerZBase(WindowType windowType)
		{
			return LayerZBase[(int)windowType];
		}
		
		public void registerWindowFabric(Str windowPath, IBaseObjectFabric windowFabric)
		{
			myWindowFactories.Add(windowPath, windowFabric);
		}

		public void addWindow(BaseObject window, WindowType windowType = WindowType.Form)
		{
			// The window learns its type before its layer receives it.
			UIWindowBaseObject winBaseObj = window as UIWindowBaseObject;
			if (winBaseObj != null)
			{
				winBaseObj.setWindowType(windowType);
			}
			myLayers[(int)windowType].addWindow(window);
		}

		/// <summary>
		/// Every layer is asked to remove it, so callers need not know which layer holds the
		/// window.
		/// </summary>
		public void removeWindow(BaseObject window)
		{
			for (int i = myLayers.Count - 1; i >= 0; --i)
			{
				WindowsLayer layer = myLayers[i];
				layer.removeWindow(window);
			}
		}
	
		/// <summary>
		/// Returns null when "children" is missing or empty.
		/// </summary>
		private JsonSerializer getFirstChildren(JsonSerializer serializer)
		{
			JsonSerializer.Array children = serializer.getArray("children");
			if (children != null && children.size() > 0)
			{
				JsonSerializer item = children.getItem(0);
				return item;
			}
			return null;
		}

		/// <summary>
		/// A registered factory takes priority, and its instance is cast directly, so a non-window
		/// instance throws. Otherwise a new object of the given type is created. No file is loaded
		/// on either path.
		/// </summary>
		public UIWindowBaseObject addWindowAsComponent(Str windowFile, Type type)
		{
			myWindowFactories.TryGetValue(windowFile, out IBaseObjectFabric windowFabric);
			if (windowFabric != null)
			{
				BaseObject windowBase = windowFabric.createInstance();
				UIWindowBaseObject winBaseObject = null;
				winBaseObject = (UIWindowBaseObject)windowBase;

				return winBaseObject;
			}

			return BaseObject.createObject<UIWindowBaseObject>(type, false);
		}
		
		/// <summary>
		/// Reads the JSON file, then takes the first child of "foreground". Its "class" string
		/// picks the type through Type.GetType, and the new object then unserializes the rest of
		/// that child node.
		/// </summary>
		public TWindowControl loadWindowControl<TWindowControl>(string path) where TWindowControl : BaseObject
		{
			JsonSerializer serializer = JsonSerializer.createFromTextFile( Str.create(path), true );
		
			JsonSerializer foreground = serializer.getObject("foreground");
			JsonSerializer winSerializer = getFirstChildren(foreground);
			
			string classNameStr = winSerializer.getString("class", string.Empty);

			TWindowControl windowControl = BaseObject.createObject<TWindowControl>(Type.GetType(classNameStr), false);
			windowControl.unSerialize(winSerializer);

			return windowControl;
		}

		public TWindow createAsControl<TWindow> (string name) where TWindow : UIWindowBaseObject
		{
			// Path separators become underscores so the path can serve as a GameObject name.
			string str = name.Replace('/', '_');
			GameObject gameObject = new GameObject(str);
			TWindow window = gameObject.AddComponent<TWindow>();

			return window;
		}

		public TWindow createWindow<TWindow>(WindowType windowType = WindowType.Form) where TWindow : UIWindowBaseObject
		{
			TWindow window = createAsControl<TWindow>( typeof(TWindow).FullName );
			addWindow(window, windowType);
			return window;
		}

		public void setFullscreen(bool isFullscreen)
		{
			Core.screenManager.setScreenSize (isFullscreen);
		}

		/// <summary>
		/// Stops layers 5 down to 0 (System through Main); the later layers keep updating.
		/// </summary>
		private void stopUpdatingWindows()
		{
			for (int i = 5; i >= 0; --i)
			{
				WindowsLayer layer = myLayers[i];
				layer.stopUpdatingWindows();
			}
		}

		/// <summary>
		/// Restarts only layers 4 down to 0 (Tooltip through Main); the System layer is handled
		/// separately in resetUpdatingWindowsAfterSystemRemoved.
		/// </summary>
		private void startUpdatingWindows()
		{
			for (int i = 4; i >= 0; --i)
			{
				WindowsLayer layer = myLayers[i];
				layer.startUpdatingWindows();
			}
		}
		
		private void resetUpdatingWindowsAfterSystemRemoved()
		{
			// When the System layer reports that it still exists, the screen size is reapplied and
			// the lower layers stay paused. Otherwise they restart.
			bool layerExist = myLayers[5].resetUpdatingWindowsAfterSystemRemoved();
			if (layerExist)
			{
				this.setFullscreen(Screen.fullScreen);
				return;
			}
			this.startUpdatingWindows();
		}
		
		/// <summary>
		/// Renders the main camera once into a RenderTexture with the blur effect on and copies the
		/// pixels into a texture. The copy goes through PNG and into a second texture, and the
		/// temporary textures are destroyed. The result is shown on a plane that fades in over 0.5
		/// s.
		/// </summary>
		private BaseObject createBlurScreen(BaseObject window)
		{
			int width = Screen.width;
			int height = Screen.height;
			Camera mainCamera = Core.mainCamera;

			RapidBlurEffect blurEffect = mainCamera.gameObject.GetOrCreate<RapidBlurEffect>();
			blurEffect.DownSampleNum = 3;
			blurEffect.BlurSpreadSize = 0.0f;
			blurEffect.BlurIterations = 4;
			blurEffect.enabled = true;

			RenderTexture renderTexture = new RenderTexture(width, height, 24);
			renderTexture.name = "createBlurScreen_rt";
			mainCamera.targetTexture = renderTexture;
			
			Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
			renderTexture.name = "createBlurScreen_screenShot";
			mainCamera.Render();
			RenderTexture.active = renderTexture;
			screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			mainCamera.targetTexture = null;
			RenderTexture.active = null;
			
			BaseObject.destroy(renderTexture);

			byte[] bytes = screenShot.EncodeToPNG();
			Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
			texture.name = "createBlurScreen";
			texture.LoadImage(bytes);

			BaseObject.destroy(screenShot);

			BaseObject blurScreen = BaseObject.createObject<BaseObject>();

			// The plane's size is the world position of the screen's top-right corner.
			Vector3 size = Core.mainCamera.ScreenToWorldPoint( new Vector3(width, height) );
			MeshUtils.createPlaneMesh(blurScreen, size.x, size.y);
			
			MeshRenderer renderer = blurScreen.GetComponent<MeshRenderer>();
			// The texture is set on the shared fog material; reading renderer.material below gives
			// this renderer its own copy, so the alpha tweens affect only this plane.
			renderer.sharedMaterial = myFogShaderMaterial;
			renderer.sharedMaterial.mainTexture = texture;
			
			blurEffect.enabled = false;

			renderer.material.SetVector("_HSLAAdjust", new Vector4(0, 0, 0, 0));
			
			Tween tween = new Tween(0.5f, 0, 1, EaseExponential.easeOut, (value)=>
			{
				float alpha = (float)value;
				renderer.material.SetVector("_HSLAAdjust", new Vector4(0, 0, 0, alpha));
			});
			// When the fade ends, the lower layers stop updating, the window is shown, and the fog
			// count taken by openWindow is released.
			tween.setTweenCompletedDelegate(
				()=>
				{
					stopUpdatingWindows();
					window.setActive(true);
					removeFogScreen();
				});

			TweenEngine.addTween(tween);
			
			// The captured texture lives as long as the blur plane.
			blurScreen.addDestroyHandler(()=>
			{
				BaseObject.destroy(texture);
			});
			
			blurScreen.name = "createBlurScreen";
			return blurScreen;
		}
	
		/// <summary>
		/// Uses a registered factory when one exists, and loads the file only if that factory asks
		/// for it. Otherwise it creates the window by type and always loads the file. The
		/// GameObject is named after the file, with slashes turned into underscores.
		/// </summary>
		public TWindow openWindow<TWindow>(Str windowFile, WindowType windowType = WindowType.Form, Vector3 localPosition = default(Vector3)) where TWindow : UIWindowBaseObject
		{
			TWindow popupWindow;
			myWindowFactories.TryGetValue(windowFile, out IBaseObjectFabric windowFabric);
			if (windowFabric != null)
			{
				BaseObject windowBase = windowFabric.createInstance();
				popupWindow = windowBase as TWindow;
				addWindow(popupWindow, windowType);
				if (windowFabric.needLoadFromFile())
				{
					popupWindow.loadFromFile(windowFile);
				}
			}
			else
			{
				popupWindow = createWindow<TWindow>(windowType);
			    popupWindow.loadFromFile(windowFile);
			} 
			
			Str goName = windowFile.replace("/", "_");
			popupWindow.gameObject.name = goName.String;

			if (windowType == WindowType.System)
			{ 
				addFogScreen();

				// Hidden during capture so the window does not appear in its own blurred backdrop.
				popupWindow.setActive(false);
				BaseObject blurScreen = createBlurScreen(popupWindow);
				// One unit farther in z than the window, so the window stays in front.
				blurScreen.transform.position = new Vector3(0, 0, popupWindow.transform.localPosition.z + 1);
				popupWindow.setActive(true);
				
				popupWindow.transform.SetLocalY(-0.3f);

				// Scales from 0.6 up to 1.06 over 0.5 s, then settles to 1 over 0.1 s. Meanwhile a
				// second tween moves the window from y −0.3 up to 0 over 0.5 s.
				ITween scaleInTween = new TweenChain(new ITween[] {
					new Tween(0.5f, 0.6f, 1.06f, EaseExponential.easeOut, (value)=>
					{
                        float scale = (float)value;
                        popupWindow.transform.localScale = new Vector3(scale, scale, 1);
                    }),
					new Tween(0.1f, 1.06f, 1, EaseLinear.easeNone, (value) =>
					{
                        float scale = (float)value;
                        popupWindow.transform.localScale = new Vector3(scale, scale, 1);
                    })
				});
				
				ITween scaleInTweenID = TweenEngine.addTween(scaleInTween);

			    ITween moveInTweenID = TweenEngine.addTween(
					new Tween(0.5f, -0.3f, 0, null, (value) =>
					{
                        popupWindow.transform.localPosition = new Vector3(0, (float)value, popupWindow.transform.localPosition.z);
                    })
				);

				// The backdrop becomes the window's child only after the scale chain finishes.
				scaleInTweenID.setTweenCompletedDelegate(() =>
				{
					popupWindow.addChild(blurScreen);
				});
				
				// Destroying the window also destroys its backdrop and stops any tween still
				// running.
				popupWindow.addDestroyHandler(()=>
				{
					blurScreen.destroy();
					scaleInTweenID.destroy();
					moveInTweenID.destroy();
				});
			}
			
			return popupWindow;
		}
		
		/// <summary>
		/// The object is accessible only if every layer allows it; one refusal is enough to return
		/// false.
		/// </summary>
		public bool isWindowAccessibleForEvents(BaseObject obj)
		{
			for (int i = myLayers.Count - 1; i >= 0; --i)
			{
				WindowsLayer layer = myLayers[i];
				if (!layer.isWindowAccessibleForEvents(obj))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Layers are tried from the top down, and the first one that returns true handles the
		/// event alone.
		/// </summary>
		public void dispatchEvent(WindowEvent _event)
		{
			for (int i = myLayers.Count - 1; i >= 0; --i)
			{
				WindowsLayer layer = myLayers[i];
				if (layer.dispatchEvent(_event))
				{
					break;
				}
			}
		}

		public void removeAllWindows()
		{
			for (int i = myLayers.Count - 1; i >= 0; --i)
			{
				WindowsLayer layer = myLayers[i];
				layer.removeAllWindows();
			}
		}

		public void removeWindowsByName(string name)
		{
			for (int i = myLayers.Count - 1; i >= 0; --i)
			{
				WindowsLayer layer = myLayers[i];
				layer.removeWindowsByName(name);
			}
		}

		public bool hasCollision(Collider collider, out RaycastHit hit)
		{
			// A null collider gives a default hit and false, without a lookup.
			if (collider == null)
			{
				hit = new RaycastHit();
				return false;
			}
			
			return myHoveredColliders.TryGetValue(collider, out hit);
		}
		
		public RaycastHit getTopCollision()
		{
			return myTopRaycastHit;
		}
		
		/// <summary>
		/// Returns a default RaycastHit when the collider is not hovered this frame.
		/// </summary>
		public RaycastHit getCollision(Collider collider)
		{
			myHoveredColliders.TryGetValue(collider, out RaycastHit hit);
			return hit;
		}

		public bool isMouseLockedByUI()
		{
			return myMouseLockedByUI;
		}

		public bool isLBPressed()
		{
			return myLBPressed;
		}

		public bool isRBPressed()
		{
			return myRBPressed;
		}
		
		public bool isAnyPressed()
		{
			return isLBPressed() || isRBPressed();
		}
	
		public bool isLBClicked()
		{
			return myLBClicked;
		}
		
		public bool isRBClicked()
		{
			return myRBClicked;
		}
		
		public bool isAnyClicked()
		{
			return isLBClicked() || isRBClicked();
		}

		public Vector3 getMousePoint()
		{
			return Input.mousePosition;
		}

		public void addColliderToIgnoreList(Collider collider)
		{
			myIgnoredColliders.Add(collider);
		}

		public void removeColliderFromIgnoreList(Collider collider)
		{
			myIgnoredColliders.Remove(collider);
		}
		
		public bool isColliderInIgnoreList(Collider collider)
		{
			return myIgnoredColliders.Contains(collider);
		}

		public bool isRaycastHitsEmpty()
		{
			return myRaycastHits.Length == 0;
		}

		public bool isHoveredCollidersEmpty()
		{
			return myHoveredColliders.Count == 0;
		}

		public float getScrollWheelInput()
		{
			return myScrollWheelInput;
		}
	
		/// <summary>
		/// Called once per frame. While the pointer is over an EventSystem object, all mouse flags
		/// and hovers are cleared and the method returns. In that case the lock is set if a button
		/// is held.
		/// </summary>
		public void _tick()
		{
			myScrollWheelInput = Input.GetAxis("Mouse ScrollWheel");
			bool lbPressed = Input.GetMouseButton(0);
			bool rbPressed = Input.GetMouseButton(1);
			if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
			{
				if (lbPressed || rbPressed)
				{
					myMouseLockedByUI = true;
				}
				myLBPressed = false;
				myRBPressed = false;
				myLBClicked = false;
				myRBClicked = false;
				myHoveredColliders.Clear();
				myTopRaycastHit = new RaycastHit();
				return;
			}
			else
			{
				if (myMouseLockedByUI)
				{
					if (!lbPressed && !rbPressed)
					{
						myMouseLockedByUI = false;
					}
				}
			}

			myLBPressed = lbPressed;
			myRBPressed = rbPressed;
			
			myLBClicked = Input.GetMouseButtonDown(0);
			myRBClicked = Input.GetMouseButtonDown(1);
			
			myHoveredColliders.Clear();
			
			Ray cameraRay = Core.mainCamera.ScreenPointToRay( getMousePoint() );
			float rayLength = float.PositiveInfinity;
			
			myRaycastHits = Physics.RaycastAll( cameraRay, rayLength );
			if (myRaycastHits.Length > 0)
			{
				float min = float.PositiveInfinity;
				
				// Skips ignored colliders, unregistered colliders, and objects whose alpha test
				// rejects the hit. The top hit is the one with the smallest point.z: hits at z 5
				// and 2 make the z 2 hit the top.
				for (int i = 0; i < myRaycastHits.Length; i++)
				{
					RaycastHit hit = myRaycastHits[i];
					if (myIgnoredColliders.Contains(hit.collider))
					{
						continue;
					}
					
					BaseObject obj = myColliders[hit.collider];
					
					if (obj != null)
					{
						
						if (obj.useAlphaWithCollider && !obj.testAlphaForHit(hit))
						{
							continue;
						}
						
						if (obj != null)
						{
							myHoveredColliders.Add(hit.collider, hit);
							
							if (hit.point.z < min)
							{
								myTopRaycastHit = hit;
								min = hit.point.z;
							}
						}
					}
				}
			}
			if (myHoveredColliders.Count == 0)
			{
				myTopRaycastHit = new RaycastHit();
			}
			
			// The click event is queued as a job rather than fired here. If both buttons go down
			// on the same frame, only the left click is reported.
			if (myLBClicked)
			{
				Core.jobProcessor.queueJob(0, new JobDelegate(()=> { staticEventRouter.fireEvent(new MouseClickEvent(true)); } ), "FireMouseClickEvent", false);
			}
			else if (myRBClicked)
			{
				Core.jobProcessor.queueJob(0, new JobDelegate(()=> { staticEventRouter.fireEvent(new MouseClickEvent(false)); } ), "FireMouseClickEvent", false);
			}
		}
	
		public void blockKeyPressed(bool block)
		{
			myKeyBlock = block;
		}
		
		/// <summary>
		/// Keys are read from the set kept by _onGUI. The shift keys are also polled directly, so
		/// they report as held even when they are not in the set.
		/// </summary>
		public bool isKeyPressed(KeyCode keyCode)
		{
			if (myKeyBlock && !Core.EDITOR_MODE)
			{
				return false;
			}

		    if (!myPressedKeys.Contains(keyCode))
		    {
		        if (keyCode == KeyCode.LeftShift)
		        {
		            return Input.GetKey(KeyCode.LeftShift);
		        }
		        if (keyCode == KeyCode.RightShift)
		        {
		            return Input.GetKey(KeyCode.RightShift);
		        }
		        

		        return false;
		    }

		    return true;
		}

		public bool isAnyShiftPressed()
		{
			return isKeyPressed(KeyCode.LeftShift) || isKeyPressed(KeyCode.RightShift);
		}
		
		public bool isAnyAltPressed()
		{
			return isKeyPressed(KeyCode.LeftAlt) || isKeyPressed(KeyCode.RightAlt);
		}
		
		public bool isAnyControlPressed()
		{
			return isKeyPressed(KeyCode.LeftControl) || isKeyPressed(KeyCode.RightControl);
		}

		/// <summary>
		/// A KeyDown fires KeyDownEvent only when the key is not already held, so repeated KeyDowns
		/// for a held key are dropped. Every KeyUp removes the key and fires KeyUpEvent.
		/// </summary>
		public void _onGUI()
		{
			Event e = Event.current;

			if (e.isKey)
			{
				KeyCode keyCode = e.keyCode;
				if (keyCode == KeyCode.None)
				{
					return;
				}
				EventType eventType = e.type;
				if (eventType == EventType.KeyDown)
				{
					if (!myPressedKeys.Contains(keyCode))
					{
						myPressedKeys.Add(keyCode);
						staticEventRouter.fireEvent(new KeyDownEvent(keyCode));
					}
				}
				else if (eventType == EventType.KeyUp)
				{
					myPressedKeys.Remove(keyCode);
					staticEventRouter.fireEvent(new KeyUpEvent(keyCode));
				}

			}
		}
		
		/// <summary>
		/// Base z for each layer, indexed by (int)WindowType.
		/// </summary>
		private static float[] LayerZBase = {900, 500, 400, 300, 200, 100, 50, 10};
	}
}
