/*
 * Calls game logic directly through Core's managers and static engines: crafting, descriptor
 * lookup, achievements and scripted command runs. Inputs are built from JSON text with
 * JsonSerializer.createFromText, and variables are registered through coreVar. Time is driven by
 * hand, either with TimeManager and gameplayProcessor ticks or with PlayerLoop frames. Listeners,
 * frameStep and the script engine are restored in finally blocks, so a failed assert does not
 * leave them active for later tests.
 */
using System.Collections.Generic;
using ni;
using ni.events;
using ni.game.achievements;
using ni.game.logic;
using ni.game.logic.craft;
using ni.manuscript;
using ni.serialization;
using ni.time;
using ni.utils.calc;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace Game.Tests.Logic
{
    public class GameRulesTests
    {
        /// <summary>
        /// Registers an int calc variable under the name, sets it to the given value and returns
        /// it, so the test can read or change it directly.
        /// </summary>
        private static CalcVarBase coreVar(string name, int value)
        {
            CalcVarBase calcVar = Core.logicManager.addVariableInt(Str.create(name), Str.Empty, value);
            calcVar.setValue(value);
            return calcVar;
        }

        [Fact]
        public void CraftRecipeTakesItsCostAndGivesItsProductOnlyWhenAffordable()
        {
            CalcVarBase wood = coreVar("test.craft.wood", 5);
            CalcVarBase plank = coreVar("test.craft.plank", 0);
            CraftRecipe recipe = new CraftRecipe();
            // The recipe costs 3 of test.craft.wood and adds 1 to test.craft.plank.
            recipe.unSerialize(JsonSerializer.createFromText(@"{ ""recipe"": ""plank"", ""type"": ""resource"", ""features"": [
                { ""name"": ""craft"", ""cost"": ""test.craft.wood=3"",
                  ""actions"": [ { ""action"": ""changeVariables"", ""variables"": ""test.craft.plank+1"" } ] } ] }"));
            int completedEvents = 0;
            IListenerHolder listener = Core.eventRouter.registerListener<CraftCompleteEvent>(evt => completedEvents++);
            try
            {
                // With 5 wood the first craft succeeds and the second is refused. After the ticks
                // wood reads 5 - 3 = 2, plank reads 1 and one completion event has fired.
                Assert.True(recipe.completeCraft());
                Assert.False(recipe.completeCraft());
                // The game is unpaused and time is reset, then moved forward by 0.1 after each of
                // two gameplay ticks, which lets the craft's result and event go through before
                // the asserts.
                TimeManager.setPause(false);
                float now = 3000f;
                TimeManager._system_resetTime(now);
                for (int i = 0; i < 2; i++)
                {
                    Core.gameplayProcessor._tick();
                    TimeManager._system_setTime(now += 0.1f);
                }

                Assert.Equal(2, (int)wood.getValue());
                Assert.Equal(1, (int)plank.getValue());
                Assert.Equal(1, completedEvents);
            }
            finally
            {
                // Removes the counting lambda so later tests do not keep incrementing it.
                listener.unlisten();
            }
        }

        [Fact]
        public void ADescriptorForANamedObjectWithoutASequenceBindsThatObjectOnly()
        {
            GameObjectDescriptor named = new GameObjectDescriptor();
            named.unSerialize(JsonSerializer.createFromText(@"{ ""role"": ""test.lamp.named"", ""name"": ""test.lamp"", ""objName"": ""lamp2"" }"));
            Core.gameObjectDescriptorManager.registerDescriptor(named);

            // The descriptor has an objName but no sequence, so a lookup with any sequence matches
            // on the name; a different object name, lamp3, gets null.
            Assert.Same(named, Core.gameObjectDescriptorManager.getGameObjectDescriptor(Str.create("test.lamp"), Str.create("idle0"), Str.create("lamp2")));
            Assert.Null(Core.gameObjectDescriptorManager.getGameObjectDescriptor(Str.create("test.lamp"), Str.create("idle0"), Str.create("lamp3")));
        }

        [Fact]
        public void AchievementIsFoundOnceWhenItsCounterReachesTheGoal()
        {
            // These variables exist at zero before the "test" achievement config is loaded.
            CalcVarBase clicks = coreVar("mouseclick", 0);
            coreVar("global.resource0.incremented.counter", 0);
            coreVar("maxstar.alllevels", 0);
            AchieveManager.loadConfig("test");
            // Completing a trigger with the achieveCompleted action marks the achievement named by
            // its parameter as completed.
            IListenerHolder listener = Core.eventRouter.registerListener<TriggerCompletedEvent>(evt =>
            {
                if (evt.TRIGGER_ACTION == "achieveCompleted")
                {
                    AchieveManager.setAchieveCompleted(evt.myParameter.ToString(), true);
                }
            });
            try
            {
                AchieveManager.startListen();
                // Counts stay 0 for i = 0 to 8 and become 1 at i = 9, the tenth click, then stay 1
                // through the fifteenth, so the achievement is found only once.
                for (int i = 0; i < 15; i++)
                {
                    clicks.inc(1);
                    Trigger.syncCheckTriggers();
                    Assert.Equal(i >= 9 ? 1 : 0, AchieveManager.getCompletedAchievesCount());
                }

                Assert.True(AchieveManager.getAchieve("achieve0").getCompleted());
                // Taking achieve0 to show leaves the show queue empty.
                Assert.Same(AchieveManager.getAchieve("achieve0"), AchieveManager.getAchieveToShow());
                Assert.True(AchieveManager.isShowQueueEmpty());
            }
            finally
            {
                listener.unlisten();
                AchieveManager.stopListen();
            }
        }

        [Fact]
        public void ManuscriptRunsCommandsInOrderWaitsAndSkipsUnknownCommands()
        {
            CalcVarBase gold = coreVar("test.script.gold", 0);
            ManuscriptEngine.removeAll();
            // The script binds calc to test.script.gold and contains an unknown command. It then
            // sets calc to 5, delays, waits until calc >= 10 and finally sets 100.
            Manuscript script = ManuscriptEngine.loadScript(JsonSerializer.createFromText(@"{ ""name"": ""testScript"", ""state"": ""autorun"", ""script"": [
                { ""cmd"": ""var"", ""name"": ""calc"", ""value"": ""test.script.gold"" },
                { ""cmd"": ""noSuchCommand"" },
                { ""cmd"": ""setCalcVar"", ""calcvar"": ""calc"", ""operand1"": ""5"" },
                { ""cmd"": ""delay"", ""time"": 250 },
                { ""cmd"": ""waitForCalcVar"", ""calcvar"": ""calc"", ""op"": "">="", ""value"": ""10"" },
                { ""cmd"": ""setCalcVar"", ""calcvar"": ""calc"", ""operand1"": ""100"" } ] }"));
            bool completed = false;
            script.addCompletedListener(() => completed = true);
            // A fixed 0.1 frame step makes the per-frame results repeatable; the old step is
            // restored in finally.
            float oldStep = PlayerLoop.frameStep;
            PlayerLoop.frameStep = 0.1f;
            try
            {
                List<int> golds = new List<int>();
                for (int i = 0; i < 8; i++)
                {
                    PlayerLoop.frame();
                    ManuscriptEngine.update();
                    golds.Add((int)gold.getValue());
                }
                // Gold becomes 5 on the third frame even though the unknown command sits before
                // that set, then holds at 5 through the delay and the wait.
                Assert.Equal(new[] { 0, 0, 5, 5, 5, 5, 5, 5 }, golds);

                // Setting gold to 10 satisfies the wait, so within three frames the last command
                // sets 100, the completed listener runs and the engine holds no scripts.
                gold.setValue(10);
                for (int i = 0; i < 3; i++)
                {
                    PlayerLoop.frame();
                    ManuscriptEngine.update();
                }
                Assert.Equal(100, (int)gold.getValue());
                Assert.True(completed);
                Assert.Equal(0, ManuscriptEngine.getCount());
            }
            finally
            {
                PlayerLoop.frameStep = oldStep;
                ManuscriptEngine.removeAll();
            }
        }
    }
}
