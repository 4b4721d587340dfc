/*
 * Builds behaviour trees for a working unit and registers four of them with AIEngine under Str
 * keys. Each SetB3 node names one of those same keys, which links the trees into a loop: idle
 * looks for work, runToWork works until done or cancelled, returnToBaseSwitch heads home, and
 * runToBase parks and returns to idle.
 */
using ni.ai.b3;
using ni.ai.b3.nodes;
using ni.ee.ai;
using ni.utils.str;

namespace dracula.ai
{
    public class DraculaAI
    {
        /// <summary>
        /// Str keys are created once and shared by the tree registrations, the SetB3 targets and
        /// the bool-variable nodes.
        /// </summary>
        private static readonly Str str_IsRunningToWork = Str.create("IsRunningToWork");
        private static readonly Str str_idle0 = Str.create("idle0");
        private static readonly Str str_returnToBaseSwitch = Str.create("returnToBaseSwitch");
        private static readonly Str str_runToBase = Str.create("runToBase");
        private static readonly Str str_runToWork = Str.create("runToWork");
        private static readonly Str str_idle = Str.create("idle");

        public static void initAI()
        {
            // Like the other Sequence nodes, this stops at the first failing child, so the
            // animation is set and the flag cleared only when IsRunningToWork is set and the unit
            // is at its place.
            Node runToWork =
                new Sequence("runToWork", new Node[] {
                    new IfBoolVar(str_IsRunningToWork),// 0
                    new IfAtPlace(),//1
                    new SetAnimation(str_idle0, false),//2
                    new SetBoolVar(str_IsRunningToWork, false)//3
                });

            // Passes only when the work is cancelled, and then hands over to returnToBaseSwitch.
            Node runToBase =           
                new Sequence("runToBase", new Node[] {
                    new IfWorkCancelled(),//0
                    new SetB3(AIEngine.myLookupTable, str_returnToBaseSwitch)//1
                });

            Node twirlBandit =
                new Sequence("rotateBandit", new Node[] {
                    new UnitWorkNode()
                });

            Node workingNow =
                new Sequence("banditWorkingNow", new Node[] {
                    runToWork,
                    twirlBandit,
                    new SetB3(AIEngine.myLookupTable, str_returnToBaseSwitch)
                });

            // runToBase is tried first, so a cancellation wins over carrying on with the work.
            Node runToWorkSelector =
                new Selector(string.Empty, new Node[] {
                    runToBase,//0
                    workingNow//1
                });


            Node returnToBaseTree =
                new Sequence(string.Empty, new Node[] {
                    new ReturnToBaseNode(),//0
                    new SetB3(AIEngine.myLookupTable, str_runToBase)//1
                });

            // This tree is used twice: as a child of runToBaseSelector and on its own as the idle
            // tree.
            Node runToWorkTree =
                new Sequence(string.Empty, new Node[] {
                    new IfThereIsWork(),//0
                    new GetWork(),//1
                    new SetB3(AIEngine.myLookupTable, str_runToWork) //2
                });

            Node runToBaseTree =
                new Sequence("runToBase", new Node[] {
                    new IfAtPlace(),//0
                    new SetAnimation(str_idle0, false),//1
                    new ParkAtBaseNode(),//2
                    new SetB3(AIEngine.myLookupTable, str_idle)//3
                });

            // Taking new work is tried before parking, so a unit heading home can be given a job
            // before it reaches its base.
            Node runToBaseSelector =
                new Selector("qwe", new Node[] {
                    runToWorkTree,//0
                    runToBaseTree//1
                });


            AIEngine.addBTree(str_returnToBaseSwitch, returnToBaseTree);
            AIEngine.addBTree(str_runToWork, runToWorkSelector);
            AIEngine.addBTree(str_runToBase, runToBaseSelector);
            AIEngine.addBTree(str_idle, runToWorkTree);
        }
    }
}
