/*
 * On every update, calls _update on the BaseObject of each UpdaterComponent in a snapshot. It
 * skips components whose myIsUpdate is off, whose object is missing, or whose object is not alive.
 */
using System;
using ni.ee.components;
using UnityEngine;

namespace ni.ee.systems
{
    // calls _update() of the BaseObjects registered for updates (BaseObject.registerForUpdates)
    public class UpdaterSystem : EntitySystem
    {
        private readonly Group myGroup = Group.all(typeof(UpdaterComponent)).get();

        public override void update(float deltaTime)
        {
            Entity[] entities = getEntitiesSnapshot(myGroup);
            for (int i = 0; i < entities.Length; i++)
            {
                UpdaterComponent updaterComponent = entities[i].getComponent<UpdaterComponent>(UpdaterComponent.index);
                if (updaterComponent == null || !updaterComponent.myIsUpdate || updaterComponent.myBaseObject == null ||
                    !updaterComponent.myBaseObject.isAlive())
                {
                    continue;
                }

                try
                {
                    // The exception is logged per object, so one failing _update does not stop the
                    // others in this update.
                    updaterComponent.myBaseObject._update();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
        }
    }
}
