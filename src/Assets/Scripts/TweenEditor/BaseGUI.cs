/*
 * An immediate-mode editor screen for building a single-value tween on the cube's position,
 * rotation or scale, previewing it, collecting tweens into a chain, and saving or loading either
 * form by name. Each OnGUI pass draws the parameter fields, the action picker, the ease picker,
 * the playback buttons and the file buttons, in that order. Clicks change shared fields (duration,
 * start and finish values, ease function, setter, chain list), and later builds read those fields.
 * Update steps the tween engine every frame. Starting a tween first removes the one playing and
 * resets the cube, and the cube is also reset when a tween completes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TweenEditor.setter;
using UnityEngine;
using ni.tween;
using ni.tween.ease;
using ni.utils.math;

namespace TweenEditor
{
    public class BaseGUI : MonoBehaviour
    {
        /// <summary>
        /// Signature for factories that build a setter bound to an owner; the static getSetterImpl
        /// methods of the scale setters match it.
        /// </summary>
        public delegate TweenSetter createSetterDelegate(object owner);

        protected string tweenName = "Test";
        protected float duration = 2f;
        protected float startValue = -10f;
        protected float finishValue = 10f;

        /// <summary>
        /// Raw text of the number fields is kept between frames, so a half-typed entry such as "2."
        /// is not replaced by the formatted number on the next pass.
        /// </summary>
        private string durationText;
        private string startValueText;
        private string finishValueText;

        private TweenEaseFunc myTweenFunction = EaseLinear.easeNone;
        private TweenSetter myTweenSetter;
        /// <summary>
        /// Ease class whose static methods are listed as ease buttons; Start sets it to the first
        /// entry of TweenUtils.easeTypelist.
        /// </summary>
        private Type chosenGroup;
        /// <summary>
        /// Selects which trio of axis buttons tweenActionGUI shows; the value must match one of its
        /// switch cases.
        /// </summary>
        private string currentActionMode = "position";

        public Transform cube;

        private List<ITween> iTweenList = new List<ITween>();
        private ITween iTweenPlaying;

        private void Start()
        {
            // The default setter drives local X position, so playing before picking an axis still
            // moves the cube.
            this.myTweenSetter = new TweenSetter(new SetterPositionX(cube).setterImpl);
            this.chosenGroup = TweenUtils.easeTypelist[0];
        }

        protected virtual void OnGUI()
        {

            this.paramsGUI();

            this.tweenActionGUI();

            this.easeTypesGUI();

            this.controlTweenGUI();

            this.ioControlGUI();
        }

        private void ioControlGUI()
        {
            if (GUILayout.Button("Save Tween"))
            {
                TweenSerializer.saveToFile(new Tween(duration, startValue, finishValue, myTweenFunction, myTweenSetter, false), tweenName);
            }

            // The button is evaluated before the count, so it is drawn every frame; the count
            // check only blocks saving an empty chain.
            if (GUILayout.Button("Save chain") && iTweenList.Count > 0)
            {
                TweenSerializer.saveToFile(new TweenChain(iTweenList.ToArray(), false), tweenName);
            }

            if (GUILayout.Button("Load File"))
            {
                // The extension is stripped and "Tweens/" is prefixed, so typing "Test.txt" loads
                // "Tweens/Test", bound to the cube.
                var iTweenLoaded = TweenSerializer.loadTweenForTarget("Tweens/" + Path.GetFileNameWithoutExtension(tweenName), cube);

                // A loaded single tween overwrites the editor values, and fieldText then shows the
                // new numbers; a chain replaces the working list; any other result is ignored.
                if (iTweenLoaded is Tween)
                {
                    duration = (iTweenLoaded as Tween).getDuration();
                    startValue = (iTweenLoaded as Tween).getStartValue();
                    finishValue = (iTweenLoaded as Tween).getFinishValue();
                    myTweenFunction = (iTweenLoaded as Tween).getTweenFunction();
                    myTweenSetter = (iTweenLoaded as Tween).getTweenSetter();
                }
                else if (iTweenLoaded is TweenChain)
                {
                    iTweenList = (iTweenLoaded as TweenChain).getTweens();
                }
            }
        }

        private void controlTweenGUI()
        {
            if (GUILayout.Button("play current tween"))
            {
                startTween(new Tween(duration, startValue, finishValue, myTweenFunction, myTweenSetter, false));
            }

            if (GUILayout.Button("add current to chain"))
            {
                iTweenList.Add(new Tween(duration, startValue, finishValue, myTweenFunction, myTweenSetter, false));
            }

            if (GUILayout.Button("load name to chain"))
            {
                // The loaded tween or chain is appended as one element, so a loaded chain becomes
                // a single step of the new chain.
                iTweenList.Add(TweenSerializer.loadTweenForTarget("Tweens/" + Path.GetFileNameWithoutExtension(tweenName), cube));
            }

            if (GUILayout.Button("play chain") && iTweenList.Count > 0)
            {
                startTween(new TweenChain(iTweenList.ToArray(), false));
            }

            if (GUILayout.Button("clear chain"))
            {
                iTweenList.Clear();
                resetCube();
            }
        }

        public virtual void Update()
        {
            // The core tick runs before the engine update each frame, so tweens advance while this
            // component is enabled.
            ni.Core._tick();

            TweenEngine.update();
        }

        /// <summary>
        /// This is also registered as the completion callback, so a finished tween clears
        /// iTweenPlaying and snaps the cube back. The reset X of -10 equals the default startValue.
        /// </summary>
        private void resetCube()
        {
            if (iTweenPlaying != null)
            {
                TweenEngine.removeTween(iTweenPlaying);
                iTweenPlaying = null;
            }

            cube.position = new Vector3(-10f, -4f, 0f);
            cube.localScale = new Vector3(1f, 1f, 1f);
            cube.GetComponent<Renderer>().material.SetColor("_Color", Color.white);
        }


        private void startTween()
        {
            startTween(new Tween(duration, startValue, finishValue, myTweenFunction, myTweenSetter, false));
        }


        private void startTween(ITween iTween)
        {
            resetCube();

            iTweenPlaying = iTween;
            // The completion callback must be set before the tween is added to the engine.
            iTweenPlaying.setTweenCompletedDelegate(resetCube);
            TweenEngine.addTween(iTweenPlaying);
        }


        private void paramsGUI()
        {
            // The chain length label sits in its own area at x=125, so it does not push down the
            // unpositioned column of fields.
            GUILayout.BeginArea(new Rect(125, 0f, 100f, (float)Screen.height));
            GUILayout.Label("Current Chain Length: " + iTweenList.Count);
            GUILayout.EndArea();

            GUILayout.Label("Name: ");
            tweenName = GUILayout.TextField(tweenName, 25);

            GUILayout.Label("duration: ");
            // Each frame fieldText chooses the text to show, the user may edit it, and the result
            // is parsed back into duration.
            durationText = GUILayout.TextField(fieldText(durationText, duration), 25);
            duration = NIMathUtils.ParseToFloat(durationText);

            GUILayout.Label("startValue: ");
            startValueText = GUILayout.TextField(fieldText(startValueText, startValue), 25);
            startValue = NIMathUtils.ParseToFloat(startValueText);

            GUILayout.Label("endValue: ");
            finishValueText = GUILayout.TextField(fieldText(finishValueText, finishValue), 25);
            finishValue = NIMathUtils.ParseToFloat(finishValueText);
        }

        private string fieldText(string text, float value)
        {
            // The user's text is kept while it still parses to the stored value. Otherwise the
            // formatted value is shown, for example on the first frame when text is null, or after
            // a load changes duration from 2 to 3, when "2.0" becomes "3".
            return text != null && NIMathUtils.ParseToFloat(text) == value ? text : value.ToString();
        }

        private void easeTypesGUI()
        {
            // The columns are placed 500, 375, 250 and 125 pixels from the right edge, each 100
            // wide, so they do not overlap.
            GUILayout.BeginArea(new Rect(Screen.width - 250, 0f, 100f, (float)Screen.height));
            GUILayout.Label("Ease Groups");
            foreach (Type item in TweenUtils.easeTypelist)
            {
                if (GUILayout.Button(item.Name))
                {
                    chosenGroup = item;
                }
            }
            GUILayout.EndArea();

            GUILayout.BeginArea(new Rect(Screen.width - 125, 0f, 100f, (float)Screen.height));
            GUILayout.Label("Ease Types");
            GUILayout.Label(chosenGroup.Name);
            // GetMethods also returns inherited instance methods such as ToString; the IsStatic
            // check keeps only static members as ease buttons.
            MethodInfo[] methods = chosenGroup.GetMethods();
            foreach (MethodInfo methodInfo in methods)
            {
                if (methodInfo.IsStatic && GUILayout.Button(methodInfo.Name, new GUILayoutOption[0]))
                {
                    myTweenFunction = (TweenEaseFunc)Delegate.CreateDelegate(typeof(TweenEaseFunc), methodInfo);
                    // Choosing an ease previews it at once with the current values and setter.
                    this.startTween();
                }
            }
            GUILayout.EndArea();
        }

        private void tweenActionGUI()
        {
            GUILayout.BeginArea(new Rect((float)(Screen.width - 500), 0f, 100f, (float)Screen.height));
            GUILayout.Label("Tween Action Group");
            if (GUILayout.Button("position"))
            {
                currentActionMode = "position";
            }
            if (GUILayout.Button("rotation"))
            {
                currentActionMode = "rotation";
            }
            if (GUILayout.Button("scale"))
            {
                currentActionMode = "scale";
            }
            GUILayout.EndArea();
            GUILayout.BeginArea(new Rect((float)(Screen.width - 375), 0f, 100f, (float)Screen.height));
            // Only the selected mode's buttons are drawn. Choosing an axis replaces the setter for
            // later tweens but does not play anything.
            switch (currentActionMode)
            {
                case "position":
                    if (GUILayout.Button("set X position"))
                    {
                        myTweenSetter = new TweenSetter(new SetterPositionX(cube).setterImpl);
                    }
                    if (GUILayout.Button("set Y position"))
                    {
                        myTweenSetter = new TweenSetter(new SetterPositionY(cube).setterImpl);
                    }
                    if (GUILayout.Button("set Z position"))
                    {
                        myTweenSetter = new TweenSetter(new SetterPositionZ(cube).setterImpl);
                    }
                    break;
                case "rotation":
                    if (GUILayout.Button("set X rotation"))
                    {
                        myTweenSetter = new TweenSetter(new SetterRotationX(cube).setterImpl);
                    }
                    if (GUILayout.Button("set Y rotation"))
                    {
                        myTweenSetter = new TweenSetter(new SetterRotationY(cube).setterImpl);
                    }
                    if (GUILayout.Button("set Z rotation"))
                    {
                        myTweenSetter = new TweenSetter(new SetterRotationZ(cube).setterImpl);
                    }
                    break;
                case "scale":
                    if (GUILayout.Button("set X scale"))
                    {
                        myTweenSetter = new TweenSetter(new SetterScaleX(cube).setterImpl);
                    }
                    if (GUILayout.Button("set Y scale"))
                    {
                        myTweenSetter = new TweenSetter(new SetterScaleY(cube).setterImpl);
                    }
                    if (GUILayout.Button("set Z scale"))
                    {
                        myTweenSetter = new TweenSetter(new SetterScaleZ(cube).setterImpl);
                    }
                    break;
            }
            GUILayout.EndArea();
        }
    }
}
