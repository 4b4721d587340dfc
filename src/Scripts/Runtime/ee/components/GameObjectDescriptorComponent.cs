/*
 * Holds an entity's GameObjectDescriptor and, for each feature, a list of callbacks that undo that
 * feature's bindings; addUnbinder registers the callbacks, and unbind or unbindAll runs them.
 */
using System.Collections.Generic;
using ni.async;
using ni.game.logic;
using ni.game.logic.features;

namespace ni.ee.components
{
    public class GameObjectDescriptorComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(GameObjectDescriptorComponent)).getIndex();
        public GameObjectDescriptor myGameObjectDescriptor;

        private Dictionary<FeatureBase, List<VoidDelegate>> myUnbindMap = new Dictionary<FeatureBase, List<VoidDelegate>>();

        public GameObjectDescriptorComponent()
        {
        }

        public void unbindAll()
        {
            // Keys are copied first so that an unbinder which adds a new feature to the map
            // doesn't break the enumeration.
            List<FeatureBase> list = new List<FeatureBase>(myUnbindMap.Keys);
            foreach (FeatureBase obj in list)
            {
                unbind(obj);
            }
        }

        public void unbind(FeatureBase obj)
        {
            List<VoidDelegate> unbindMap;
            myUnbindMap.TryGetValue(obj, out unbindMap);
            if (unbindMap != null)
            {
                for (int i = 0; i < unbindMap.Count; i++)
                {
                    unbindMap[i]();
                }

                // The list is emptied but its key stays, so a second unbind call for the same
                // feature runs nothing.
                myUnbindMap[obj].Clear();
            }
        }

        public void addUnbinder(FeatureBase obj, VoidDelegate unbinder)
        {
            List<VoidDelegate> unbindMap;
            myUnbindMap.TryGetValue(obj, out unbindMap);
            if (unbindMap == null)
            {
                unbindMap = new List<VoidDelegate>();
                myUnbindMap.Add(obj, unbindMap);
            }

            unbindMap.Add(unbinder);
        }

        public override void _sys_reset()
        {
            myGameObjectDescriptor = null;
            // Reset drops the callbacks without running them; call unbindAll first if the bindings
            // must be undone.
            myUnbindMap.Clear();
        }
    }
}
