// Stand-in for Unity's player loop. PlayerLoop is the stand-in's own API (Unity has no such class in UnityEngine):
// the player program in stubs/UnityPlayer calls PlayerLoop.frame() to run one frame in Unity's order.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        /// <summary>Called during the OnGUI phase, after GUI.standInBeginPass(), before the behaviours' OnGUI calls.</summary>
        public static event Action beforeOnGUI;

        /// <summary>Called during the OnGUI phase after the behaviours' OnGUI calls, before GUI.standInEndPass().</summary>
        public static event Action afterOnGUI;

        /// <summary>Called at the very end of each frame, after destroys and the input reset.</summary>
        public static event Action endOfFrame;

        /// <summary>
        /// What the last OnGUI pass left unused: GUI.standInEndPass()'s list ("click: label", "text for: name").
        /// frame() itself calls GUI.standInBeginPass() before the OnGUI calls and GUI.standInEndPass() after them.
        /// </summary>
        public static List<string> lastGUIUnmatched { get; private set; } = new List<string>();

        /// <summary>The number of frames run so far (equals Time.frameCount).</summary>
        public static int framesRun { get { return Time.frameCount; } }

        /// <summary>The unscaled length of one frame in seconds; 0.02 by default (Time.fixedDeltaTime's default).</summary>
        public static float frameStep
        {
            get { return Time.frameStep; }
            set { Time.frameStep = Math.Max(0.0001f, value); }
        }

        /// <summary>
        /// Runs one frame as Unity orders it: time advances, pending Starts, FixedUpdate (with WaitForFixedUpdate
        /// coroutines), Update, coroutines, LateUpdate, OnGUI (once for each key pressed or released, then once more),
        /// WaitForEndOfFrame coroutines, destroys,
        /// then the per-frame input states are cleared.
        /// </summary>
        public static void frame()
        {
            Time.beginFrame();
            StandInRuntime.runPendingStarts();

            int fixedSteps = 0;
            while (Time.nextFixedStep() && fixedSteps++ < 10)
            {
                Time.enterFixed(true);
                try
                {
                    StandInRuntime.callOnAll("FixedUpdate");
                    StandInRuntime.resumeCoroutines(Coroutine.WaitKind.FixedUpdate);
                }
                finally
                {
                    Time.enterFixed(false);
                }
            }

            StandInRuntime.runPendingStarts();
            StandInRuntime.callOnAll("Update");
            StandInRuntime.resumeCoroutines(Coroutine.WaitKind.NextFrame);
            StandInRuntime.callOnAll("LateUpdate");

            GUI.standInBeginPass();
            if (beforeOnGUI != null) beforeOnGUI();
            Event pass = Event.current;
            foreach (Event key in Input.keyboardEvents())
            {
                Event.current = key;
                StandInRuntime.callOnAll("OnGUI");
            }
            Event.current = pass;
            StandInRuntime.callOnAll("OnGUI");
            if (afterOnGUI != null) afterOnGUI();
            lastGUIUnmatched = GUI.standInEndPass();

            StandInRuntime.resumeCoroutines(Coroutine.WaitKind.EndOfFrame);
            StandInRuntime.processDestroys();
            Input.standInEndFrame();
            if (endOfFrame != null) endOfFrame();
        }

        /// <summary>Ends the run as Unity's player does on quit: OnApplicationQuit, then every object destroyed (the last made first), PlayerPrefs saved.</summary>
        public static void shutdown()
        {
            StandInRuntime.callOnAllAwake("OnApplicationQuit", null);
            StandInRuntime.destroyAll();
            PlayerPrefs.Save();
        }

        /// <summary>The live root GameObjects in creation order (for printing the scene).</summary>
        public static GameObject[] rootObjects()
        {
            return StandInRuntime.rootGameObjects().ToArray();
        }
    }
}
