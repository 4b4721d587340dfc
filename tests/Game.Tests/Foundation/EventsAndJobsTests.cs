/*
 * Tests the event router's dispatch order and unlistening, and the gameplay job processor's timing
 * against a hand-set TimeManager clock. Jobs are queued with delays, then _tick is called after
 * each clock move. Pausing TimeManager must hold them back.
 */
using System.Collections.Generic;
using ni;
using ni.@async;
using ni.events;
using ni.time;
using Xunit;

namespace Game.Tests.Foundation
{
    public class EventsAndJobsTests
    {
        [Fact]
        public void EventRouterCallsListenersInOrderAndNotAfterUnlisten()
        {
            EventRouter router = new EventRouter();
            List<string> calls = new List<string>();
            // first is declared before it is assigned so the lambda can capture it and unlisten
            // itself during its own call.
            IListenerHolder first = null;
            first = router.registerListener<SetGameplayModeEvent>(evt =>
            {
                calls.Add("first:" + evt.gameplayMode);
                first.unlisten();
            });
            router.registerListener<SetGameplayModeEvent>(evt => calls.Add("second:" + evt.gameplayMode));
            IListenerHolder other = router.registerListener<EditorModeChangedEvent>(evt => calls.Add("editor"));
            router.unregisterListener(other);

            router.fireEvent(new SetGameplayModeEvent("play"));
            router.fireEvent(new SetGameplayModeEvent("edit"));
            router.fireEvent(new EditorModeChangedEvent());

            // The first listener runs once and then removes itself, the second still runs for both
            // events, and the unregistered editor listener never runs.
            Assert.Equal(new[] { "first:play", "second:play", "second:edit" }, calls);
        }

        [Fact]
        public void GameplayJobsRunInTimeOrderSkipCancelledAndWaitWhilePaused()
        {
            float now = 1000f;
            TimeManager.setPause(false);
            TimeManager._system_resetTime(now);
            JobProcessor processor = new JobProcessor(true);
            List<string> done = new List<string>();
            processor.queueJob(300, () => done.Add("late"), "late");
            processor.queueJob(100, () => done.Add("early"), "early");
            FunctionJob cancelled = processor.queueJob(200, () => done.Add("cancelled"), "cancelled");
            processor.cancelJob(cancelled);
            processor._tick();

            // 0.15 s after the start, the job delayed 100 is due and the one delayed 300 is not,
            // which shows the delays are in milliseconds.
            TimeManager._system_setTime(now += 0.15f);
            processor._tick();
            Assert.Equal(new[] { "early" }, done);

            TimeManager.setPause(true);
            // The paused second must not count. Only 0.15 + 0.2 = 0.35 s of unpaused time has
            // passed by the next tick, enough for the 300 job. The cancelled 200 job never runs.
            TimeManager._system_setTime(now += 1f);
            processor._tick();
            Assert.Equal(new[] { "early" }, done);

            TimeManager.setPause(false);
            TimeManager._system_setTime(now += 0.2f);
            processor._tick();
            Assert.Equal(new[] { "early", "late" }, done);
        }
    }
}
