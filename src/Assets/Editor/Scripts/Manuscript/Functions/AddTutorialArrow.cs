/*
 * Manuscript function that creates a tutorial arrow and aims it at the object held in a named
 * script variable. Its settings are saved to JSON as that variable name and a distance stored in
 * hundredths. On execute it finds the target point and a start point, then places the arrow the
 * set distance short of the target along the line between them.
 */
using ni.ai.steering;
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.game.logic.features;
using ni.game.tutorial;
using ni.serialization;
using ni.ui;
using ni.utils.math;
using ni.utils.str;

using UnityEngine;

namespace ni.manuscript.expressions.functions
{
    public class AddTutorialArrow : BinaryFunctionExpression
    {
        public AddTutorialArrow() : base("addTutorialArrow")
        {

        }

        /// <summary>
        /// Gap in world units between the arrow and the point it aims at.
        /// </summary>
        float myDistance;
        string myPointObjectVarName;

        public override IManuscriptExpression create()
        {
            return new AddTutorialArrow();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            serializer.add("pointObject", myPointObjectVarName);
            // Written as a string scaled by 100, so a distance of 1.5 is saved as "150".
            serializer.add("distance", string.Empty + myDistance * 100);
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            // Undoes the scaling in serialize, so "150" becomes 1.5.
            myDistance = serializer.getString("distance", string.Empty).ParseToFloat() / 100;
            myPointObjectVarName = serializer.getString("pointObject", string.Empty);
            base.unSerialize(serializer);
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            // The arrow is created and registered before the target is resolved, so its own spawn
            // position can serve as the start point below.
            TutorialArrow arrow = BaseObject.createObject<TutorialArrow>();
            TutorialManager.addArrow(arrow.gameObject);

            VarExpression pointObjVar = script.getVar(myPointObjectVarName);
            Vector2 pointDotPos;
            GameObject parent;

            // The variable may hold an Entity or a plain GameObject, and each kind has its own way
            // of finding the target point and the parent.
            Entity entityTo = pointObjVar.getValueAsObject() as Entity;
            if (entityTo == null)
            {
                GameObject objectTo = pointObjVar.getValueAsObject() as GameObject;
                parent = objectTo;

                pointDotPos = new Vector2(objectTo.transform.position.x,
                                                        objectTo.transform.position.y);
            }
            else
            {

                TransformDataComponent transform = entityTo.getComponent<TransformDataComponent>(TransformDataComponent.index);

                // The target point is the absolute position of the entity's base center dot,
                // shifted by the transform's pivot.
                pointDotPos = (Vector2)(DotsComponent.getDotAbsolutePositionForEntity(entityTo, DotsComponent.getBaseCenterDotForEntity(entityTo), transform) - new Vector3(transform.pivot.x, transform.pivot.y));

                parent = entityTo.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index).meshAnimator.getBaseObject().gameObject;
            }

            Transform original = BaseObject.findChildByNameDeep(null, "TooltipMainWindow");

            Vector2 fromPos;

            if (original != null)
            {
                Multiline tooltipView = original.GetComponent<Multiline>();

                if (tooltipView != null)
                {
                    // Start point is the tooltip window's position moved half its width to the
                    // right and half its height down.
                    fromPos = new Vector2(original.position.x + tooltipView.getWindowWidth() / 2, original.transform.position.y - tooltipView.getWindowHeight() / 2);
                }
                else
                {

                    // Without a Multiline component, the arrow's own spawn position is used as the
                    // start.
                    fromPos = new Vector2(arrow.transform.position.x,
                                                            arrow.transform.position.y);
                }

            }
            else
            {
                fromPos = new Vector2(arrow.transform.position.x,
                                                        arrow.transform.position.y);
            }


            Vector2 dir = (pointDotPos - fromPos);
            // Normalizing and then scaling gives a vector from the start toward the target whose
            // length is myDistance.
            dir = dir / dir.magnitude * myDistance;

            SteeringVelocityUtils.lookAtDirection(dir, arrow.transform, 1f);

            // Steps back from the target along dir: target (10,0), start (0,0) and distance 2 give
            // dir (2,0) and an arrow at (8,0).
            Vector3 toPos = pointDotPos - dir;
            arrow.transform.position = toPos.SetZ(-1);

            // Assigning Transform.parent keeps the world position just set, so the arrow stays in
            // place and then moves with the target.
            arrow.transform.parent = parent.transform;
            arrow.setup(myDistance);

            return true;
        }
    }

}
