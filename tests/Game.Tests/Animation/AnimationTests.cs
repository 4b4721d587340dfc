/*
 * Drives the mesh animator, tween chains and every ease function through hand-set frame times, and
 * checks the frames and values they produce. The animator is built from inline JSON, and the
 * tweens are fed by resetting and setting TimeManager's clock before each TweenEngine.update.
 * TweenEngine and the locale are static, shared state, so the tests compare against counts taken
 * beforehand and set up the locale only when it is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ni;
using ni.animation.mesh;
using ni.serialization;
using ni.time;
using ni.tween;
using ni.tween.ease;
using ni.utils.str;
using Xunit;

namespace Game.Tests.Animation
{
    public class AnimationTests
    {
        [Fact]
        public void AnimatorSequenceAdvancesAtItsFpsLoopsAndStopsOnItsOutSequence()
        {
            string frame = @"{ ""w"": 1, ""h"": 1, ""cu"": 0.1, ""cv"": 0.1 }";
            // Replace swaps every capital F for the frame object, giving fly three frames and
            // flyOut two; the rest of the text must contain no capital F for this to hold.
            string text = @"{ ""format"": ""meshAnimator"", ""name"": ""testBat"", ""sequences"": [
                { ""name"": ""fly"", ""fps"": 10, ""frames"": [ F, F, F ] },
                { ""name"": ""flyOut"", ""fps"": 10, ""frames"": [ F, F ] } ] }".Replace("F", frame);
            if (Core.locale.getLocale() == null)
            {
                Core.locale.initialize(Str.create(SystemConstants.Locale)); // as the boot does before the first animator
            }
            MeshAnimator animator = MeshAnimator.createFromJson(JsonSerializer.createFromText(text), false);
            animator.setSequence(Str.create("fly"));
            Assert.Equal(10, animator.getCurrentSequenceFPS());

            List<int> frames = new List<int>();
            // At 10 fps a frame lasts 0.1 s, so the running times 0.05, 0.16, 0.27 and 0.38 s land
            // in frames 0, 1, 2 and 3, and frame 3 wraps back to 0 in a three-frame loop.
            foreach (float dt in new[] { 0.05f, 0.11f, 0.11f, 0.11f })
            {
                animator.update(dt, dt);
                frames.Add(animator.getCurrentSequenceFrame());
            }
            Assert.Equal(new[] { 0, 1, 2, 0 }, frames);

            bool stopped = false;
            // stop switches to the out sequence first and calls the callback only once that
            // sequence has played through.
            animator.stop(() => stopped = true);
            Assert.Equal("flyOut", animator.getCurrentSequenceName().String);
            animator.update(0.11f, 0.11f);
            Assert.False(stopped);
            animator.update(0.11f, 0.11f);
            animator.update(0.5f, 0.5f);
            Assert.True(stopped);
            Assert.False(animator.isPlaying());
            // The animator rests on the last index of the two-frame out sequence after it stops.
            Assert.Equal(1, animator.getCurrentSequenceFrame());
        }

        [Fact]
        public void TweenChainPlaysItsTweensInOrderInTheEngineAndEndsAtTheTarget()
        {
            List<float> values = new List<float>();
            TweenSetter record = value => values.Add((float)value);
            bool completed = false;
            // The first tween reports 5 and 10 at 0.5 and 1.0 s. The second starts on the next
            // update at its start value of 10, then gives 7 (halfway from 10 to 4) and 4, so a
            // null ease moves linearly.
            TweenChain chain = new TweenChain(new Tween(1f, 0f, 10f, EaseLinear.easeNone, record), new Tween(1f, 10f, 4f, null, record));
            chain.setTweenCompletedDelegate(() => completed = true);
            // TweenEngine is static and shared across tests, so the check at the end compares
            // against this count rather than zero.
            int tweensBefore = TweenEngine.getCount();
            TweenEngine.addTween(chain);

            float now = 2000f;
            TimeManager._system_resetTime(now);
            for (int i = 0; i < 5; i++)
            {
                TimeManager._system_setTime(now += 0.5f);
                TweenEngine.update();
            }

            Assert.True(completed);
            Assert.Equal(new[] { 5f, 10f, 10f, 7f, 4f }, values);
            TweenEngine.update();
            // One more update is expected to drop the finished chain from the engine.
            Assert.Equal(tweensBefore, TweenEngine.getCount());
        }

        [Fact]
        public void EveryEaseStartsAtZeroAndEndsAtOne()
        {
            // Gathers every public static method in the ease namespace. CreateDelegate throws for
            // any method whose signature does not fit TweenEaseFunc.
            IEnumerable<MethodInfo> eases = typeof(EaseLinear).Assembly.GetTypes()
                .Where(type => type.Namespace == "ni.tween.ease")
                .SelectMany(type => type.GetMethods(BindingFlags.Public | BindingFlags.Static));
            foreach (MethodInfo ease in eases)
            {
                float last = float.NaN;
                // The tween runs from 0 to 1 over 2 s, so each value it reports is the ease's own
                // output, and update(0) and update(2) sample the two ends.
                Tween tween = new Tween(2f, 0f, 1f, (TweenEaseFunc)Delegate.CreateDelegate(typeof(TweenEaseFunc), ease), value => last = (float)value);
                tween.update(0f);
                Assert.True(Math.Abs(last) < 1e-3f, ease.DeclaringType.Name + "." + ease.Name + " starts at " + last);
                tween.update(2f);
                Assert.True(Math.Abs(last - 1f) < 1e-3f, ease.DeclaringType.Name + "." + ease.Name + " ends at " + last);
            }
            // This guards against the reflection query matching nothing and passing the loop
            // without checking anything.
            Assert.True(eases.Count() >= 13);
        }
    }
}
