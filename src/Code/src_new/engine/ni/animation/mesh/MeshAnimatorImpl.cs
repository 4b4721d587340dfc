/*
 * Plays frame-by-frame animations on a single quad mesh: each named sequence holds frames, and the
 * animator writes each frame's four vertices and atlas UVs into the mesh as time passes.
 * _unSerialize loads the sequences from JSON and also builds child animators for parts, shadows
 * and in/out transitions; every sequence is registered in three stores that share one index.
 * _setSequence picks a camera-specific variant, may play an in-sequence first, passes the choice
 * on to child parts and writes the first frame. update and _update then advance the frame by
 * elapsed time and call a per-sequence end hook when a pass completes. Composite animators also
 * drive their child parts through keyframes, and colour, enable state and camera changes cascade
 * down to parts, shadow and references.
 */
using System;
using System.Collections.Generic;
using ni.algo.collection;
using ni.animation.mesh;
using ni.@async;
using ni.exceptions;
using ni.game.based;
using ni.game.logic;
using ni.resources;
using ni.serialization;
using ni.utils;
using ni.utils.material;
using ni.utils.math;
using ni.utils.mesh;
using ni.utils.str;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ni.animation.mesh
{
    public class MeshAnimatorImpl : MeshAnimator
    {
        private static readonly Str str_Textures_temp_spots = Str.create("Textures/temp/spots");
        /// <summary>
        /// Shared empty frame array given to placeholder main sequences created while loading, so
        /// their frames are non-null but hold no frame to draw.
        /// </summary>
        private static Frame[] NO_FRAMES = new Frame[0];

        /// <summary>
        /// mySequencesNames, mySequences and mySequencesMap are kept in step: slot i of both arrays
        /// and the map entry for name i hold the same sequence, and each sequence's myIndex equals
        /// its slot. The registration and removal methods below update all three together.
        /// </summary>
        private AutoArray<Str> mySequencesNames = new AutoArray<Str>(8);
        private AutoArray<Sequence> mySequences = new AutoArray<Sequence>(8);
        private HashMap<Str, Sequence> mySequencesMap = new HashMap<Str, Sequence>();
        /// <summary>
        /// Parts attached to the whole animator, updated and recoloured on every tick whatever
        /// sequence plays; parts tied to one sequence live in that sequence's mySequenceParts
        /// instead.
        /// </summary>
        private List<SequencePart> myParts = new List<SequencePart>();
        /// <summary>
        /// Named animators that only receive colour changes from this one; they are not updated or
        /// enabled here.
        /// </summary>
        private HashMap<Str, MeshAnimator> myReferences = new HashMap<Str, MeshAnimator>();

        /// <summary>
        /// myCurrentSequence is what actually plays and may be a camera-specific variant;
        /// myBaseSequence is the mySequences entry it was chosen from, used when an FPS change must
        /// reach every camera variant.
        /// </summary>
        private Sequence myCurrentSequence;
        private Sequence myBaseSequence;
        /// <summary>
        /// Frame on screen and its remaining time in seconds; mySequenceFrameTime is 1/FPS of the
        /// current sequence and is the full length of one frame.
        /// </summary>
        private int myCurFrameIndex;
        private float mySequenceFrameTime;
        private float myCurFrameTime;
        private Mesh myMesh;

        /// <summary>
        /// Last frame index whose keyframes ran; -1 lets the next processKeyFrame call run whatever
        /// the index, and _setSequence resets it so frame 0 runs again after every switch.
        /// </summary>
        private int lastProcessedFrame = -1;
        /// <summary>
        /// Animator-level shadow, loaded from the sequence named exactly like
        /// SystemStrings.str_shadow.
        /// </summary>
        private MeshAnimator myShadow;

        /// <summary>
        /// Small z offset: UP parts sit at -upZCorrector and DOWN parts at +upZCorrector relative
        /// to this animator.
        /// </summary>
        private const float upZCorrector = 0.0001F;
        
        private int CurFrameIndex
        {
            get => myCurFrameIndex;
            set => myCurFrameIndex = value;
        }
        
        private float CurFrameTime
        {
            get => myCurFrameTime;
            set => myCurFrameTime = value;
        }
        
        /// <summary>
        /// Run by _setSequence each time a switch completes, including the switch into the main
        /// sequence once an in-animation ends.
        /// </summary>
        private VoidDelegate myChangedSequenceDelegate;

        private Material myMaterial;
        /// <summary>
        /// Set when the JSON has a base entry; the part named like this animator is then built from
        /// baseJson instead of from resources.
        /// </summary>
        private bool myHasBase;

        /// <summary>
        /// In and out sequences collected while loading; once all sequences are read, _unSerialize
        /// links each to its main sequence through myMainSequenceName.
        /// </summary>
        private List<Sequence> myInSequences = new List<Sequence>();
        private List<Sequence> myOutSequences = new List<Sequence>();

        /// <summary>
        /// True while an out-sequence plays after stop(); further stop calls are ignored until its
        /// end hook clears the flag.
        /// </summary>
        private bool isStopping;

        /// <summary>
        /// One-shot callback run after an in-animation hands over to its main sequence, then
        /// cleared.
        /// </summary>
        private VoidDelegate myInAnimationHook;

        public static MeshAnimator createErrorAnimator()
        {
            return createErrorAnimator(Str.Empty);
        }
        
        /// <summary>
        /// Builds a placeholder animator that shows a small circle mesh with a tinted material and
        /// the spots texture. It has one idle0 sequence of a single frame and is not playing;
        /// objectName is copied into myName and into the material name.
        /// </summary>
        public static MeshAnimator createErrorAnimator(Str objectName)
        {
            MeshAnimatorImpl a = new MeshAnimatorImpl();
            a.myMesh = MeshUtils.createCircleMesh(4, 0.15f);

            a.myName = Str.create(objectName.String);
            a.setBaseObject(BaseObject.createObject<BaseObjectHolder>(null, true));
            var texture = Core.resourceManager.getResource<Texture>(str_Textures_temp_spots);
            var renderer = a.getBaseObject().addComponent<MeshRenderer>();
            renderer.material = MaterialUtils.allocMaterialComplexTint("Error - " + objectName.String);
            renderer.material.mainTexture = texture.resObject;
            renderer.material.color = new Color(1, 1, 1, 1);
            renderer.material.shader = MaterialUtils.shaderHSBA;
            a.myMaterial = renderer.material;
            a.myRenderer = renderer;
            // setMaterial also writes sharedMaterial, so myMaterial and the renderer hold the same
            // object.
            a.setMaterial(renderer.material);

            var meshFilter = a.getBaseObject().addComponent<MeshFilter>();
            meshFilter.mesh = a.myMesh;

            Sequence sequence = new Sequence();
            sequence.myIndex = 0;
            sequence.myFPS = 1;
            sequence.myFrames = new Frame[1];
            Frame frame = new Frame();
            frame.myPivot = Vector2.zero;
            frame.mySize = Vector2.one;
            // The single frame reuses the circle mesh's own uv and vertices, so writing this frame
            // back into the mesh leaves the circle unchanged.
            frame.uv = a.myMesh.uv;
            frame.vertices = a.myMesh.vertices;
            frame.myUVSize = Vector2.one;
            frame.myRotated = false;
            sequence.myFrames[0] = frame;
            // Registers the frame as idle0 in slot 0 of all three stores and marks it as both the
            // default and the idle sequence.
            a.mySequences[0] = sequence;
            a.mySequencesNames[0] = SystemStrings.str_idle0;
            a.mySequencesMap[SystemStrings.str_idle0] = sequence;
            a.myDefaultSequence = 0;
            a.myIdleSequence = 0;
            a.myCurrentSequence = sequence;
            a.myPlaying = false;

            return a;
        }

        /// <summary>
        /// Wraps an existing mesh, renderer and holder without loading any data: no sequence is
        /// registered, and the current sequence is a fresh empty Sequence that is not playing.
        /// </summary>
        public static MeshAnimator createStub(Mesh mesh, MeshRenderer meshRenderer, Str name, BaseObjectHolder holder)
        {
            MeshAnimatorImpl a = new MeshAnimatorImpl();
            a.myMesh = mesh;
            a.myName = name;
            a.setBaseObject(holder);
            a.myRenderer = meshRenderer;

            a.myCurrentSequence = new Sequence();
            a.myPlaying = false;
            return a;
        }

        public void setChangedSequenceDelegate(VoidDelegate changedSequenceDelegate)
        {
            myChangedSequenceDelegate = changedSequenceDelegate;
        }

        private MeshRenderer getRenderer()
        {
            return myRenderer;
        }

        public override Str getAnimatorType()
        {
            return SystemStrings.str_meshAnimator;
        }

        public override Material getMaterial()
        {
            return myMaterial;
        }

        /// <summary>
        /// Assigning sharedMaterial puts this same material object on the renderer rather than a
        /// per-renderer copy.
        /// </summary>
        public override void setMaterial(Material material)
        {
            myMaterial = material;
            getRenderer().sharedMaterial = material;
        }

        /// <summary>
        /// Refreshes the mesh bounds from the vertices currently written and caches them in
        /// myBounds; _setSequence relies on this before it aligns LEFT and RIGHT parts.
        /// </summary>
        public override Bounds recalculateBounds()
        {
            myMesh.RecalculateBounds();
            myBounds = myMesh.bounds;

            return myBounds;
        }

        /// <summary>
        /// A hit counts if this renderer passes the alpha test or any whole-animator part does; the
        /// first passing part ends the search. Sequence parts are not checked.
        /// </summary>
        public override bool testAlphaForHit(RaycastHit hit)
        {
            if (BaseObject.testAlphaForHit(hit, myRenderer))
            {
                return true;
            }

            for (int a = 0; a < myParts.Count; a++)
            {
                var part = myParts[a];
                MeshAnimator mesh = part.mySequencePart;
                if (mesh.testAlphaForHit(hit))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Camera variants carry their main sequence's myIndex, so a forced setSequence on that
        /// index picks the variant for the new camera again without replaying an in-animation. The
        /// camera is then passed to each whole-animator part. Setting the same index does nothing.
        /// </summary>
        public override void setCameraIndex(int cameraIndex)
        {
            if (myCurrentCamera != cameraIndex)
            {
                myCurrentCamera = cameraIndex;
                setSequence(myCurrentSequence.myIndex, true);
                for (var a = 0; a < myParts.Count;    a++)
                {
                    MeshAnimator part = myParts[a].mySequencePart;
                    part.setCameraIndex(cameraIndex);
                }
            }
        }

        public override int getCameraIndex()
        {
            return myCurrentCamera;
        }

        public override Str getSequenceName(int sequenceIndex)
        {
            return mySequencesNames[sequenceIndex];
        }

        public override Sequence getSequence(Str sequenceName)
        {
            return mySequencesMap[sequenceName];
        }

        public override AutoArray<Str> getSequences()
        {
            return mySequencesNames;
        }

        /// <summary>
        /// A name with no sequence in the map switches to the default sequence instead, and the
        /// returned index tells the caller which sequence was chosen.
        /// </summary>
        public override int setSequence(Str sequenceName, bool forceSwitching = false)
        {
            Sequence sequence = mySequencesMap[sequenceName];
            if (sequence == null)
            {
                setSequence(getDefaultSequence(), forceSwitching);
                return getDefaultSequence();
            }

            setSequence(sequence.myIndex, forceSwitching);
            return sequence.myIndex;
        }

        public override void setSequence(int sequenceIndex, bool forceSwitching = false)
        {
            // Public switches allow an in-animation (checkIn true); forceSwitching still
            // suppresses it.
            _setSequence(sequenceIndex, true, forceSwitching);
        }

        /// <summary>
        /// Returns at once while an earlier stop is still playing its out-sequence, so only the
        /// first caller's endOfAnimation runs.
        /// </summary>
        public override void stop(VoidDelegate endOfAnimation = null)
        {
            if (isStopping)
            {
                return;
            }

            _stopFinalization(endOfAnimation);
        }

        private void _stopFinalization(VoidDelegate endOfAnimation)
        {
            // With an out-sequence, stopping is deferred until that sequence finishes; otherwise
            // the base stop runs now and the callback is invoked synchronously.
            if (myCurrentSequence != null && myCurrentSequence.myOutSequence != null)
            {
                isStopping = true;
                createOutAnimation(myCurrentSequence, endOfAnimation);
            }
            else
            {
                base.stop(null);
                if (endOfAnimation != null)
                {
                    isStopping = false;
                    endOfAnimation.Invoke();
                }
            }
        }

        /// <summary>
        /// Installs a hook on the sequence playing now. It fires once when that pass ends, returns
        /// false so the frame index restarts at 0, and _update then clears it. A later switch
        /// leaves it attached to that sequence object.
        /// </summary>
        public override void setEndAnimationHook(VoidDelegate endOfAnimation)
        {
            myCurrentSequence.myEndOfAnimation = () =>
            {
                endOfAnimation();
                return false;
            };
        }
        
        /// <summary>
        /// Switches to the out-sequence with checkIn off and forcing on, then puts the hook on the
        /// sequence now current, the out-sequence or its camera variant. The hook must be set after
        /// _setSequence because _setSequence replaces myCurrentSequence. The hook returns true, so
        /// _update holds the last out frame while ret stops the animator, clears isStopping and
        /// calls endOfAnimation.
        /// </summary>
        private void createOutAnimation(Sequence sequence, VoidDelegate endOfAnimation)
        {
            VoidDelegate ret = delegate()
            {
                base.stop(null);
                isStopping = false;
                if (endOfAnimation != null)
                {
                    endOfAnimation();
                }
            };

            _setSequence(sequence.myOutSequence.myIndex, false, true);
            myCurrentSequence.myEndOfAnimation = () =>
            {
                ret();
                return true;
            };
        }

        /// <summary>
        /// Plays the in-sequence first. Its end hook switches to the requested main sequence with
        /// checkIn off, so the in-sequence is not started again, and then runs and clears
        /// myInAnimationHook. The hook returns false, and _setSequence sets the frame index for the
        /// new sequence anyway.
        /// </summary>
        private void createInAnimation(Sequence sequence, int sequenceIndex)
        {
            VoidDelegate ret = delegate()
            {
                _setSequence(sequenceIndex, false, true);
                if (myInAnimationHook != null)
                {
                    myInAnimationHook();
                    myInAnimationHook = null;
                }
            };

            _setSequence(sequence.myInSequence.myIndex, false, true);
            myCurrentSequence.myEndOfAnimation = () =>
            {
                ret();
                return false;
            };
        }

        /// <summary>
        /// Gives the frame count a composite sequence loops over. A non-zero
        /// myFramesCountForComposite (compositeFrameCount in the JSON) wins. Otherwise, with more
        /// than one keyframe, the count is the current frame count of the first independent
        /// whole-animator part, with 0 mapped to 1; every other case gives 1. E.g. no stored count,
        /// three keyframes and an independent part playing 24 frames give 24.
        /// </summary>
        private int calculateSequenceFramesCountForComposite()
        {
            if (myCurrentSequence.myFramesCountForComposite == 0)
            {
                AutoArray<KeyFrame> keyframes = myCurrentSequence.myKeyFrames;
                if (keyframes != null && keyframes.size() > 1)
                {
                    for (int i = 0; i < myParts.Count; i++)
                    {
                        var part = myParts[i];
                        if (part.myIndependent)
                        {
                            int count = part.mySequencePart.getCurrentSequenceFrameCount();
                            if (count == 0)
                            {
                                return 1;
                            }

                            return count;
                        }
                    }
                }

                return 1;
            }

            return myCurrentSequence.myFramesCountForComposite;
        }

        /// <summary>
        /// Order matters here: the old sequence's parts are disabled first, then the new sequence
        /// and its camera variant are chosen, and only after that are frames, parts and positions
        /// set up from myCurrentSequence.
        /// </summary>
        private void _setSequence(int sequenceIndex, bool checkIn, bool forceSwitching)
        {
            // Reset so that processKeyFrame runs frame 0 of the new sequence even when the old one
            // had just processed frame 0.
            lastProcessedFrame = -1;
            if (myCurrentSequence != null && myCurrentSequence.mySequenceParts != null)
            {
                for (int i = 0; i < myCurrentSequence.mySequenceParts.Count; i++)
                {
                    var part = myCurrentSequence.mySequenceParts[i];
                    var a = part.mySequencePart as MeshAnimatorImpl;
                    a.setEnabled(false);
                }
            }

            // An index with no sequence is logged and replaced by the default sequence.
            Sequence sequence = mySequences[sequenceIndex];
            if (sequence == null)
            {
                Debug.LogError("Cannot get sequence with index = " + sequenceIndex + " for MA: " + getName());
                sequence = mySequences[myDefaultSequence];
            }

            // The base sequence is recorded before camera selection so setCurrentSequenceFPS can
            // later reach all of its variants.
            myBaseSequence = sequence;
            // With camera variants, the one for myCurrentCamera is used, else the one in slot 6,
            // else the first non-null slot after an error log. If every slot is null,
            // myCurrentSequence keeps its previous value.
            if (sequence.myCameras != null && !sequence.myCameras.isEmpty())
            {
                if (sequence.myCameras[myCurrentCamera] != null)
                {
                    myCurrentSequence = sequence.myCameras[myCurrentCamera];
                }
                else if (sequence.myCameras[6] != null)
                {
                    myCurrentSequence = sequence.myCameras[6];
                }
                else
                {
                    Debug.LogError("Camera " + myCurrentCamera + " not found for animator:" + myName + "; Sequence: " + mySequencesNames[sequenceIndex]);
                    for (int i = 0; i < sequence.myCameras.size(); i++)
                    {
                        if (sequence.myCameras[i] != null)
                        {
                            myCurrentSequence = sequence.myCameras[i];
                            Debug.LogError("Set Camera " + i);
                            break;
                        }
                    }
                }
            }
            else
            {
                myCurrentSequence = sequence;
            }

            // An in-sequence plays first only when checkIn is set and forcing is off; the rest of
            // the switch then happens later, inside the end hook set by createInAnimation.
            if (checkIn && !forceSwitching && sequence.myInSequence != null)
            {
                createInAnimation(sequence, sequenceIndex);
            }
            else
            {
                if (myChangedSequenceDelegate != null)
                {
                    myChangedSequenceDelegate();
                }

                // Independent parts are switched by name so they play their own sequence of that
                // name; dependent parts follow by index and are forced, so they skip their own
                // in-animations.
                for (int i = 0; i < myParts.Count; i++)
                {
                    var spart = myParts[i];
                    MeshAnimator part = spart.mySequencePart;
                    if (spart.myIndependent)
                    {
                        spart.mySequencePart.setSequence(mySequencesNames[sequenceIndex]);
                    }
                    else
                    {
                        part.setSequence(sequenceIndex, true);
                    }
                }

                Frame[] frames = myCurrentSequence.myFrames;
                if (frames != null && frames.Length > 0)
                {
                    if (isComposite())
                    {
                        SequenceFrameCount = calculateSequenceFramesCountForComposite();
                    }
                    else
                    {
                        SequenceFrameCount = frames.Length;
                    }

                    // Outside the editor, an idle sequence with several frames starts at a random
                    // frame, so instances of one animator start at different frames. The test
                    // compares indexes, and camera variants share their main sequence's index.
                    if (!Core.EDITOR_MODE && myIdleSequence == myCurrentSequence.myIndex && frames.Length > 1)
                    {
                        CurFrameIndex = NIMathUtils.randomNormal(0, frames.Length - 1);
                    }
                    else
                    {
                        CurFrameIndex = 0;
                    }

                    // E.g. 10 fps gives a frame time of 0.1 s, and the first frame is shown for
                    // that full time.
                    mySequenceFrameTime = 1.0F / myCurrentSequence.myFPS;
                    CurFrameTime = mySequenceFrameTime;
                    Frame frame = frames[CurFrameIndex];
                    myMesh.vertices = frame.vertices;
                    myMesh.uv = frame.uv;
                    updateCollider();
                }

                // Shown only when frames exist and, at runtime, when the base object allows it; in
                // the editor the object is always enabled.
                setEnabled(frames != null && (Core.EDITOR_MODE || getBaseObject().enableAtRuntime));

                // Each part of the new sequence is enabled and, for RIGHT or LEFT alignment, moved
                // along x using both bounds. E.g. parent bounds min.x -1 and part bounds max.x 2
                // put a RIGHT part at x = 3.
                if (myCurrentSequence.mySequenceParts != null)
                {
                    for (int i = 0; i < myCurrentSequence.mySequenceParts.Count; i++)
                    {
                        var spart = myCurrentSequence.mySequenceParts[i];
                        var part = spart.mySequencePart as MeshAnimatorImpl;
                        part.setEnabled(Core.EDITOR_MODE || part.getBaseObject().enableAtRuntime);
                        Bounds aabb = recalculateBounds();
                        Bounds partAABB = part.recalculateBounds();
                        switch (spart.myAlignment)
                        {
                            case SequenceAlignment.RIGHT:

                                part.getBaseObject().transform.localPosition = new Vector3(partAABB.max.x - aabb.min.x, 0, 0);

                                break;

                            case SequenceAlignment.LEFT:

                                part.getBaseObject().transform.localPosition = new Vector3(partAABB.min.x - aabb.max.x, 0, 0);

                                break;
                        }
                    }
                }

                // Composite sequences run their frame-0 keyframes straight away.
                if (isComposite())
                {
                    processKeyFrame(0);
                }

                getBaseObject().GetComponent<MeshFilter>().sharedMesh.RecalculateBounds();
            }
        }

        /// <summary>
        /// For a composite, colliders go on the whole-animator parts rather than on this object.
        /// Each part reports window events to this object and is made its subordinate, and this
        /// object registers for updates. Non-composite animators use the base collider with the
        /// given listener.
        /// </summary>
        public override void addCollider(BaseObject listener = null)
        {
            if (isComposite())
            {
                getBaseObject().registerForUpdates();
                for (int i = 0; i < myParts.Count; i++)
                {
                    myParts[i].mySequencePart.addCollider(getBaseObject());
                    myParts[i].mySequencePart.getBaseObject().setWindowEventsHandler(getBaseObject());
                    ((BaseObjectHolder) getBaseObject()).addSubordinate((BaseObjectHolder) myParts[i].mySequencePart.getBaseObject());
                }
            }
            else
            {
                base.addCollider(listener);
            }
        }

        /// <summary>
        /// Undoes addCollider the same way: for a composite, update registration stops here and
        /// each part removes its own collider.
        /// </summary>
        public override void removeCollider()
        {
            if (isComposite())
            {
                getBaseObject().unRegisterForUpdates();
                for (int i = 0; i < myParts.Count; i++)
                {
                    myParts[i].mySequencePart.removeCollider();
                }
            }
            else
            {
                base.removeCollider();
            }
        }

        /// <summary>
        /// Clearing sharedMesh before assigning the mesh again makes the MeshCollider take the
        /// vertices just written; mesh cleaning is also turned off in the cooking options.
        /// Composite animators skip this step, since addCollider puts their colliders on the parts.
        /// </summary>
        protected override void updateCollider()
        {
            if (myCollider != null && !isComposite())
            {
                myCollider.sharedMesh = null;
                myCollider.sharedMesh = myMesh;
                myCollider.cookingOptions = myCollider.cookingOptions & ~MeshColliderCookingOptions.EnableMeshCleaning;
            }

            // Tiled materials receive the current frame's atlas rectangle. uv[0] and uv[2] are
            // opposite corners: (u, v) and (u+cu, v+cv) for an unrotated frame, and (u, v+cv) and
            // (u+cu, v) for a rotated one.
            if (myIsTiled)
            {
                Frame frame = myCurrentSequence.myFrames[CurFrameIndex];
                Vector2[] uvCoordinates = frame.uv;
                Vector2 p = uvCoordinates[0];
                Vector2 p2 = uvCoordinates[2];
                myRenderer.material.SetFloat("_UVX0", p.x);
                myRenderer.material.SetFloat("_UVY0", p.y);
                myRenderer.material.SetFloat("_UVX1", p2.x);
                myRenderer.material.SetFloat("_UVY1", p2.y);
            }
        }

        /// <summary>
        /// Returns -1 when the map holds no sequence for the name; the FPS and length setters below
        /// use this to skip unknown names.
        /// </summary>
        public override int getSequenceIndex(Str sequenceName)
        {
            Sequence sequence = mySequencesMap[sequenceName];
            if (sequence != null)
            {
                return sequence.myIndex;
            }

            return -1;
        }

        public override Sequence getCurrentSequence()
        {
            return myCurrentSequence;
        }

        public override int getCurrentSequenceIndex()
        {
            return myCurrentSequence.myIndex;
        }

        /// <summary>
        /// Logs an error and falls back to the default sequence's name when no sequence has been
        /// set.
        /// </summary>
        public override Str getCurrentSequenceName()
        {
            if (myCurrentSequence == null)
            {
                Debug.LogError("Current sequence is null for object: " + myName);
                return mySequencesNames[getDefaultSequence()];
            }

            return mySequencesNames[myCurrentSequence.myIndex];
        }

        public override int getCurrentSequenceFPS()
        {
            return myCurrentSequence.myFPS;
        }

        /// <summary>
        /// Writes the FPS to every camera variant of the base sequence and to the current sequence,
        /// then recomputes the frame time. CurFrameTime is left alone, so the frame on screen keeps
        /// the remaining time it had under the old rate.
        /// </summary>
        public override void setCurrentSequenceFPS(int fps)
        {
            if (myBaseSequence.myCameras != null)
            {
                for (int i = 0; i < myBaseSequence.myCameras.size(); i++)
                {
                    if (myBaseSequence.myCameras[i] != null)
                    {
                        myBaseSequence.myCameras[i].myFPS = fps;
                    }
                }
            }

            myCurrentSequence.myFPS = fps;
            mySequenceFrameTime = 1.0F / myCurrentSequence.myFPS;
        }

        /// <summary>
        /// mySequences holds base sequences, so this sets the base FPS. Camera variants are updated
        /// only when the named sequence is playing, through setCurrentSequenceFPS.
        /// </summary>
        public override void setSequenceFPS(Str sequenceName, int fps)
        {
            var index = getSequenceIndex(sequenceName);
            if (index >= 0)
            {
                mySequences[index].myFPS = fps;
                if (index == getCurrentSequenceIndex())
                {
                    setCurrentSequenceFPS(fps);
                }
            }
        }

        public override int getSequenceFPS(Str sequenceName)
        {
            var index = getSequenceIndex(sequenceName);
            if (index >= 0)
            {
                return mySequences[index].myFPS;
            }

            return 0;
        }

        public override int getSequenceLength(int sequenceIndex)
        {
            // A negative index, as returned by getSequenceIndex for an unknown name, gives 0; only
            // the base sequence's frames are counted.
            return sequenceIndex >= 0 ? mySequences[sequenceIndex].myFrames.Length : 0;
        }

        public override int getCurrentSequenceFrame()
        {
            return CurFrameIndex;
        }
        
        /// <summary>
        /// Sets the in-sequence's FPS so that its frames fill time milliseconds: fps = frames *
        /// 1000 / time in integer math, at least 1. E.g. 12 frames over 500 ms give 24 fps, while
        /// 12 frames over 20000 ms give 0, which is raised to 1. With camera variants, each variant
        /// gets a rate from its own frame count and the outer sequence keeps its rate.
        /// </summary>
        public override void setInSequenceLength(Str sequenceName, int time)
        {
            var index = getSequenceIndex(sequenceName);
            if (index >= 0)
            {
                Sequence sequence = mySequences[index].myInSequence;
                if (sequence != null)
                {
                    if (sequence.myCameras != null)
                    {
                        for (int i = 0; i < sequence.myCameras.size(); i++)
                        {
                            if (sequence.myCameras[i] != null)
                            {
                                int speed = _getSequenceLength(sequence.myCameras[i]) * 1000 / time;
                                if (speed == 0)
                                {
                                    speed = 1;
                                }

                                sequence.myCameras[i].myFPS = speed;
                            }
                        }
                    }
                    else
                    {
                        int speed = _getSequenceLength(sequence) * 1000 / time;
                        if (speed == 0)
                        {
                            speed = 1;
                        }

                        sequence.myFPS = speed;
                    }
                }
            }
        }

        /// <summary>
        /// Null frames count as 0, which the callers then raise to fps 1.
        /// </summary>
        private int _getSequenceLength(Sequence sequence)
        {
            if (sequence.myFrames == null)
            {
                return 0;
            }

            return sequence.myFrames.Length;
        }

        /// <summary>
        /// Same calculation as setInSequenceLength, applied to the named sequence's out-sequence.
        /// </summary>
        public override void setOutSequenceLength(Str sequenceName, int time)
        {
            var index = getSequenceIndex(sequenceName);
            if (index >= 0)
            {
                Sequence sequence = mySequences[index].myOutSequence;
                if (sequence != null)
                {
                    if (sequence.myCameras != null)
                    {
                        for (int i = 0; i < sequence.myCameras.size(); i++)
                        {
                            if (sequence.myCameras[i] != null)
                            {
                                int speed = _getSequenceLength(sequence.myCameras[i]) * 1000 / time;
                                if (speed == 0)
                                {
                                    speed = 1;
                                }

                                sequence.myCameras[i].myFPS = speed;
                            }
                        }
                    }
                    else
                    {
                        int speed = _getSequenceLength(sequence) * 1000 / time;
                        if (speed == 0)
                        {
                            speed = 1;
                        }

                        sequence.myFPS = speed;
                    }
                }
            }
        }

        /// <summary>
        /// A composite replays from the start rather than jumping, so every keyframe tween and
        /// command up to frameIndex runs in order. Independent parts go back to frame 0 and frame-0
        /// keyframes run. A tiny step of 1% of the current frame's remaining time follows, and then
        /// each frame i from 1 is reached by one full frame-time update followed by its keyframes.
        /// </summary>
        public override void setFrame(int frameIndex)
        {
            if (isComposite())
            {
                if (myCurrentSequence != null && myCurrentSequence.myKeyFrames != null)
                {
                    for (int i = 0; i < myParts.Count; i++)
                    {
                        var part = myParts[i];
                        if (part.myIndependent)
                        {
                            part.mySequencePart.setFrame(0);
                        }
                    }

                    processKeyFrame(0);
                    float frameTime = CurFrameTime;
                    float evt = frameTime * 0.01F;
                    _update(evt, evt);
                    for (int i = 1; i <= frameIndex; i++)
                    {
                        _update(frameTime, frameTime);
                        processKeyFrame(i);
                    }

                    // _update advances only while playing, so the index is set explicitly once the
                    // replay is done.
                    CurFrameIndex = frameIndex;
                }
            }
            else
            {
                // A non-composite animator copies the frame straight into the mesh; an index past
                // the end is logged and ignored.
                if (frameIndex < myCurrentSequence.myFrames.Length)
                {
                    CurFrameIndex = frameIndex;
                    Frame frame = myCurrentSequence.myFrames[CurFrameIndex];
                    myMesh.vertices = frame.vertices;
                    myMesh.uv = frame.uv;
                    updateCollider();
                }
                else
                {
                    Debug.LogError("Can't set Frame: " + frameIndex + " for object " + myName + ", requested index out of bounds");
                }
            }
        }

        /// <summary>
        /// The effect colour reaches whole-animator parts, every base sequence's parts, the
        /// animator-level shadow and all references, each through setEffectHSBA.
        /// </summary>
        public override void setEffectHSBA(Vector4 hsba)
        {
            base.setEffectHSBA(hsba);
            for (int i = 0; i < myParts.Count; i++)
            {
                MeshAnimator part = myParts[i].mySequencePart;
                part.setEffectHSBA(hsba);
            }

            for (int i = 0; i < mySequences.size(); i++)
            {
                Sequence sequence = mySequences[i];
                setEffectHSBA_ForSequence(sequence, hsba);
            }
            
            if (myShadow != null)
            {
                myShadow.setEffectHSBA(hsba);
            }
            
            var it = myReferences.GetEnumerator();
            while (it.MoveNext())
            {
                HashMap<Str, MeshAnimator>.Entry entry = it.Current as HashMap<Str, MeshAnimator>.Entry;
                entry.Value.setEffectHSBA(hsba);
            }
        }

        /// <summary>
        /// Unlike the effect colour, this animator's own colour reaches children through
        /// setParentHSBA, not setHSBA, along the same cascade as setEffectHSBA.
        /// </summary>
        public override void setHSBA(Vector4 hsba)
        {
            base.setHSBA(hsba);
            for (int i = 0; i < myParts.Count; i++)
            {
                SequencePart spart = myParts[i];
                MeshAnimator part = spart.mySequencePart;
                part.setParentHSBA(hsba);
            }

            for (int i = 0; i < mySequences.size(); i++)
            {
                Sequence sequence = mySequences[i];
                setHSBA_ForSequence(sequence, hsba);
            }
            
            if (myShadow != null)
            {
                myShadow.setParentHSBA(hsba);
            }

            var it = myReferences.GetEnumerator();
            while (it.MoveNext())
            {
                HashMap<Str, MeshAnimator>.Entry entry = it.Current as HashMap<Str, MeshAnimator>.Entry;
                entry.Value.setParentHSBA(hsba);
            }
        }

        /// <summary>
        /// Same cascade as setHSBA, carrying the RGBT colour through setParentRGBT.
        /// </summary>
        public override void setRGBT(Vector4 rgbt)
        {
            base.setRGBT(rgbt);
            for (int i = 0; i < myParts.Count; i++)
            {
                SequencePart spart = myParts[i];
                MeshAnimator part = spart.mySequencePart;
                part.setParentRGBT(rgbt);
            }

            for (int i = 0; i < mySequences.size(); i++)
            {
                Sequence sequence = mySequences[i];
                setRGBT_ForSequence(sequence, rgbt);
            }
            
            if (myShadow != null)
            {
                myShadow.setParentRGBT(rgbt);
            }

            var it = myReferences.GetEnumerator();
            while (it.MoveNext())
            {
                HashMap<Str, MeshAnimator>.Entry entry = it.Current as HashMap<Str, MeshAnimator>.Entry;
                entry.Value.setParentRGBT(rgbt);
            }
        }

        /// <summary>
        /// Colours the parts stored on one base sequence; parts that addSequencePart put only on
        /// camera variants are not in this list.
        /// </summary>
        private void setHSBA_ForSequence(Sequence sequence, Vector4 hsba)
        {
            var parts = sequence.mySequenceParts;
            if (parts != null)
            {
                for (var i = 0; i < parts.Count; i++)
                {
                    SequencePart spart = parts[i];
                    MeshAnimator part = spart.mySequencePart;
                    part.setParentHSBA(hsba);
                }
            }
        }

        private void setEffectHSBA_ForSequence(Sequence sequence, Vector4 hsba)
        {
            var parts = sequence.mySequenceParts;
            if (parts != null)
            {
                for (var i = 0; i < parts.Count; i++)
                {
                    SequencePart spart = parts[i];
                    MeshAnimator part = spart.mySequencePart;
                    part.setEffectHSBA(hsba);
                }
            }
        }

        private void setRGBT_ForSequence(Sequence sequence, Vector4 rgbt)
        {
            var parts = sequence.mySequenceParts;
            if (parts != null)
            {
                for (var i = 0; i < parts.Count; i++)
                {
                    SequencePart spart = parts[i];
                    MeshAnimator part = spart.mySequencePart;
                    part.setParentRGBT(rgbt);
                }
            }
        }

        public override float getCurrentSequenceFrameTime()
        {
            return CurFrameTime;
        }
        
        /// <summary>
        /// Runs keyframes for one frame index, skipping an index equal to lastProcessedFrame. Every
        /// keyframe's process is called each time with the whole list and its own position, and any
        /// tweens it returns are started at this frame. If some keyframe sits exactly on this
        /// frame, a second pass starts that keyframe's own tweens and runs its commands against its
        /// part.
        /// </summary>
        private void processKeyFrame(int currentSequenceFrame)
        {
            if (lastProcessedFrame == currentSequenceFrame || myCurrentSequence.myKeyFrames == null)
            {
                return;
            }

            bool processFrameCommands = false;
            AutoArray<KeyFrame> frames = myCurrentSequence.myKeyFrames;

            for (int a = 0; a < frames.size(); a++)
            {
                KeyFrame frame = frames[a];
                if (currentSequenceFrame == frame.myFrame)
                {
                    processFrameCommands = true;
                }

                // A null result means this keyframe has nothing to start now; myGameplayTime tells
                // it which clock the animator uses.
                List<KeyFrame.TweenParam> ret = frame.process(this, frames, frame, a, myGameplayTime);
                if (ret != null)
                {
                    for (int i = 0; i < ret.Count; i++)
                    {
                        KeyFrame.TweenParam param = ret[i];
                        param.runTween(currentSequenceFrame);
                    }
                }
            }

            if (processFrameCommands)
            {
                // execute commands
                for (int a = 0; a < frames.size(); a++)
                {
                    KeyFrame frame = frames[a];
                    if (currentSequenceFrame == frame.myFrame)
                    {
                        List<KeyFrame.TweenParam> ret = frame.getTweens();
                        if (ret != null)
                        {
                            for (int i = 0; i < ret.Count; i++)
                            {
                                KeyFrame.TweenParam param = ret[i];
                                param.runTween(currentSequenceFrame);
                            }
                        }

                        KeyFrameCommand.doCommands(this, frame.myPart, frame.myCommands);
                    }
                }
            }

            // Recorded only after both passes, so a repeated call for the same index during one
            // update does nothing.
            lastProcessedFrame = currentSequenceFrame;
        }

        public float getSequenceFrameTime()
        {
            return mySequenceFrameTime;
        }

        /// <summary>
        /// A paused animator does nothing, and its parts are not updated either. Composite
        /// animators with keyframes are stepped one whole frame at a time so that no frame's
        /// keyframes are skipped; all others pass both deltas straight to _update.
        /// </summary>
        public override void update(float deltaTime, float gameplayDeltaTime)
        {
            if (Pause)
            {
                return;
            }

            float dt;
            if (myGameplayTime)
            {
                dt = gameplayDeltaTime;
            }
            else
            {
                dt = deltaTime;
            }

            if (isComposite() && myCurrentSequence != null && myCurrentSequence.myKeyFrames != null)
            {
                // E.g. at 10 fps, with a full 0.1 s left on the current frame and dt 0.25: two
                // full steps each advance one frame and run its keyframes, then the 0.05 remainder
                // is applied without crossing a frame. The step count uses mySequenceFrameTime,
                // while each step subtracts CurFrameTime, the time still left on the frame shown.
                var framesCount = (int) (dt / mySequenceFrameTime);
                for (var i = 0; i < framesCount; i++)
                {
                    dt -= CurFrameTime;

                    _update(CurFrameTime, CurFrameTime);
                    processKeyFrame(CurFrameIndex);
                }

                if (dt > 0)
                {
                    _update(dt, dt);
                    processKeyFrame(CurFrameIndex);
                }
            }
            else
            {
                _update(deltaTime, gameplayDeltaTime);
            }
        }

        /// <summary>
        /// Both deltas go to the whole-animator parts, the shadow and the current sequence's parts
        /// before the playing check, so children keep animating while this animator is stopped.
        /// This animator's own clock is gameplayDeltaTime or deltaTime depending on myGameplayTime.
        /// </summary>
        private void _update(float deltaTime, float gameplayDeltaTime)
        {
            float dt;
            if (myGameplayTime)
            {
                dt = gameplayDeltaTime;
            }
            else
            {
                dt = deltaTime;
            }

            for (int a = 0; a < myParts.Count; a++)
            {
                MeshAnimator part = myParts[a].mySequencePart;
                part.update(deltaTime, gameplayDeltaTime);
            }
            
            var shadow = getShadow();
            if (shadow != null)
            {
                shadow.update(deltaTime, gameplayDeltaTime);
            }
            
            List<SequencePart> curParts = myCurrentSequence.mySequenceParts;
            if (curParts != null)
            {
                for (int a = 0; a < curParts.Count; a++)
                {
                    var part = curParts[a];
                    MeshAnimator mesh = part.mySequencePart;
                    mesh.update(deltaTime, gameplayDeltaTime);
                }
            }

            if (!myPlaying)
            {
                return;
            }

            // A one-frame sequence never advances. Its end hook fires on the first playing tick
            // and is cleared, and the hook's return value is ignored.
            if (SequenceFrameCount == 1)
            {
                if (myCurrentSequence.myEndOfAnimation != null)
                {
                    myCurrentSequence.myEndOfAnimation();
                    myCurrentSequence.myEndOfAnimation = null;
                }

                return;
            }

            // When the frame's time runs out, the overshoot decides how many frames to move. E.g.
            // with a frame time of 0.1 and CurFrameTime -0.22: framesTime is 0.02, framesCount is
            // 3, the new CurFrameTime is 0.08 and the index moves 3 ahead.
            CurFrameTime -= dt;
            if (CurFrameTime <= 0)
            {
                float framesTime = -CurFrameTime % mySequenceFrameTime;
                int framesCount = (int) (-CurFrameTime / mySequenceFrameTime) + 1;
                CurFrameTime = mySequenceFrameTime - framesTime;
                CurFrameIndex += framesCount;

                // Past the end, a pending end hook fires once and is cleared: true holds the last
                // frame and false restarts at 0. Without a hook the index wraps by the frame
                // count, e.g. index 11 of 10 frames becomes 1.
                if (CurFrameIndex >= SequenceFrameCount)
                {
                    if (myCurrentSequence.myEndOfAnimation != null)
                    {
                        bool set = myCurrentSequence.myEndOfAnimation();
                        myCurrentSequence.myEndOfAnimation = null;
                        if (set)
                        {
                            CurFrameIndex = SequenceFrameCount - 1;
                        }
                        else
                        {
                            CurFrameIndex = 0;
                        }
                    }
                    else
                    {
                        // FULL LOOP
                        CurFrameIndex = CurFrameIndex % SequenceFrameCount;
                    }
                }

                // Composite animators draw through their parts and have no frame of their own to
                // write; others copy the new frame into the mesh and collider.
                if (!isComposite() && myCurrentSequence.myFrames != null && myCurrentSequence.myFrames.Length > 0)
                {
                    Frame frame = myCurrentSequence.myFrames[CurFrameIndex];
                    myMesh.vertices = frame.vertices;
                    myMesh.uv = frame.uv;
                    updateCollider();
                }
            }
        }

        /// <summary>
        /// Reads the camera suffix after '/'. A value that fails to parse is caught and gives -1,
        /// and processSequence then treats the whole name as an ordinary sequence.
        /// </summary>
        private int parseCamera(Str sequenceNamePart)
        {
            try
            {
                return NIMathUtils.ParseToInt(sequenceNamePart.String);
            }
            catch (Exception)
            {
            }

            return -1;
        }

        /// <summary>
        /// FPS comes from the registry value for this animator and sequence unless that is -1,
        /// otherwise from the JSON fps. Needs readFrames to have run first, because it reads
        /// myFrames.Length.
        /// </summary>
        private void readFPS(Str sequenceName, Sequence sequence, JsonSerializer sequenceData)
        {
            var anFps = MeshAnimator.getFPSFromRegistry(myName.String, sequenceName.String);
            if (anFps == -1)
            {
                bool isInOut = sequenceName.String.Contains("In") ||
                               sequenceName.String.Contains("Out");
                
                var anFpsByIwo = sequenceData.getInt("fps", 0);
                // For names containing In or Out, a JSON fps of exactly 30 with 1 to 29 frames
                // becomes the frame count, so the transition lasts one second; e.g. 12 frames at
                // 30 give 12 fps.
                if (isInOut && anFpsByIwo == 30 && sequence.myFrames.Length < 30 && sequence.myFrames.Length > 0)
                {
                    anFpsByIwo = sequence.myFrames.Length;
                }
                
                sequence.myFPS = anFpsByIwo;
            }
            else
            {
                sequence.myFPS = anFps;
            }
        }

        /// <summary>
        /// Each frame stores its pivot, size, atlas UV origin and UV size, and a rotated flag read
        /// as r == 1; prepareFrameData then builds its four vertices and UVs. Keyframes are read
        /// after all frames.
        /// </summary>
        private void readFrames(Sequence sequence, JsonSerializer sequenceData)
        {
            JsonSerializer.Array seqFrames = sequenceData.getArray("frames");
            sequence.myFrames = new Frame[seqFrames.size()];
            for (int j = 0; j < seqFrames.size(); j++)
            {
                JsonSerializer frames = seqFrames.getItem(j);
                Frame frame = new Frame();
                frame.myPivot = new Vector2(frames.getFloatRounded2("px", 0), frames.getFloatRounded2("py", 0));
                frame.mySize = new Vector2(frames.getFloat("w", 0), frames.getFloat("h", 0));
                frame.myUV = new Vector2(frames.getFloat("u", 0), frames.getFloat("v", 0));
                frame.myUVSize = new Vector2(frames.getFloat("cu", 0), frames.getFloat("cv", 0));
                frame.myRotated = frames.getInt("r", 0) == 1;
                sequence.myFrames[j] = frame;
                prepareFrameData(frame);
            }

            readKeyFrames(sequence, sequenceData);
        }

        /// <summary>
        /// A missing keyframes array leaves myKeyFrames as it was; an existing list is reused, with
        /// its slots from 0 overwritten by the new keyframes.
        /// </summary>
        private void readKeyFrames(Sequence sequence, JsonSerializer sequenceData)
        {
            JsonSerializer.Array keyFrames = sequenceData.getArray("keyframes");
            if (keyFrames != null)
            {
                if (sequence.myKeyFrames == null)
                {
                    sequence.myKeyFrames = new AutoArray<KeyFrame>(8);
                }

                AutoArray<KeyFrame> frames = sequence.myKeyFrames;
                for (int j = 0; j < keyFrames.size(); j++)
                {
                    JsonSerializer k = keyFrames.getItem(j);
                    KeyFrame frame = new KeyFrame();
                    frames[j] = frame;
                    frame.unSerialize(k);
                }
            }
        }

        public override void addReferencePart(Str referenceName, MeshAnimator part)
        {
            myReferences[referenceName] = part;
        }

        public override void removeReferencePart(Str referenceName)
        {
            myReferences.Remove(referenceName);
        }

        public override MeshAnimator getReferencePart(Str referenceName)
        {
            return myReferences[referenceName];
        }

        /// <summary>
        /// Finds a whole-animator part by the name given to addPart, comparing with ==; null if
        /// none matches.
        /// </summary>
        public override MeshAnimator getPart(Str sequenceName)
        {
            for (int i = 0; i < myParts.Count; i++)
            {
                if (sequenceName == myParts[i].mySequenceName)
                {
                    return myParts[i].mySequencePart;
                }
            }

            return null;
        }

        /// <summary>
        /// Parents the part's object under this one at localPosition and records it as a
        /// whole-animator part. Independent parts are switched by sequence name in _setSequence and
        /// set the composite frame count.
        /// </summary>
        public override void addPart(Str partName, MeshAnimator part, Vector3 localPosition, bool independent = false)
        {
            getBaseObject().addChild(part.getBaseObject());
            part.getBaseObject().transform.localPosition = localPosition;
            var sPart = new SequencePart();
            sPart.myIndependent = independent;
            sPart.mySequencePart = part;
            sPart.mySequenceName = partName;
            sPart.myOriginalSequenceName = partName;
            myParts.Add(sPart);
        }

        /// <summary>
        /// For composite animators, keyframes that target the part are dropped from every base
        /// sequence and camera variant, walking backwards so a removal does not shift entries not
        /// yet visited, and each list is then reset. Finally only the first matching entry leaves
        /// myParts.
        /// </summary>
        public override void removePart(MeshAnimator part)
        {
            if (isComposite())
            {
                for (int i = 0; i < mySequences.size(); i++)
                {
                    Sequence sequence = mySequences[i];
                    if (sequence.myKeyFrames != null)
                    {
                        for (int a = sequence.myKeyFrames.size() - 1; a >= 0; a--)
                        {
                            KeyFrame frame = sequence.myKeyFrames[a];
                            if (frame.myPart == part)
                            {
                                sequence.myKeyFrames.removeByIndex(a);
                            }
                        }

                        sequence._resetKeyFrames();
                    }

                    if (sequence.myCameras != null)
                    {
                        for (int c = 0; c < sequence.myCameras.size(); c++)
                        {
                            Sequence sequenceByCamera = sequence.myCameras[c];

                            if (sequenceByCamera != null && sequenceByCamera.myKeyFrames != null)
                            {
                                for (int a = sequenceByCamera.myKeyFrames.size() - 1; a >= 0; a--)
                                {
                                    KeyFrame frame = sequenceByCamera.myKeyFrames[a];
                                    if (frame.myPart == part)
                                    {
                                        sequenceByCamera.myKeyFrames.removeByIndex(a);
                                    }
                                }

                                sequenceByCamera._resetKeyFrames();
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < myParts.Count; i++)
            {
                var sPart = myParts[i];
                if (sPart.mySequencePart == part)
                {
                    myParts.RemoveAt(i);
                    break;
                }
            }
        }

        public List<SequencePart> getParts()
        {
            return myParts;
        }

        /// <summary>
        /// Attaches a part to one named sequence: to that sequence's own list if it has one, else
        /// to each non-null camera variant, which all share the same SequencePart object, else to a
        /// new list. The part's object becomes a child of this one in every case.
        /// </summary>
        public override void addSequencePart(Str sequenceName, Str partSequenceName, MeshAnimator part, Vector3 localPosition)
        {
            Sequence sequence = mySequencesMap[sequenceName];
            SequencePart spart = new SequencePart();
            spart.mySequenceName = sequenceName;
            spart.myOriginalSequenceName = partSequenceName;
            spart.mySequencePart = part;
            spart.myAlignment = SequenceAlignment.NORMAL;

            getBaseObject().addChild(part.getBaseObject());
            part.getBaseObject().transform.localPosition = localPosition;
            if (sequence.mySequenceParts != null)
            {
                sequence.mySequenceParts.Add(spart);
            }
            else if (sequence.myCameras != null)
            {
                for (int i = 0; i < sequence.myCameras.size(); i++)
                {
                    if (sequence.myCameras[i] == null)
                    {
                        continue;
                    }

                    if (sequence.myCameras[i].mySequenceParts == null)
                    {
                        sequence.myCameras[i].mySequenceParts = new List<SequencePart>();
                    }

                    sequence.myCameras[i].mySequenceParts.Add(spart);
                }
            }
            else
            {
                sequence.mySequenceParts = new List<SequencePart>();
                sequence.mySequenceParts.Add(spart);
            }
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            _unSerialize(serializer, null);
        }

        /// <summary>
        /// Appends at the end of the stores, with myIndex set to that slot. An FPS of 0 or less
        /// becomes 30, and idle0 becomes the default sequence but not the idle one.
        /// </summary>
        public void _sys_addSequence(Str sequenceName, Sequence sequence)
        {
            int op = mySequences.size();
            sequence.myIndex = op;
            mySequences[op] = sequence;
            mySequencesNames[op] = sequenceName;
            mySequencesMap[sequenceName] = sequence;
            if (sequence.myFPS <= 0)
            {
                sequence.myFPS = 30;
            }

            if (sequenceName == SystemStrings.str_idle0)
            {
                myDefaultSequence = op;
            }
        }

        /// <summary>
        /// Removes a sequence and renumbers the rest so myIndex matches its slot again. The default
        /// index follows the shift: e.g. default 3 with slot 1 removed becomes 2. If the default
        /// itself was removed, the first idle0 found becomes the default, else slot 0.
        /// </summary>
        public void _sys_removeSequence(Str sequenceName)
        {
            Sequence sequence = mySequencesMap[sequenceName];
            mySequencesMap.Remove(sequenceName);
            mySequences.removeByIndex(sequence.myIndex);
            if (myDefaultSequence == sequence.myIndex)
            {
                myDefaultSequence = -1;
            }
            else if (myDefaultSequence > sequence.myIndex)
            {
                myDefaultSequence--;
            }

            mySequencesNames.removeByIndex(sequence.myIndex);
            for (int i = 0; i < mySequences.size(); i++)
            {
                sequence = mySequences[i];
                sequence.myIndex = i;
                if (myDefaultSequence == -1 && mySequencesNames[i] == SystemStrings.str_idle0)
                {
                    myDefaultSequence = i;
                }
            }

            if (myDefaultSequence == -1)
            {
                myDefaultSequence = 0;
            }
        }
        
        /// <summary>
        /// Shadow parts are built exactly like other sequence parts; the caller passes SHADOW as
        /// the alignment.
        /// </summary>
        private void _addSequenceShadowPart(JsonSerializer serializer, Str fullSequenceName, SequenceAlignment timeAlignment, SequenceAlignment alignment, Str sequenceName, List<SequencePart> sequenceParts)
        {
            _addSequencePart(serializer, fullSequenceName, timeAlignment, alignment, sequenceName, sequenceParts);
        }
        
        /// <summary>
        /// Builds a child animator from the same JSON and sets it to the part's own sequence, the
        /// text before '/' in fullSequenceName. If that switch throws IllegalArgumentException, the
        /// error is logged and the part is neither listed nor parented. Parts start disabled;
        /// _setSequence enables the parts of the sequence it switches to.
        /// </summary>
        private void _addSequencePart(JsonSerializer serializer, Str fullSequenceName, SequenceAlignment timeAlignment, SequenceAlignment alignment, Str sequenceName, List<SequencePart> sequenceParts)
        {
            MeshAnimator animator = MeshAnimator._createFromJson(serializer, myGameplayTime, myName, fullSequenceName);
            SequencePart sequencePart = new SequencePart();
            sequencePart.mySequencePart = animator;
            sequencePart.myAlignment = alignment;
            sequencePart.mySequenceName = sequenceName;
            sequencePart.myOriginalSequenceName = fullSequenceName;
            sequencePart.myTimeAlignment = timeAlignment;
            Str[] names = fullSequenceName.split('/');
            try
            {
                animator.setSequence(names[0], true);
            }
            catch (IllegalArgumentException)
            {
                Debug.LogError("IllegalArgumentException: name: " + getName() + " sequence: " + fullSequenceName);
                return;
            }

            sequenceParts.Add(sequencePart);
            getBaseObject().addChild(animator.getBaseObject());
            // UP and DOWN parts sit just off this object's depth in opposite directions; SHADOW
            // parts sit at 0.01, the same depth as the animator-level shadow.
            switch (alignment)
            {
                case SequenceAlignment.UP:
                    animator.getBaseObject().transform.SetLocalZ(-upZCorrector);
                    break;
                case SequenceAlignment.DOWN:
                    animator.getBaseObject().transform.SetLocalZ(upZCorrector);
                    break;
                case SequenceAlignment.SHADOW:
                    animator.getBaseObject().transform.SetLocalZ(0.01F);
                    break;
            }

            animator.setEnabled(false);
        }

        /// <summary>
        /// The owning sequence's name is the prefix before capitalIndex; e.g. capitalIndex 4 in
        /// walkLeft gives walk.
        /// </summary>
        private void addSequencePart(JsonSerializer serializer, Str sequenceName, SequenceAlignment timeAlignment, SequenceAlignment alignment, int capitalIndex, List<SequencePart> sequenceParts)
        {
            _addSequencePart(serializer, sequenceName, timeAlignment, alignment, Str.create(sequenceName.String.Substring(0, capitalIndex)), sequenceParts);
        }

        /// <summary>
        /// Runs only when a renderer exists. Whole-animator parts, the renderer and the current
        /// shadow all follow isEnabled() and Visible together; sequence parts are left to
        /// _setSequence.
        /// </summary>
        protected override void _sys_setEnabled()
        {
            if (getRenderer() != null)
            {
                var enabled = isEnabled() && Visible;
                
                for (int i = 0; i < myParts.Count; i++)
                {
                    SequencePart partInfo = myParts[i];
                    MeshAnimator part = partInfo.mySequencePart;
                    part.setEnabled(enabled);
                }

                getRenderer().enabled = enabled;

                var shadow = getShadow();
                if (shadow != null)
                {
                    shadow.setEnabled(enabled);
                }
            }
        }

        /// <summary>
        /// A shadow part on the current sequence takes precedence over the animator-level shadow.
        /// </summary>
        public override MeshAnimator getShadow()
        {
            if (myCurrentSequence != null && myCurrentSequence.myShadow != null)
            {
                return myCurrentSequence.myShadow.mySequencePart;    
            }

            return myShadow;
        }
        
        #region animator serialization

        /// <summary>
        /// Next free slot while loading. registerSequence fills it and moves it on, and placeholder
        /// sequences created later in _unSerialize continue from it.
        /// </summary>
        private int mySequenceIndexDuringSerialization;

        /// <summary>
        /// Builds one sequence from JSON. A name of the form main/N with numeric N is a camera
        /// variant: if main is already registered, the variant takes main's index, goes into slot N
        /// of main's camera table and is returned without registering. Otherwise the object built
        /// here becomes the main sequence: it gets a new camera table, a fresh sequence holding the
        /// frames goes into slot N, and it is registered under the main name. Any other name is
        /// read and registered as it is.
        /// </summary>
        private Sequence processSequence(JsonSerializer sequenceData, Str sequenceName)
        {
            Sequence sequence = new Sequence();
            sequence.myIndex = mySequenceIndexDuringSerialization;
            
            int compositeFrameCount = sequenceData.getInt("compositeFrameCount", 0);
            if (compositeFrameCount != 0)
            {
                sequence.myFramesCountForComposite = compositeFrameCount;
            }
            
            Str[] names = sequenceName.split('/');
            if (names.Length == 2)
            {
                int camera = parseCamera(names[1]);
                if (camera >= 0)
                {
                    sequenceName = names[0];
                    Sequence mainSequence = mySequencesMap[sequenceName];
                    if (mainSequence != null)
                    {
                        sequence.myIndex = mainSequence.myIndex;
                        if (compositeFrameCount != 0)
                        {
                            sequence.myFramesCountForComposite = compositeFrameCount;
                        }
                        
                        mainSequence.myCameras[camera] = sequence;

                        readFrames(sequence, sequenceData);
                        readFPS(sequenceName, sequence, sequenceData);
                        return sequence;
                    }

                    Sequence newMainSequence = new Sequence();
                    newMainSequence.myIndex = mySequenceIndexDuringSerialization;
                    if (compositeFrameCount != 0)
                    {
                        newMainSequence.myFramesCountForComposite = compositeFrameCount;
                    }
                    
                    sequence.myCameras = new AutoArray<Sequence>(8);
                    
                    sequence.myCameras[camera] = newMainSequence;
                    readFrames(newMainSequence, sequenceData);
                    readFPS(sequenceName, newMainSequence, sequenceData);
                }
                else
                {
                    readFrames(sequence, sequenceData);
                    readFPS(sequenceName, sequence, sequenceData);
                }
            }
            else
            {
                readFrames(sequence, sequenceData);
                readFPS(sequenceName, sequence, sequenceData);
            }

            registerSequence(sequence, sequenceName);

            return sequence;
        }

        /// <summary>
        /// Stores the sequence in the current loading slot of all three stores; idle0 becomes both
        /// the default and the idle sequence.
        /// </summary>
        private void registerSequence(Sequence sequence, Str sequenceName)
        {
            mySequences[mySequenceIndexDuringSerialization] = sequence;
            mySequencesNames[mySequenceIndexDuringSerialization] = sequenceName;
            mySequencesMap[sequenceName] = sequence;
            if (sequenceName == SystemStrings.str_idle0)
            {
                myDefaultSequence = mySequenceIndexDuringSerialization;
                myIdleSequence = mySequenceIndexDuringSerialization;
            }

            mySequenceIndexDuringSerialization++;
        }

        /// <summary>
        /// Handles names containing a capital letter and returns false for names with none, so the
        /// caller loads a plain sequence. Names containing In or Out are loaded as sequences,
        /// tagged with their main name (the prefix before the capital) and queued for linking.
        /// Left, Right, Up, Down, Top and Bottom, tested in that order, create a sequence part with
        /// that alignment. Any other capitalised name is skipped but still returns true.
        /// </summary>
        private bool processPart(JsonSerializer serializer, JsonSerializer sequenceData, Str sequenceName, List<SequencePart> sequenceParts, List<Sequence> subSequences)
        {
            int capitalIndex = StringUtils.indexOfCapitalLetter(sequenceName.String, 0);
            if (capitalIndex != -1)
            {
                SequenceAlignment timeAlignment = SequenceAlignment.NORMAL;
                if (sequenceName.String.Contains("In"))
                {
                    timeAlignment = SequenceAlignment.IN;
                    Sequence sq = processSequence(sequenceData, sequenceName);
                    sq.myMainSequenceName = Str.create(sequenceName.String.Substring(0, capitalIndex));
                    myInSequences.Add(sq);
                    return true;
                }
                else if (sequenceName.String.Contains("Out"))
                {
                    timeAlignment = SequenceAlignment.OUT;
                    Sequence sq = processSequence(sequenceData, sequenceName);
                    sq.myMainSequenceName = Str.create(sequenceName.String.Substring(0, capitalIndex));
                    myOutSequences.Add(sq);
                    return true;
                }

                if (sequenceName.String.Contains("Left"))
                {
                    addSequencePart(serializer, sequenceName, timeAlignment, SequenceAlignment.LEFT, capitalIndex, sequenceParts);
                }
                else if (sequenceName.String.Contains("Right"))
                {
                    addSequencePart(serializer, sequenceName, timeAlignment, SequenceAlignment.RIGHT, capitalIndex, sequenceParts);
                }
                else if (sequenceName.String.Contains("Up"))
                {
                    addSequencePart(serializer, sequenceName, timeAlignment, SequenceAlignment.UP, capitalIndex, sequenceParts);
                }
                else if (sequenceName.String.Contains("Down"))
                {
                    addSequencePart(serializer, sequenceName, timeAlignment, SequenceAlignment.DOWN, capitalIndex, sequenceParts);
                }
                else if (sequenceName.String.Contains("Top"))
                {
                    addSequencePart(serializer, sequenceName, timeAlignment, SequenceAlignment.TOP, capitalIndex, sequenceParts);
                }
                else if (sequenceName.String.Contains("Bottom"))
                {
                    addSequencePart(serializer, sequenceName, timeAlignment, SequenceAlignment.BOTTOM, capitalIndex, sequenceParts);
                }
                else if (timeAlignment != SequenceAlignment.NORMAL)
                {
                    addSequencePart(serializer, sequenceName, timeAlignment, SequenceAlignment.NORMAL, capitalIndex, sequenceParts);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads the whole animator, or, when specificSequence is set, a child animator for one
        /// part; in that case shadow and capitalised names get no special handling and every entry
        /// becomes a plain sequence. Order matters: sequences are read first, then mesh, material
        /// and components are created, then in/out sequences and parts are linked to their main
        /// sequences, and finally independent parts from the parts array are attached.
        /// </summary>
        protected override void _unSerialize(JsonSerializer serializer, Str specificSequence = null)
        {
            JsonSerializer json = serializer;
            myAABB = new Bounds();
            // Bounds come straight from minX, minY, maxX and maxY, with z left at 0.
            myAABB.min = new Vector3(json.getFloat("minX", 0f), json.getFloat("minY", 0f), 0);
            myAABB.max = new Vector3(json.getFloat("maxX", 0f), json.getFloat("maxY", 0f), 0);
            _sys_setComposite(json.getBool("composite", false));
            myHasBase = json.getString("base") != null;

            setBaseObject(BaseObject.createObject<BaseObjectHolder>(null, true));

            JsonSerializer.Array sequences = serializer.getArray("sequences");
            List<SequencePart> sequenceParts = new List<SequencePart>();
            List<Sequence> subSequences = new List<Sequence>();
            for (int i = 0; i < sequences.size(); i++)
            {
                
                JsonSerializer sequenceData = sequences.getItem(i);
                Str sequenceName = sequenceData.getStr("name");
                // Shadow entries are handled only for the whole animator. The entry named exactly
                // shadow becomes the animator-level shadow, a child at z 0.01; any other
                // shadow-prefixed name becomes a SHADOW part whose owning sequence is the text
                // after the prefix.
                if (sequenceName.String.StartsWith("shadow") && specificSequence == null)
                {
                    if (sequenceName == SystemStrings.str_shadow)
                    {
                        myShadow = MeshAnimator._createFromJson(serializer, myGameplayTime, SystemStrings.str_shadow, sequenceName);
                        myShadow.setSequence(SystemStrings.str_shadow, false);
                        getBaseObject().addChild(myShadow.getBaseObject());
                        myShadow.getBaseObject().transform.SetLocalZ(0.01F);
                    }
                    else
                    {
                        string partName = sequenceName.String.Substring(SystemStrings.str_shadow.String.Length);
                        _addSequenceShadowPart(serializer, sequenceName, SequenceAlignment.NORMAL, SequenceAlignment.SHADOW, Str.create(partName), sequenceParts);
                    }
                }
                else
                {
                    // processPart runs only for the whole animator; when it returns false, or for
                    // child animators, the entry is loaded as a plain sequence.
                    if (specificSequence == null && processPart(serializer, sequenceData, sequenceName, sequenceParts, subSequences))
                    {
                        continue;
                    }
                    
                    processSequence(sequenceData, sequenceName);
                }
            }

            // An animator with no sequences is only logged; loading continues.
            if (mySequences.size() == 0)
            {
                Debug.LogError("MeshAnimator " + myName + " has no sequences");
            }

            // A fresh mesh holding one empty quad; frame data is written into it on the first
            // sequence switch.
            myMesh = MeshUtils.getMesh();
            myMesh.name = myName.String;
            createMesh(1);
            myMaterial = MaterialUtils.allocMaterialHSBA(myName.String);
            Str textureName = serializer.getStr("atlas");
            // A missing atlas leaves the material without a texture.
            Resource<Texture> texture = Core.resourceManager.getResource<Texture>(textureName);
            if (texture != null)
            {
                texture.resObject.name = textureName.String;
                myMaterial.mainTexture = texture.resObject;
            }

            getBaseObject().gameObject.name = "MA: " + myName;
            if (specificSequence != null)
            {
                getBaseObject().gameObject.name += "." + specificSequence.String;
            }

            MeshFilter meshFilter = getBaseObject().addComponent<MeshFilter>();
            meshFilter.mesh = myMesh;
            myRenderer = getBaseObject().addComponent<MeshRenderer>();
            myRenderer.sharedMaterial = myMaterial;
            
            // An optional Up object becomes a dependent whole-animator part, set to its sequence 0
            // and placed off this object's depth in z like UP sequence parts.
            JsonSerializer upSequencePart = json.getObject("Up");
            if (upSequencePart != null)
            {
                MeshAnimator animator = MeshAnimator.createFromJson(upSequencePart, myGameplayTime);
                animator.setSequence(0, true);
                addPart(SystemStrings.str_up, animator, new Vector3(0, 0, -upZCorrector), false);
            }

            // Each in-sequence is linked to its main sequence. A main sequence that was never
            // defined is created as a placeholder with no frames and FPS 1 and then registered, so
            // switching to it still plays the in-sequence.
            for (var i = 0; i < myInSequences.Count; i++)
            {
                var inSequence = myInSequences[i];
                var mainSequence = getSequence(inSequence.myMainSequenceName);
                if (mainSequence == null)
                {
                    mainSequence = new Sequence();
                    mainSequence.myIndex = mySequenceIndexDuringSerialization;
                    mainSequence.myFPS = 1;
                    mainSequence.myFrames = NO_FRAMES;
                    registerSequence(mainSequence, inSequence.myMainSequenceName);
                }
                
                mainSequence.myInSequence = inSequence;
            }
            
            // Same linking for out-sequences, which stop() plays through createOutAnimation.
            for (var i = 0; i < myOutSequences.Count; i++)
            {
                var outSequence = myOutSequences[i];
                var mainSequence = getSequence(outSequence.myMainSequenceName);
                if (mainSequence == null)
                {
                    mainSequence = new Sequence();
                    mainSequence.myIndex = mySequenceIndexDuringSerialization;
                    mainSequence.myFPS = 1;
                    mainSequence.myFrames = NO_FRAMES;
                    registerSequence(mainSequence, outSequence.myMainSequenceName);
                }
                
                mainSequence.myOutSequence = outSequence;
            }

            //add parts to sequences
            for (var i = 0; i < sequenceParts.Count; i++)
            {
                var part = sequenceParts[i];
                // Sequence parts join the sequence named by their prefix. A missing sequence is
                // created bare in the stores, without frames or FPS and without the idle0 check.
                // Only parts with NORMAL time alignment are attached, and a SHADOW part also
                // becomes that sequence's shadow.
                Sequence subSequence = getSequence(part.mySequenceName);
                if (subSequence == null)
                {
                    subSequence = new Sequence();
                    subSequence.myIndex = mySequenceIndexDuringSerialization;
                    mySequences[mySequenceIndexDuringSerialization] = subSequence;
                    mySequencesNames[mySequenceIndexDuringSerialization] = part.mySequenceName;
                    mySequencesMap[part.mySequenceName] = subSequence;
                    mySequenceIndexDuringSerialization++;
                }

                if (part.myTimeAlignment == SequenceAlignment.NORMAL)
                {
                    if (subSequence.mySequenceParts == null)
                    {
                        subSequence.mySequenceParts = new List<SequencePart>();
                    }
                    
                    subSequence.mySequenceParts.Add(part);
                    
                    if (part.myAlignment == SequenceAlignment.SHADOW)
                    {
                        subSequence.myShadow = part;
                    }
                }
            }
            
            // Entries in parts become independent whole-animator parts. When a base exists, the
            // entry named like this animator is built from baseJson; the rest come from resources.
            // Each part's commands are loaded into myCommands and run against it before it is
            // positioned, scaled and rotated, so myCommands keeps the last part's commands.
            JsonSerializer.Array parts = json.getArray("parts");

            if (parts != null)
            {
                for (var i = 0; i < parts.size(); i++)
                {
                    JsonSerializer part = parts.getItem(i);
                    var partName = part.getStr("name");
                    MeshAnimator animator;

                    if (myHasBase && myName == partName)
                    {
                        var jsonSerializer = json.getObject("baseJson");
                        animator = MeshAnimator.createFromJson(jsonSerializer, myGameplayTime);
                    }
                    else
                    {
                        animator = createFromResource(partName, myGameplayTime);
                    }
                    
                    myCommands = KeyFrameCommand.loadCommandsFromJson(part, "commands");
                    KeyFrameCommand.doCommands(this, animator, myCommands);
                    addPart(part.getStr("partName", Str.create("part")),
                            animator,
                            new Vector3(part.getFloatRounded2("x", 0f), part.getFloatRounded2("y", 0f), part.getFloat("z", 0f)),
                            true);
                    // Scale defaults to 1; the rotation is angle about z and xzAngle about y.
                    animator.getBaseObject().transform.localScale = new Vector3(part.getFloat("scaleX", 1.0F), part.getFloat("scaleY", 1.0F), 1.0F);
                    float angle = part.getFloat("angle", 0.0F);
                    float angle2 = part.getFloat("xzAngle", 0.0F);
                    animator.getBaseObject().transform.rotation = Quaternion.Euler(0.0F, angle2, angle);
                }
            }
        }

        #endregion animator serialization

        public Mesh getMesh()
        {
            return myMesh;
        }

        /// <summary>
        /// Fills myMesh with numTiles quads, each made of four vertices and the triangles (0,1,2)
        /// and (0,2,3), offset by 4 per tile. Vertices, normals and UVs stay zero until a frame is
        /// written in.
        /// </summary>
        private void createMesh(int numTiles)
        {
            int ntris = numTiles * 6;
            int nverts = numTiles * 4;
            Vector3[] vertices = new Vector3[nverts];
            Vector3[] normals = new Vector3[nverts];
            Vector2[] map = new Vector2[nverts];
            int[] triangles = new int[ntris];
            int v = 0;
            int t = 0;
            for (int i = 0; i < numTiles; i++)
            {
                triangles[t] = v;
                triangles[t + 1] = 1 + v;
                triangles[t + 2] = 2 + v;
                triangles[t + 3] = v;
                triangles[t + 4] = 2 + v;
                triangles[t + 5] = 3 + v;
                v += 4;
                t += 6;
            }

            myMesh.Clear();
            myMesh.vertices = vertices;
            myMesh.triangles = triangles;
            myMesh.normals = normals;
            myMesh.uv = map;
            updateCollider();
        }

        /// <summary>
        /// Marks the animator as tiled, which makes updateCollider pass frame UV corners to the
        /// material, then calls updateShader.
        /// </summary>
        public void tiling()
        {
            myIsTiled = true;
            updateShader();
        }

        public void tiling(float scaleX, float scaleY)
        {
            // The scales are stored before tiling() so that updateShader runs with them.
            myTilingScaleX = scaleX;
            myTilingScaleY = scaleY;
            tiling();
        }

        public void resetTiling()
        {
            myIsTiled = false;
            myTilingScaleX = 1;
            myTilingScaleY = 1;
            updateShader();
        }

        public float getTilingScaleX()
        {
            return myTilingScaleX;
        }

        public float getTilingScaleY()
        {
            return myTilingScaleY;
        }

        #region frame preparation

        /// <summary>
        /// Places the quad so that the pivot sits at the origin, with corners in the order (x, y),
        /// (x, y+h), (x+w, y+h), (x+w, y). E.g. pivot (10, 20) and size (40, 60) give (-10,-20),
        /// (-10,40), (30,40), (30,-20). The UVs cover the atlas rectangle from myUV to
        /// myUV+myUVSize in the same corner order.
        /// </summary>
        private void prepareFrameData(Frame frame)
        {
            float spX = frame.mySize.x;
            float spY = frame.mySize.y;
            float pivotX = -frame.myPivot.x;
            float pivotY = -frame.myPivot.y;
            frame.vertices = new Vector3[4];
            frame.uv = new Vector2[4];
            frame.vertices[0] = new Vector3(pivotX, pivotY);
            frame.vertices[1] = new Vector3(pivotX, pivotY + spY);
            frame.vertices[2] = new Vector3(pivotX + spX, pivotY + spY);
            frame.vertices[3] = new Vector3(pivotX + spX, pivotY);
            // For a rotated frame each UV corner moves one slot back, so vertex 0 gets (u, v2) and
            // vertex 3 gets (u, v), turning the image a quarter turn on the quad.
            if (frame.myRotated)
            {
                float v = frame.myUV.y;
                float v2 = frame.myUV.y + frame.myUVSize.y;
                float u = frame.myUV.x;
                float u2 = frame.myUV.x + frame.myUVSize.x;
                frame.uv[3] = new Vector2(u, v);
                frame.uv[0] = new Vector2(u, v2);
                frame.uv[1] = new Vector2(u2, v2);
                frame.uv[2] = new Vector2(u2, v);
            }
            else
            {
                float v = frame.myUV.y;
                float v2 = frame.myUV.y + frame.myUVSize.y;
                float u = frame.myUV.x;
                float u2 = frame.myUV.x + frame.myUVSize.x;
                frame.uv[0] = new Vector2(u, v);
                frame.uv[1] = new Vector2(u, v2);
                frame.uv[2] = new Vector2(u2, v2);
                frame.uv[3] = new Vector2(u2, v);
            }
        }

        #endregion

        /// <summary>
        /// Looks only in the base sequence's own part list, matching the full name the part was
        /// loaded with; camera-variant lists are not searched. Returns null when either the
        /// sequence or the part is not found.
        /// </summary>
        public override MeshAnimator _sys_getSequencePart(Str sequenceName, Str partSequenceName)
        {
            Sequence mainSequence = mySequencesMap[sequenceName];
            if (mainSequence != null)
            {
                List<SequencePart> parts = mainSequence.mySequenceParts;
                if (parts != null)
                {
                    for (int i = 0; i < parts.Count; i++)
                    {
                        SequencePart part = parts[i];
                        if (part.myOriginalSequenceName == partSequenceName)
                        {
                            return part.mySequencePart;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The mesh is freed after the base teardown.
        /// </summary>
        public override void destroy()
        {
            base.destroy();
            MeshUtils.freeMesh(myMesh);
        }
        public void _resetKeyFrames(Sequence sequence)
        {
            sequence._resetKeyFrames();
        }
    }
}
