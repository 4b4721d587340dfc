/*
 * Ties a unit to its current work request, the base it returns to and the descriptor whose
 * features complete the work; UnitWorkNode, ReturnToBaseNode and the AI checks read these.
 */
using ni.async;
using ni.game.logic.features;
using ni.game.logic.workqueue;

namespace ni.ee.components
{
    public class UnitWorkComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(UnitWorkComponent)).getIndex();

        public AddEntityToQueueEvent myWorkRequest;
        public WorkerBaseFeature myWorkerBaseFeature;
        public GameObjectDescriptorComponent myGameObjectDescriptorComponent;
        public bool myIsCancelled;
        /// <summary>
        /// Multiplies work progress in UnitWorkNode, so 2 makes the work take half the time; only
        /// _sys_reset puts it back to 1, while reset leaves it unchanged.
        /// </summary>
        public FloatDelegate myJobSpeedCoeff = () => 1F;

        public UnitWorkComponent()
        {
        }

        // the unit is back at its base: forget the work it did
        public void reset()
        {
            myWorkRequest = null;
            myWorkerBaseFeature = null;
            myGameObjectDescriptorComponent = null;
            myIsCancelled = false;
        }

        public override void _sys_reset()
        {
            reset();
            myJobSpeedCoeff = () => 1F;
        }
    }
}
