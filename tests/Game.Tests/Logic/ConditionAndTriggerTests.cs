/*
 * Checks that triggers read from JSON build conditions which compare a logic variable with a
 * constant, combine them with AND and OR, and keep their operator string. Every trigger is parsed
 * by readTrigger against one LogicManager where gold = 5, and then its condition is checked.
 */
using System;
using ni;
using ni.game.logic;
using ni.serialization;
using ni.utils.calc;
using ni.utils.str;
using Xunit;

namespace Game.Tests.Logic
{
    public class ConditionAndTriggerTests
    {
        private static Trigger readTrigger(LogicManager logic, string json)
        {
            Trigger trigger = new Trigger(logic);
            trigger.unSerialize(JsonSerializer.createFromText(json));
            return trigger;
        }

        /// <summary>
        /// Builds a one-condition trigger "gold op value", so the result is 5 op value. For
        /// example, ("&lt;=", 4) gives 5 &lt;= 4, which is false.
        /// </summary>
        private static bool check(LogicManager logic, string op, int value)
        {
            return readTrigger(logic, "{ \"op\": \"" + op + "\", \"var\": \"gold\", \"value\": " + value + ", \"action\": \"a\" }").getCondition().check();
        }

        [Fact]
        public void EachCalcOperatorFromTriggerJsonHoldsOnlyWhenItShould()
        {
            LogicManager logic = new LogicManager();
            logic.addVariableInt(Str.create("gold"), Str.Empty, 5);

            // Each tuple gives one value the operator accepts against gold = 5 and one it rejects.
            // For ">", 5 > 4 holds and 5 > 5 fails.
            var cases = new (string op, int holds, int fails)[] { ("=", 5, 6), ("<>", 6, 5), (">=", 5, 6), ("<=", 5, 4), (">", 4, 5), ("<", 6, 5) };
            foreach (var c in cases)
            {
                Assert.True(check(logic, c.op, c.holds), "gold " + c.op + " " + c.holds);
                Assert.False(check(logic, c.op, c.fails), "gold " + c.op + " " + c.fails);
                // a saved trigger keeps its operator
                string saved = ((BinaryCalcCondition)readTrigger(logic, "{ \"op\": \"" + c.op + "\", \"var\": \"gold\", \"value\": 1 }").getCondition()).getOp();
                Assert.Equal(c.op, saved);
            }

            // With W = 6, both 5 >= 5 and 5 < 6 hold. With W = 5 the second fails, so AND is
            // false, but OR is still true from the first.
            string and = "{ \"op\": \"AND\", \"conditions\": [ { \"op\": \">=\", \"var\": \"gold\", \"value\": 5 }, { \"op\": \"<\", \"var\": \"gold\", \"value\": W } ] }";
            Assert.True(readTrigger(logic, and.Replace("W", "6")).getCondition().check());
            Assert.False(readTrigger(logic, and.Replace("W", "5")).getCondition().check());
            Assert.True(readTrigger(logic, and.Replace("AND", "OR").Replace("W", "5")).getCondition().check());

            // An unknown operator fails while parsing, but an unknown variable fails only when the
            // condition is checked.
            Assert.Throws<ArgumentException>(() => readTrigger(logic, "{ \"op\": \"~\", \"var\": \"gold\", \"value\": 1 }"));
            Trigger unknownVar = readTrigger(logic, "{ \"op\": \"=\", \"var\": \"silver\", \"value\": 1 }");
            Assert.Throws<LogicManager.VariableNotFoundException>(() => unknownVar.getCondition().check());
        }
    }
}
