/*
 * Defines the common base for mesh-driven animators and, through static members, a catalog of
 * animator definitions loaded from JSON resources. The static constructor first reads the registry
 * config (per-sequence FPS, object-to-category overrides, category suppress flags) and then the
 * object data. Object loading reads an atlas list per locale, collects each atlas's animations and
 * objects into myObjects, links entries that name a "base" to their base JSON, groups names into
 * categories and attaches part entries to their main object. createFromResource and createFromJson
 * turn a stored definition into a concrete animator chosen by its "format" field. Instances keep
 * own, parent and effect colour layers that updateShader combines into shader parameters; most
 * sequence members are virtual defaults that subclasses replace.
 */
using System;
using UnityEngine;
using ni.algo.collection;
using System.Collections.Generic;
using ni.game.based;
using ni.ui.dragdrop;
using ni.utils.str;
using ni.@async;
using ni.serialization;
using ni.io.file;
using ni.ee.components;
using ni.exceptions;
using ni.utils.material;


namespace ni.animation.mesh
{
public class MeshAnimator : ISerializable
{
    /// <summary>
    /// Patches are stored per object name in myPatches and run by createFromResource on the freshly
    /// built animator, after unserialization.
    /// </summary>
    public delegate void MeshAnimatorPatchDelegate(Str objectName, MeshAnimator meshAnimator);

    /// <summary>
    /// Used as the default for setFPSToRegistry; saveRegistry leaves out entries equal to it, so
    /// after a reload such sequences are simply absent from the FPS registry.
    /// </summary>
    public const int DefaultFPS = 30;

    /// <summary>
    /// Order matters: loadObjectsData reads CATEGORIES to pre-create category lists, and
    /// setCategory reads CATEGORY_REGISTRY, so both must be filled before objects are loaded.
    /// </summary>
    static MeshAnimator()
    {
        loadRegistry();
        loadObjectsData();
    }

    /// <summary>
    /// Backs getSequenceLength and getCurrentSequenceFrameCount; this class only initializes it, so
    /// any other value comes from a subclass through the protected property.
    /// </summary>
    protected int mySequenceFrameCount = 0;
    protected int SequenceFrameCount
    {
        get { return mySequenceFrameCount; }
        set { mySequenceFrameCount = value; }
    }

    /// <summary>
    /// Shared placeholder name kept until setName is called, for example by _createFromJson.
    /// </summary>
    static readonly Str str_noname = Str.create("<noname>");
    protected Str myName = str_noname;

    protected MeshRenderer myRenderer;
    /// <summary>
    /// Most click, drag-drop, collider and transform members dereference this without a check, so
    /// setBaseObject must run before any of them.
    /// </summary>
    BaseObjectHolder myBaseObject;
    protected bool myPlaying = true;
    protected int myDefaultSequence = 0;
    protected int myIdleSequence = -1;
    protected MeshCollider myCollider;
    protected bool myGameplayTime = false;
    /// <summary>
    /// getCameraIndex returns this value; the base setCameraIndex does not change it.
    /// </summary>
    protected int myCurrentCamera = 6;
    /// <summary>
    /// Written by recalculateBounds and read by the getBounds* and getFrame* helpers; myAABB, by
    /// contrast, is only returned by getAABB and never reassigned here.
    /// </summary>
    protected Bounds myBounds;
    protected Bounds myAABB = new Bounds();
    private bool myVisible = true;
    private bool myEnabled = true;
    bool myIsComposite = false;

    // NOTE: public to speed up CSSetAnim etc _sys methods (no need to set on/off Pause)
    public AutoArray<KeyFrameCommand> myCommands = new AutoArray<KeyFrameCommand>();

    private bool myPause = false;
    public bool Pause
    {
        get { return myPause; }
        set { myPause = value; }
    }

    /// <summary>
    /// The setter calls the same _sys_setEnabled hook as setEnabled, so a subclass can react to
    /// visibility and enabled changes in one place.
    /// </summary>
    public bool Visible
    {
        get { return myVisible; }
        set
        {
            myVisible = value;
            _sys_setEnabled();
        }
    }

    /// <summary>
    /// Neutral values: a zero HSB shift with alpha 1, and RGB 1 with T 0. All six colour layers
    /// start from them, and isShaderDataChanged and the effect overrides compare against them.
    /// </summary>
    protected static Vector4 myDefaultHSBA = new Vector4(0, 0, 0, 1);
    protected static Vector4 myDefaultRGBT = new Vector4(1, 1, 1, 0);

    /// <summary>
    /// Three layers per colour model: the animator's own value, a value pushed from a parent, and
    /// an effect value that, when not at its default, replaces the combined result in
    /// calculateHSBA/calculateRGBT.
    /// </summary>
    protected Vector4 myHSBA = myDefaultHSBA;
    protected Vector4 myParentHSBA = myDefaultHSBA;
    protected Vector4 myEffectHSBA = myDefaultHSBA;

    protected Vector4 myRGBT = myDefaultRGBT;
    protected Vector4 myParentRGBT = myDefaultRGBT;
    protected Vector4 myEffectRGBT = myDefaultRGBT;

    /// <summary>
    /// When set, updateShader always picks the tiling shader and derives tile counts from the
    /// transform scale divided by myTilingScaleX/Y.
    /// </summary>
    protected bool myIsTiled = false;
    public bool isTiled()
    {
        return myIsTiled;
    }

    protected float myTilingScaleX = 1;
    protected float myTilingScaleY = 1;

    public bool isComposite()
    {
        return myIsComposite;
    }
    public void _sys_setComposite(bool isComposite)
    {
        myIsComposite = isComposite;
    }
    /// <summary>
    /// True when any of the six colour layers differs from its default; updateShader uses this to
    /// choose between the HSBA shader and the plain unlit transparent one.
    /// </summary>
    protected bool isShaderDataChanged()
    {
        return myDefaultHSBA != myHSBA ||
            myDefaultRGBT != myRGBT ||
            myDefaultHSBA != myParentHSBA ||
            myDefaultRGBT != myParentRGBT ||
            myDefaultHSBA != myEffectHSBA ||
            myDefaultRGBT != myEffectRGBT;
    }
    public void setEnabled(bool isEnabled)
    {
        myEnabled = isEnabled;
        _sys_setEnabled();
    }

    public virtual bool isEnabled()
    {
        return myEnabled;
    }

    /// <summary>
    /// Hook run after myVisible or myEnabled changes; the base does nothing, so the flags only take
    /// effect in subclasses that override it.
    /// </summary>
    protected virtual void _sys_setEnabled()
    {
    }

    public virtual Str getAnimatorType()
    {
        return null;
    }

    /// <summary>
    /// The base returns an empty Bounds centred at the origin, so every getBounds* helper then
    /// yields 0 and getFrameWidth/Height are 0.
    /// </summary>
    public virtual Bounds recalculateBounds()
    {
        myBounds = new Bounds();
        return myBounds;
    }

    public Bounds getAABB()
    {
        return myAABB;
    }

    public virtual Material getMaterial()
    {
        return null;
    }

    public virtual void setMaterial(Material material)
    {
    }

    public virtual void setCameraIndex( int cameraIndex )
    {
    }

    public virtual int getCameraIndex()
    {
        return myCurrentCamera;
    }

    public virtual Str getSequenceName( int sequenceIndex )
    {
        return Str.Empty;
    }

    public virtual Sequence getSequence( Str sequenceName )
    {
        return null;
    }

    /// <summary>
    /// Releases the material returned by getMaterial via MaterialUtils; the base getMaterial
    /// returns null, so a real material comes only from a subclass override.
    /// </summary>
    public virtual void destroy()
    {
        MaterialUtils.freeMaterialHSBA(getMaterial());
    }

    public void setName(Str name)
    {
        myName = name;
    }

    public Str getName()
    {
        return myName;
    }

    public virtual AutoArray<Str> getSequences()
    {
        return null;
    }

    public virtual Str getCurrentSequenceName()
    {
        return null;
    }

    public virtual int setSequence(Str sequenceName, bool forceSwitching = false)
    {
        return 0;
    }

    public virtual void setSequence(int sequenceIndex, bool forceSwitching = false)
    {
    }

    public virtual int getSequenceIndex(Str sequenceName)
    {
        return 0;
    }

    public virtual Sequence getCurrentSequence()
    {
        return null;
    }

    public virtual int getCurrentSequenceIndex()
    {
        return 0;
    }

    public virtual int getCurrentSequenceFPS()
    {
        return 0;
    }

    public virtual void setCurrentSequenceFPS(int fps)
    {
    }
    
    public virtual void setSequenceFPS(Str sequenceName, int fps)
    {
    }

    public virtual int getSequenceFPS(Str sequenceName)
    {
        return 0;
    }
    public virtual void setInSequenceLength(Str sequenceName, int time)
    {
    }

    public virtual void setOutSequenceLength(Str sequenceName, int time)
    {
    }

    public int getDefaultSequence()
    {
        return myDefaultSequence;
    }
    
    public bool isPlaying()
    {
        return myPlaying;
    }

    public void play()
    {
        myPlaying = true;
    }

    /// <summary>
    /// The base only clears myPlaying and ignores the endOfAnimation callback.
    /// </summary>
    public virtual void stop(VoidDelegate endOfAnimation = null)
    {
        myPlaying = false;
    }

    public virtual void setEndAnimationHook(VoidDelegate endOfAnimation)
    {
    }

    public virtual void setFrame(int frameIndex)
    {
    }

    /// <summary>
    /// Delegates the alpha hit test to the base object, so a base object must already be set.
    /// </summary>
    public virtual bool testAlphaForHit(RaycastHit hit)
    {
        return getBaseObject().testAlphaForHit(hit);
    }

    public virtual int getSequenceLength(int sequenceIndex)
    {
        return SequenceFrameCount;
    }

    public int getCurrentSequenceFrameCount()
    {
        return SequenceFrameCount;
    }

    public virtual int getCurrentSequenceFrame()
    {
        return 0;
    }

    public virtual void update(float deltaTime, float gameplayDeltaTime)
    {
    }

    public virtual float getCurrentSequenceFrameTime()
    {
        return 0f;
    }

    public void serialize(JsonSerializer serializer)
    {
    }

    public virtual void unSerialize(JsonSerializer serializer)
    {
    }

    /// <summary>
    /// Replaces every left-click listener, whereas addLBClickListener and removeLBClickListener
    /// combine or detach single delegates on the same multicast field.
    /// </summary>
    public void setLBClickListener(VoidDelegate clickDelegate)
    {
        myBaseObject.myLBClickDelegate = clickDelegate;
    }

    public void addLBClickListener(VoidDelegate clickDelegate)
    {
        myBaseObject.myLBClickDelegate += clickDelegate;
    }

    public void removeLBClickListener(VoidDelegate clickDelegate)
    {
        myBaseObject.myLBClickDelegate -= clickDelegate;
    }

    public void setRBClickListener(VoidDelegate clickDelegate)
    {
        myBaseObject.myRBClickDelegate = clickDelegate;
    }

    public void enableDD(bool enableDragDrop)
    {
        myBaseObject.DDHelper.Enabled = enableDragDrop;
    }

    public void setDDListeners(VoidDelegate startDD, DragDropHelper.DragDelegate dragDD, VoidDelegate stopDD)
    {
        myBaseObject.DDHelper.myStartDragDelegate = startDD;
        myBaseObject.DDHelper.myDragDelegate = dragDD;
        myBaseObject.DDHelper.myStopDragDelegate = stopDD;
    }
    public BaseObject getBaseObject()
    {
        return myBaseObject;
    }

    /// <summary>
    /// Also records this animator as the holder's owner, linking the two in both directions.
    /// </summary>
    protected void setBaseObject(BaseObjectHolder baseObject)
    {
        myBaseObject = baseObject;
        myBaseObject.setOwner(this);
    }

    public virtual Collider getCollider() {
        // Fetches the MeshCollider on the base object, creating it when absent.
        return myBaseObject.GetOrCreate<MeshCollider>();
    }

    /// <summary>
    /// The first call obtains the collider and removes EnableMeshCleaning from its cooking options;
    /// later calls, while myCollider is still held, go to updateCollider instead. In both cases the
    /// collider is registered for hover with the optional listener and the base object is
    /// registered for updates.
    /// </summary>
    public virtual void addCollider(BaseObject listener = null)
    {
        if (myCollider == null)
        {
            myCollider = getCollider() as MeshCollider;
            myCollider.cookingOptions -= MeshColliderCookingOptions.EnableMeshCleaning;
        } else
        {
            updateCollider();
        }
        myBaseObject.registerHoverCollider(myCollider, listener);
        myBaseObject.registerForUpdates();
    }

    protected virtual void updateCollider()
    {
    }

    /// <summary>
    /// Clearing myCollider makes the next addCollider fetch the collider and adjust its cooking
    /// options again.
    /// </summary>
    public virtual void removeCollider()
    {
        myBaseObject.clearHoverCollider();
        myBaseObject.unRegisterForUpdates();
        myCollider = null;
    }

    public Transform transform
    {
        get
        {
            return myBaseObject.transform;
        }
    }

    /// <summary>
    /// Resource paths: the registry config, plus the two atlas-list files read for each locale by
    /// loadObjectsData.
    /// </summary>
    private static readonly Str strConfigMeshAnimatorRegistry = Str.create("Config/meshAnimatorRegistry");
    public static Str strAnimationMeshAnimator = Str.create("Animation/meshAnimator");
    public static Str strEngineAnimationMeshAnimator = Str.create("Animation/engineMeshAnimator");

    /// <summary>
    /// Returns every category key except "_sys_", including categories with no objects, sorted.
    /// </summary>
    public static List<string> getCategories()
    {
        List<string> res = new List<string>(myCategoriesMap.Count);
        var enumerator = myCategoriesMap.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var pair = enumerator.Current as HashMap<string, List<Str>>.Entry;
            if (pair.Key != "_sys_")
            {
                res.Add(pair.Key);
            }
        }
        res.Sort();
        return res;
    }

    /// <summary>
    /// Same as getCategories but also skips categories whose list is null or empty.
    /// </summary>
    public static List<string> getNotEmptyCategories()
    {
        List<string> res = new List<string>(myCategoriesMap.Count);
        var enumerator = myCategoriesMap.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var pair = enumerator.Current as HashMap<string, List<Str>>.Entry;
            if (pair.Value != null && pair.Value.Count > 0 && pair.Key != "_sys_")
            {
                res.Add(pair.Key);
            }
        }
        res.Sort();
        return res;
    }

    public static List<Str> getTypesForCategory(string category)
    {
        return myCategoriesMap[category];
    }

    /// <summary>
    /// The registry override wins when it is non-empty. Otherwise the first category, in map
    /// enumeration order, whose list contains the name is returned, or an empty string when none
    /// does.
    /// </summary>
    public static string getCategory(Str objectName)
    {
        string folder = getObjectCategoryFromRegistry(objectName);
        if (!string.IsNullOrEmpty(folder))
        {
            return folder;
        }
        var enumerator = myCategoriesMap.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var pair = enumerator.Current as HashMap<string, List<Str>>.Entry;
            if (pair.Value.Contains(objectName))
            {
                return pair.Key;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Reads the tint from the renderer's material; myRenderer is never assigned in this class, so
    /// a subclass must set it first.
    /// </summary>
    public Color getTintColor()
    {
        return myRenderer.material.color;
    }

    public void setTintColor(Color color)
    {
        myRenderer.material.color = color;
    }

    /// <summary>
    /// Keeps hue, saturation and brightness, replaces only the alpha, and through setHSBA reapplies
    /// the shader.
    /// </summary>
    public void setAlpha(float value)
    {
        Vector4 curHSBA = getHSBA();
        setHSBA(new Vector4(curHSBA.x, curHSBA.y, curHSBA.z, value));
    }

    public Vector4 getHSBA()
    {
        return myHSBA;
    }

    public virtual void setHSBA(Vector4 hsba)
    {
        myHSBA = hsba;
        updateShader();
    }

    public void setParentHSBA(Vector4 hsba)
    {
        myParentHSBA = hsba;
        updateShader();
    }

    public virtual void setEffectHSBA(Vector4 hsba)
    {
        myEffectHSBA = hsba;
        updateShader();
    }

    public Vector4 getEffectHSBA()
    {
        return myEffectHSBA;
    }

    public Vector4 getRGBT()
    {
        return myRGBT;
    }

    public virtual void setRGBT(Vector4 rgbt)
    {
        myRGBT = rgbt;
        updateShader();
    }

    public void setParentRGBT(Vector4 rgbt)
    {
        myParentRGBT = rgbt;
        updateShader();
    }

    public void setEffectRGBT(Vector4 rgbt)
    {
        myEffectRGBT = rgbt;
        updateShader();
    }

    public Vector4 getEffectRGBT()
    {
        return myEffectRGBT;
    }

    /// <summary>
    /// An effect value that is not at its default replaces the whole result. Otherwise hue shifts
    /// are added. For saturation and brightness, two values of the same sign keep the larger
    /// magnitude, and mixed signs or zeros are summed. Alphas multiply. Example: own (0.1, 0.3,
    /// -0.2, 0.5) and parent (0.2, 0.5, 0.4, 0.8) give (0.3, 0.5, 0.2, 0.4).
    /// </summary>
    private Vector4 calculateHSBA()
    {
        if (myEffectHSBA != myDefaultHSBA)
        {
            return myEffectHSBA;
        }

        var h = myHSBA.x + myParentHSBA.x;

        float s;
        if (myHSBA.y < 0 && myParentHSBA.y < 0)
        {
            s = myHSBA.y < myParentHSBA.y ? myHSBA.y : myParentHSBA.y;
        }
        else if (myHSBA.y > 0 && myParentHSBA.y > 0)
        {
            s = myHSBA.y > myParentHSBA.y ? myHSBA.y : myParentHSBA.y;
        }
        else
        {
            s = myHSBA.y + myParentHSBA.y;
        }

        float b;
        if (myHSBA.z < 0 && myParentHSBA.z < 0)
        {
            b = myHSBA.z < myParentHSBA.z ? myHSBA.z : myParentHSBA.z;
        }
        else if (myHSBA.z > 0 && myParentHSBA.z > 0)
        {
            b = myHSBA.z > myParentHSBA.z ? myHSBA.z : myParentHSBA.z;
        }
        else
        {
            b = myHSBA.z + myParentHSBA.z;
        }

        var a = myHSBA.w * myParentHSBA.w;

        return new Vector4(h, s, b, a);
    }

    /// <summary>
    /// An effect value that is not at its default replaces the result. Otherwise the parent's RGB
    /// is scaled by the parent's T and added to the own RGB, and T comes from the own value alone.
    /// Example: own (1,1,1,0) with parent (0.5,0.5,0.5,0.4) gives (1.2,1.2,1.2,0). A default parent
    /// (T 0) adds nothing.
    /// </summary>
    private Vector4 calculateRGBT()
    {
        if (myEffectRGBT != myDefaultRGBT)
        {
            return myEffectRGBT;
        }

        float r = myRGBT.x + myParentRGBT.x * myParentRGBT.w;
        float g = myRGBT.y + myParentRGBT.y * myParentRGBT.w;
        float b = myRGBT.z + myParentRGBT.z * myParentRGBT.w;
        float a = myRGBT.w;

        return new Vector4(r, g, b, a);
    }

    /// <summary>
    /// Tiled animators always get the tiling shader, even with neutral colours. Example: local
    /// scale x 4 with myTilingScaleX 2 sets _TilesX to 2. Non-tiled animators get the HSBA shader
    /// only while some colour layer is not at its default; otherwise they fall back to the unlit
    /// transparent shader, and the colour vectors are not written.
    /// </summary>
    protected virtual void updateShader()
    {
        if (myIsTiled)
        {
            myRenderer.material.shader = MaterialUtils.shaderHSBAWithTiling;
            myRenderer.material.SetVector("_HSLAAdjust", calculateHSBA());
            myRenderer.material.SetVector("_Tint", calculateRGBT());
            myRenderer.material.SetFloat("_TilesX", transform.localScale.x / myTilingScaleX);
            myRenderer.material.SetFloat("_TilesY", transform.localScale.y / myTilingScaleY);
        }
        else if (isShaderDataChanged())
        {
            myRenderer.material.shader = MaterialUtils.shaderHSBA;
            myRenderer.material.SetVector("_HSLAAdjust", calculateHSBA());
            myRenderer.material.SetVector("_Tint", calculateRGBT());
        }
        else
        {
            myRenderer.material.shader = MaterialUtils.shaderUnlitTransparent;
        }
    }

    public virtual void addReferencePart(Str referenceName, MeshAnimator part)
    {
    }

    public virtual void removeReferencePart(Str referenceName)
    {
    }

    public virtual MeshAnimator getReferencePart(Str referenceName)
    {
        return null;
    }

    public virtual MeshAnimator getPart(Str sequenceName)
    {
        return null;
    }

    public virtual void addPart(Str partName, MeshAnimator part, Vector3 localPosition, bool independent = false)
    {
    }

    public virtual void removePart(MeshAnimator part)
    {
    }

    public virtual void addSequencePart(Str sequenceName, Str partSequenceName, MeshAnimator part, Vector3 localPosition)
    {
    }

    public virtual MeshAnimator getShadow()
    {
        return null;
    }

    protected virtual void _unSerialize(JsonSerializer serializer, Str specificSequence = null)
    {
    }

    public static MeshAnimator createFromJson(JsonSerializer json, bool gameplayTime, Str name = null)
    {
        return _createFromJson(json, gameplayTime, name, null);
    }

    /// <summary>
    /// Follows the "baseJson" links recursively and returns the last object in the chain, or the
    /// argument itself when it has no baseJson.
    /// </summary>
    protected static JsonSerializer getBaseJson(JsonSerializer json)
    {
        JsonSerializer res = json.getObject("baseJson");
        if (res == null)
        {
            return json;
        }
        return getBaseJson(res);
    }

    /// <summary>
    /// The "format" string selects the concrete class, and an unknown format throws before the try
    /// block. A non-empty name argument overrides the JSON "name". Any exception during
    /// _unSerialize is logged and replaced by an error animator, which is built without this name
    /// or gameplay flag.
    /// </summary>
    protected static MeshAnimator _createFromJson(JsonSerializer json, bool gameplayTime, Str name = null, Str specificSequence = null)
    {
        MeshAnimator res;
        string format = json.getString("format", string.Empty);
        if (format == "meshAnimator")
        {
            res = new MeshAnimatorImpl();
        }
        else if (format == "splineAnimator")
        {
            res = new SplineAnimator();
        }
        else
        {
            throw new IllegalArgumentException("Illegal animator format: " + format);
        }

        res.myGameplayTime = gameplayTime;

        if (!Str.isNullOrEmpty(name))
        {
            res.setName(name);
        }
        else
        {
            res.setName(json.getStr("name"));
        }

        try
        {
            res._unSerialize(json, specificSequence);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return MeshAnimatorImpl.createErrorAnimator();
        }

        return res;
    }

    /// <summary>
    /// Object name to its JSON definition, filled by the loaders and by registerNewObject and read
    /// by getJson and createFromResource.
    /// </summary>
    static Dictionary<Str, JsonSerializer> myObjects = new Dictionary<Str, JsonSerializer>();
    public static JsonSerializer getJson(Str objectName)
    {
        JsonSerializer res;
        myObjects.TryGetValue(objectName, out res);
        return res;
    }

    /// <summary>
    /// A name missing from myObjects yields a named error animator; the error log is skipped for
    /// the TechnicalStub name only. A patch registered for the name is applied after creation, and
    /// a null lookup means no patch.
    /// </summary>
    static public MeshAnimator createFromResource(Str objectName, bool gameplayTime)
    {
        JsonSerializer json;
        myObjects.TryGetValue(objectName, out json);
        if (json == null)
        {
            if (objectName.CompareTo(strStubAnimatorName) != 0)
            {
                Debug.LogError("cannot create meshAnimator:" + objectName);
            }
            return MeshAnimatorImpl.createErrorAnimator(objectName);
        }
        var res = createFromJson(json, gameplayTime, objectName);
        var patch = myPatches[objectName];
        if (patch != null)
        {
            patch(objectName, res);
        }
        return res;
    }

    /// <summary>
    /// Cleared at the start of each _loadObjectsData call, so it only detects duplicates within one
    /// atlas-list file, while myObjects persists across all of them.
    /// </summary>
    static HashSet<Str> myDuplicateCheckMap = new HashSet<Str>();
    protected static HashMap<string, List<Str>> myCategoriesMap = new HashMap<string, List<Str>>();

    private static readonly Str strStubAnimatorName = Str.create("TechnicalStub");

    static private HashMap<Str, MeshAnimatorPatchDelegate> myPatches = new HashMap<Str, MeshAnimatorPatchDelegate>();

    public static void registerMeshAnimatorPatch(Str objectName, MeshAnimatorPatchDelegate patch)
    {
        myPatches.Add(objectName, patch);
    }


    private static Dictionary<string, int> FPS_REGISTRY = new Dictionary<string, int>();
    private static Dictionary<string, string> CATEGORY_REGISTRY = new Dictionary<string, string>();
    private static Dictionary<string, bool> CATEGORIES = new Dictionary<string, bool>();

    /// <summary>
    /// Builds the key as animator/sequence, so "Hero" and "walk" give "Hero/walk", and inserts or
    /// overwrites the value.
    /// </summary>
    public static void setFPSToRegistry(string animatorName, string sequenceName, int FPS = MeshAnimator.DefaultFPS)
    {
        var fullFPSKey = animatorName + "/" + sequenceName;
        if (FPS_REGISTRY.ContainsKey(fullFPSKey))
        {
            FPS_REGISTRY[fullFPSKey] = FPS;
        } else
        {
            FPS_REGISTRY.Add(animatorName + "/" + sequenceName, FPS);
        }
    }

    /// <summary>
    /// Returns -1 when no entry exists for the combined key.
    /// </summary>
    public static int getFPSFromRegistry(string animatorName, string sequenceName)
    {
        var fullFPSKey = animatorName + "/" + sequenceName;
        int res;
        if (FPS_REGISTRY.TryGetValue(fullFPSKey, out res))
        {
            return res;
        }
        return -1;
    }

    public static void setObjectCategoryToRegistry(string animatorName, string category)
    {
        if (CATEGORY_REGISTRY.ContainsKey(animatorName))
        {
            CATEGORY_REGISTRY[animatorName] = category;
        }
        else
        {
            CATEGORY_REGISTRY.Add(animatorName, category);
        }
    }

    public static void removeObjectCategoryFromRegistry(string animatorName)
    {
        if (CATEGORY_REGISTRY.ContainsKey(animatorName))
        {
            CATEGORY_REGISTRY.Remove(animatorName);
        }
    }
    /// <summary>
    /// Returns an empty string when the name has no override, which getCategory treats as not
    /// found.
    /// </summary>
    public static string getObjectCategoryFromRegistry(Str animatorName)
    {
        string folder;
        if (CATEGORY_REGISTRY.TryGetValue(animatorName.String, out folder))
        {
            return folder;
        }
        return string.Empty;
    }

    /// <summary>
    /// Clears and rebuilds all three registries from the config. In categoryRegistry the first
    /// entry for a name wins and repeats are only warned about. Every category used there is added
    /// with suppress false before the "categories" array sets flags. FPSRegistry uses
    /// Dictionary.Add, so a repeated key throws.
    /// </summary>
    public static void loadRegistry()
    {
        FPS_REGISTRY.Clear();
        CATEGORY_REGISTRY.Clear();
        CATEGORIES.Clear();
        JsonSerializer mJson = JsonSerializer.createFromTextFile(strConfigMeshAnimatorRegistry, true);
        JsonSerializer.Array CategoryRegistryArray = mJson.getArray("categoryRegistry");
        for (int i = 0; i < CategoryRegistryArray.size(); ++i)
        {
            var name = CategoryRegistryArray.getItem(i).getString("name", string.Empty);
            var category = CategoryRegistryArray.getItem(i).getString("category", string.Empty);
            if (!CATEGORY_REGISTRY.ContainsKey(name))
            {
                CATEGORY_REGISTRY.Add(name, category);
            }
            else
            {
                Debug.LogWarning("Object with name " + name + "already contains in CATEGORY_REGISTRY");
            }
        }

        foreach (string category in CATEGORY_REGISTRY.Values)
        {
            if (!CATEGORIES.ContainsKey(category))
            {
                CATEGORIES.Add(category, false);
            }
        }

        var categoriesArray = mJson.getArray("categories");
        for (int i = 0; i < categoriesArray.size(); ++i)
        {
            var name = categoriesArray.getItem(i).getString("name", string.Empty);
            var suppress = categoriesArray.getItem(i).getBool("suppress", false);
            if (CATEGORIES.ContainsKey(name))
            {
                CATEGORIES[name] = suppress;
            } else
            {
                CATEGORIES.Add(name, suppress);
            }
        }


        var FPSRegistryArray = mJson.getArray("FPSRegistry");
        for (int i = 0; i < FPSRegistryArray.size(); ++i)
        {
            var key = FPSRegistryArray.getItem(i).getString("key", string.Empty);
            var FPS = FPSRegistryArray.getItem(i).getInt("fps", 0);
            FPS_REGISTRY.Add(key, FPS);
        }
    }

    /// <summary>
    /// Writes the registries back in the layout loadRegistry reads. "suppress" is written only when
    /// true, since loading defaults it to false. FPS entries equal to DefaultFPS are omitted.
    /// </summary>
    public static void saveRegistry()
    {
        JsonSerializer mJson = new JsonSerializer();

        var categoriesArray = mJson.addArray("categories");
        foreach (var categoryInfo in CATEGORIES)
        {
            var item = categoriesArray.addItem();
            item.add("name", categoryInfo.Key);
            if (categoryInfo.Value)
            {
                item.add("suppress", categoryInfo.Value);
            }
        }

        var CategoryRegistryArray = mJson.addArray("categoryRegistry");
        foreach (var categoryRegistryItem in CATEGORY_REGISTRY)
        {
            JsonSerializer item = CategoryRegistryArray.addItem();
            item.add("name", categoryRegistryItem.Key);
            item.add("category", categoryRegistryItem.Value);
        }

        var FPSRegistryArray = mJson.addArray("FPSRegistry");
        foreach (var FPSRegistryItem in FPS_REGISTRY)
        {
            if (FPSRegistryItem.Value != DefaultFPS)
            {
                JsonSerializer item = FPSRegistryArray.addItem();
                item.add("key", FPSRegistryItem.Key);
                item.add("fps", FPSRegistryItem.Value);
            }
        }

        var abs = @"Assets/Resources/Common/Config/meshAnimatorRegistry.txt";
        TextFile registryFile = new TextFile(abs);
        registryFile.write(mJson.serialize());
    }

    /// <summary>
    /// Leaves items that already have a baseJson untouched. When the base itself was linked to an
    /// older entry of the same name, that older entry becomes the base instead, so the link skips
    /// over an intermediate same-name override.
    /// </summary>
    private static void processBaseJson(JsonSerializer itemJson, JsonSerializer jsonOfBase)
    {
        JsonSerializer res = itemJson.getObject("baseJson");
        if (res != null)
        {
            return;
        }

        var name = itemJson.getStr("name");
        if (jsonOfBase == null)
        {
            Debug.LogError("Cannot find jsonOfBase for " + name.String);
            return;
        }

        JsonSerializer baseOfBase = jsonOfBase.getObject("baseJson");
        if (baseOfBase != null && baseOfBase.getStr("name") == name)
        {
            jsonOfBase = baseOfBase;
        }
        itemJson.addObject("baseJson", jsonOfBase);
    }

    /// <summary>
    /// Uses the registry override when present, otherwise the JSON "category". A missing list is
    /// created on demand, even for a category whose suppress flag kept it from being pre-created. A
    /// name is added to a list at most once.
    /// </summary>
    private static void setCategory(Str objectName, JsonSerializer json)
    {
        string category;

        if (!CATEGORY_REGISTRY.TryGetValue(objectName.String, out category))
        {
            category = json.getString("category", string.Empty);
        }

        List<Str> categoryItems = myCategoriesMap[category];
        if (categoryItems == null)
        {
            categoryItems = new List<Str>();
            myCategoriesMap[category] = categoryItems;
        }
        if (categoryItems.IndexOf(objectName) == -1)
        {
            categoryItems.Add(objectName);
        }
    }

    public static void setCategories()
    {
        foreach (var obj in myObjects)
        {
            setCategory(obj.Key, obj.Value);
        }
    }

    private static void loadObjectsData(JsonSerializer json, string resPath, List<JsonSerializer> objectsParts,
        List<string> nameParts, List<JsonSerializer> objectsPostProcess)
    {
        // reg splines animator
        JsonSerializer.Array animsArray = json.getArray("animations");
        // Spline animations are forced into the "splineAnimator" category and tagged with this
        // atlas and file format; a name already in myObjects is skipped, so the first loaded
        // definition wins.
        if (animsArray != null)
        {
            for (int i = 0; i < animsArray.size(); i++)
            {
                JsonSerializer item = animsArray.getItem(i);
                var name = item.getStr("name");
                item.add("atlas", resPath);
                item.add("format", json.getString("format", string.Empty));
                item.add("category", "splineAnimator");
                if (myObjects.ContainsKey(name))
                {
                    continue;
                }
                myObjects.Add(name, item);
                myDuplicateCheckMap.Add(name);
            }
        }

        JsonSerializer.Array objectArray = json.getArray("objects");
        if (objectArray != null)
        {
            for (int i = 0; i < objectArray.size(); i++)
            {
                JsonSerializer item = objectArray.getItem(i);
                var name = item.getStr("name");
                var baseName = item.getStr("base");
                // Items naming a base are queued for postProcessObjectsData. When name equals
                // base, the item overrides an existing definition: that entry is linked as its
                // base and removed from both maps so this item can take its place.
                if (!Str.isNullOrEmpty(baseName))
                {
                    objectsPostProcess.Add(item);
                    if (name == baseName)
                    {
                        JsonSerializer baseJson;
                        myObjects.TryGetValue(baseName, out baseJson);
                        processBaseJson(item, baseJson);
                        myObjects.Remove(baseName);
                        myDuplicateCheckMap.Remove(baseName);
                    }
                }
                // Composite objects get a fixed transparent atlas instead of this file's atlas.
                if (item.getBool("composite", false))
                {
                    item.add("atlas", "Textures/utils/fullTransparent");
                }
                else
                {
                    item.add("atlas", resPath);
                }
                item.add("format", json.getString("format", string.Empty));
                string[] nameSplit = name.String.splitByCapitals();
                // A lone "Ico" or "Small" piece is treated as no split, so such names are
                // registered as standalone objects.
                if (nameSplit.Length == 1)
                {
                    if (nameSplit[0] == "Ico" || nameSplit[0] == "Small")
                    {
                        nameSplit = new string[0];
                    }
                }

                // Split names are queued as parts, one entry per piece with the same item each
                // time, and are not added to myObjects here.
                if (nameSplit.Length > 0)
                {
                    for (int j = 0; j < nameSplit.Length; j++)
                    {
                        string szName = nameSplit[j];
                        objectsParts.Add(item);
                        nameParts.Add(szName);
                    }
                } 
                else
                {
                    // A duplicate within the current file is logged, and any name already in
                    // myObjects is skipped, so the earlier definition wins.
                    if (myDuplicateCheckMap.Contains(name))
                    {
                        Debug.LogError("duplicate name = " + name);
                    }
                    if (myObjects.ContainsKey(name))
                    {
                        continue;
                    }
                    myDuplicateCheckMap.Add(name);
                    myObjects.Add(name, item);
                    // The "t" field is copied into "category" for setCategory, which runs later.
                    item.add("category", item.getString("t", string.Empty));
                }
            }
        }
    }

    /// <summary>
    /// Walks the queue from the end and links each item to the myObjects entry named by its "base".
    /// Items whose base is not found keep no baseJson, and items already linked are left unchanged
    /// by processBaseJson.
    /// </summary>
    public static void postProcessObjectsData(List<JsonSerializer> objectsPostProcess)
    {
        while(true)
        {
            int objectsCount = objectsPostProcess.Count;
            for (int i = objectsPostProcess.Count - 1; i >= 0; i--)
            {
                var json = objectsPostProcess[i];
                JsonSerializer baseJson;
                var baseName = json.getStr("base");
                myObjects.TryGetValue(baseName, out baseJson);
                if (baseJson != null)
                {
                    processBaseJson(json, baseJson);
                }
            }
            if (objectsCount == objectsPostProcess.Count || objectsPostProcess.Count == 0)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Loads both the game and the engine atlas lists for one locale into the shared part and
    /// post-process lists.
    /// </summary>
    public static void loadObjectsData(Str locale, List<JsonSerializer> objectsParts,
        List<string> nameParts, List<JsonSerializer> objectsPostProcess)
    {

        _loadObjectsData(strAnimationMeshAnimator, locale,
            objectsParts, nameParts, objectsPostProcess);
        _loadObjectsData(strEngineAnimationMeshAnimator, locale,
            objectsParts, nameParts, objectsPostProcess);
    }

    /// <summary>
    /// Each atlas path from the "atlases" array is read as a text file named path + "MA". A missing
    /// file is logged and skipped, while a missing atlas list is silently ignored.
    /// </summary>
    private static void _loadObjectsData(Str meshAnimatorTxt, Str locale, List<JsonSerializer> objectsParts,
        List<string> nameParts, List<JsonSerializer> objectsPostProcess)
    {
        myDuplicateCheckMap.Clear();
        JsonSerializer jsonMA = JsonSerializer.createFromTextFile(locale, meshAnimatorTxt, false);
        if (jsonMA != null)
        {
            JsonSerializer.Array AtlasesArray = jsonMA.getArray("atlases");
            for (int i = 0; i < AtlasesArray.size(); i++)
            {
                string atlas = AtlasesArray.getItem(i).getString("path", string.Empty);
                JsonSerializer jsonAnims = JsonSerializer.createFromTextFile(locale, Str.create(atlas + "MA"), false);
                if (jsonAnims == null)
                {
                    Debug.LogError("Cannot load " + locale.String + "/" + atlas + "MA");
                    continue;
                }
                loadObjectsData(jsonAnims, atlas, objectsParts, nameParts, objectsPostProcess);
            }
        }
    }

    /// <summary>
    /// Replaces any existing definition with the same name. The new object inherits the old atlas
    /// and links to the old object's baseJson, or to the old object itself when it has none, so it
    /// always points one level toward the original. Its category is then updated.
    /// </summary>
    public static void registerNewObject(JsonSerializer newObject)
    {
        var name = newObject.getStr("name");
        JsonSerializer oldObjectJson;
        myObjects.TryGetValue(name, out oldObjectJson);
        if (oldObjectJson != null)
        {
            JsonSerializer baseJson = oldObjectJson.getObject("baseJson");
            if (baseJson == null)
            {
                baseJson = oldObjectJson;
                newObject.add("atlas", oldObjectJson.getString("atlas", string.Empty));
            } else
            {
                newObject.add("atlas", oldObjectJson.getString("atlas", string.Empty));
            }
            newObject.addObject("baseJson", baseJson);
        }
        myObjects[name] = newObject;
        setCategory(name, newObject);
    }

    /// <summary>
    /// Non-suppressed categories are pre-created so they can be listed while empty. The current
    /// locale loads before "Common", and the loaders skip names already present, so locale
    /// definitions take precedence. Base links and categories are resolved before parts are
    /// attached.
    /// </summary>
    public static void loadObjectsData()
    {
        myCategoriesMap.Clear();
        myObjects.Clear();

        foreach (var categoryInfo in CATEGORIES)
        {
            if (!categoryInfo.Value)
            {
                myCategoriesMap[categoryInfo.Key] = new List<Str>();
            }
        }

        var objectsParts = new List<JsonSerializer>();
        var objectsPostProcess = new List<JsonSerializer>();
        var nameParts = new List<string>();
        loadObjectsData(Core.locale.getLocale().Locale, objectsParts, nameParts, objectsPostProcess);
        loadObjectsData(Str.create("Common"), objectsParts, nameParts, objectsPostProcess);
        postProcessObjectsData(objectsPostProcess);

        setCategories();

        // Each queued part is attached to the main object named by the prefix before the index
        // from indexOfCapitalLetter, keyed by its split piece. If no main object is found, an
        // error is logged and the part is dropped.
        for (int i = 0; i < objectsParts.Count; i++)
        {
            JsonSerializer json = objectsParts[i];
            string name = json.getString("name", string.Empty);
            int idxCapital = name.indexOfCapitalLetter();
            Str mainName = Str.create(name.Substring(0, idxCapital));
            JsonSerializer mainPart;
            myObjects.TryGetValue(mainName, out mainPart);
            if (mainPart != null)
            {
                mainPart.addObject(nameParts[i], json);
                continue;
            }
            Debug.LogError("Cannot find main object for part: " + nameParts[i]);
        }
    }

    /** Helper method to access sequence animator part */
    public virtual MeshAnimator _sys_getSequencePart(Str sequenceName, Str partSequenceName)
    {
        return null;
    }

    /// <summary>
    /// A negative scale mirrors the bounds, so the opposite edge becomes the maximum. Example:
    /// bounds x from -1 to 3 with scale -2 give max 2 and min -6.
    /// </summary>
    public float getBoundsMaxX(TransformDataComponent tdc)
    {
        if (tdc.getScaleX() > 0)
            return myBounds.max.x * tdc.getScaleX();
        return myBounds.min.x * tdc.getScaleX();
    }

    public float getBoundsMaxY(TransformDataComponent tdc)
    {
        if (tdc.getScaleY() > 0)
            return myBounds.max.y * tdc.getScaleY();
        return myBounds.min.y * tdc.getScaleY();
    }

    public float getBoundsMinX(TransformDataComponent tdc)
    {
        if (tdc.getScaleX() > 0)
            return myBounds.min.x * tdc.getScaleX();
        return myBounds.max.x * tdc.getScaleX();
    }

    public float getBoundsMinY(TransformDataComponent tdc)
    {
        if (tdc.getScaleY() > 0)
            return myBounds.min.y * tdc.getScaleY();
        return myBounds.max.y * tdc.getScaleY();
    }

    /// <summary>
    /// The getFrame* helpers offset the scaled bounds by the transform data's position.
    /// </summary>
    public float getFrameRightX(TransformDataComponent tdc)
    {
        return tdc.x + getBoundsMaxX(tdc);
    }

    public float getFrameLeftX(TransformDataComponent tdc)
    {
        return tdc.x + getBoundsMinX(tdc);
    }

    public float getFrameTopY(TransformDataComponent tdc)
    {
        return tdc.y + getBoundsMaxY(tdc);
    }

    /// <summary>
    /// Equivalent to x + (right + left) / 2. Example: x 10, right 2, left -6 gives 8.
    /// </summary>
    public float getFrameCenterX(TransformDataComponent tdc)
    {
        float right = getBoundsMaxX(tdc);
        float left = getBoundsMinX(tdc);
        return tdc.x + right - (right - left) / 2f;
    }

    public float getFrameCenterY(TransformDataComponent tdc)
    {
        float top = getBoundsMaxY(tdc);
        float bottom = getBoundsMinY(tdc);
        return tdc.y + top - (top - bottom) / 2f;
    }

    /// <summary>
    /// With the mirrored edges from getBoundsMaxX/MinX, the width stays non-negative for either
    /// sign of scale. Example: bounds -1..3 with scale -2 give 2 - (-6) = 8.
    /// </summary>
    public float getFrameWidth(TransformDataComponent tdc)
    {
        return getBoundsMaxX(tdc) - getBoundsMinX(tdc);
    }

    public float getFrameHeight(TransformDataComponent tdc)
    {
        return getBoundsMaxY(tdc) - getBoundsMinY(tdc);
    }
}
}
