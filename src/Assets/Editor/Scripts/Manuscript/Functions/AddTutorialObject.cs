/*
 * Registers one or more objects from a script variable with TutorialManager, in one call. The
 * stored add-all flag decides how the variable is read: as a list of versioned entities or as a
 * single versioned entity. When that cast fails, the value is tried as a Unity GameObject instead.
 */
using System.Collections.Generic;

using ni.ee;
using ni.game.tutorial;
using ni.serialization;

using UnityEngine;

namespace ni.manuscript.expressions.functions
{

    public class AddTutorialObject : BinaryFunctionExpression
    {
        public AddTutorialObject() : base("addTutorialObject")
        {

        }

        /// <summary>
        /// Written only when true, and a missing key reads back as false.
        /// </summary>
        bool myAddAll;

        public override IManuscriptExpression create()
        {
            return new AddTutorialObject();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);

            if (myAddAll)
            {
                serializer.add("addAll", myAddAll);
            }
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myAddAll = serializer.getBool("addAll", false);
            base.unSerialize(serializer);
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            VarExpression objectVar = script.getVar(myVar1);

            if (myAddAll)
            {
                // In add-all mode a lone entity is not tried here. A value that is not a
                // List<VersionedEntity> falls through to the GameObject cast below.
                List<VersionedEntity> entities = objectVar.getValueAsObject() as List<VersionedEntity>;

                if (entities != null)
                {
                    for (int i = 0; i < entities.Count; i++)
                    {
                        TutorialManager.addObject(entities[i]);
                    }

                    return true;
                }
            }
            else
            {
                VersionedEntity entity = objectVar.getValueAsObject() as VersionedEntity;

                if (entity != null)
                {
                    TutorialManager.addObject(entity);

                    return true;
                }

            }


            // Reached only when the cast for the current mode failed. A value of any other type is
            // ignored, and the step still ends with true.
            GameObject go = objectVar.getValueAsObject() as GameObject;

            if (go != null)
            {
                TutorialManager.addObject(go);
            }

            return true;
        }
    }

}
