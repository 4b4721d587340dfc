/*
 * Builds a sequence tree, ticks it one frame per Blackboard.think call, and checks the returned
 * result and the texts that SignalActor nodes pass to the signal delegate. It then sets the armed
 * flag and runs a smaller sequence, and finally a lookup of a name never registered.
 */
using System.Collections.Generic;
using ni.ai.b3;
using ni.ai.b3.nodes;
using ni.utils.str;
using Xunit;

namespace Game.Tests.Library
{
    public class BehaviourTreeNodeTests
    {
        [Fact]
        public void SmallTreeCountsRepeatsBranchesNegatesLooksUpAndWaits()
        {
            Str armed = Str.create("armed");
            LookupTable table = new LookupTable();
            table.addBTree(Str.create("sub"), new AlwaysSuccess(new SignalActor("looked-up")));
            Node root = new Sequence("root", new Node[]
            {
                new Counter(2),                                    // running for two frames
                new Repeater(new SignalActor("tick"), 3),          // one tick a frame, three times
                new IfThenElse(new IfBoolVar(armed), new SignalActor("then"), new SignalActor("else"), null),
                new NegationDecorator(new IfBoolVar(armed)),      // not armed: success
                new LookupNode(table, Str.create("sub")),
                new Delay(60000, new IdleNode()),                  // its till-success node ends the wait at once
                new Delay(60000),                                  // a minute: still running
            });
            // Each SignalActor's text reaches this list through setSignalDelegate, in the order
            // the texts are emitted.
            List<string> signals = new List<string>();
            Blackboard blackboard = new Blackboard(null, null);
            blackboard.setSignalDelegate(signals.Add);
            blackboard.setRootTask(root);

            // Trace: thinks 1 and 2 are held by the counter, and thinks 3 and 4 each give one
            // tick. Think 5 gives the third tick and then runs on in the same frame: else (armed
            // unset), the negation, the lookup, and the delay that ends at once. The sequence
            // stops at the minute-long delay.
            Assert.Equal(NodeResult.Running, blackboard.think());
            blackboard.think();
            Assert.Empty(signals);
            blackboard.think();
            Assert.Equal(new[] { "tick" }, signals);
            blackboard.think();
            blackboard.think();
            Assert.Equal(new[] { "tick", "tick", "tick", "else", "looked-up" }, signals);
            Assert.Equal(NodeResult.Running, blackboard.think());
            // The sixth think stays in the running delay without signalling again, so the earlier
            // nodes are not rerun.
            Assert.Equal(5, signals.Count);

            // armed: the then-branch, and the negation fails the sequence; an unknown lookup fails
            blackboard.setBoolVar(armed, true);
            signals.Clear();
            blackboard.setRootTask(new Sequence("armed", new Node[]
            {
                new IfThenElse(new IfBoolVar(armed), new SignalActor("then"), new SignalActor("else"), null),
                new NegationDecorator(new IfBoolVar(armed)),
                new SignalActor("unreachable"),
            }));
            // The negation of true fails, the sequence stops there, and "unreachable" never
            // signals.
            Assert.Equal(NodeResult.Failure, blackboard.think());
            Assert.Equal(new[] { "then" }, signals);
            blackboard.setRootTask(new LookupNode(table, Str.create("missing")));
            Assert.Equal(NodeResult.Failure, blackboard.think());
        }
    }
}
