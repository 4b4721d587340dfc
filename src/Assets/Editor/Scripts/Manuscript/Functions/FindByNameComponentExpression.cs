/*
 * Searches entities by the name held in a script variable, retrying on each execute call until a
 * match appears or the timeout runs out. In find-all mode, the collection of matching entities is
 * stored; otherwise a single entity is stored. The result goes into the result variable as an
 * object value. On timeout, the script either jumps to the goto label or logs an error and
 * continues.
 */
using ni.ee.components;
using ni.serialization;
using ni.utils.math;
using ni.utils.str;

using UnityEngine;

namespace ni.manuscript.expressions.functions
{
    public class FindByNameComponentExpression : BinaryFunctionExpression
    {
        public FindByNameComponentExpression() : base("findByObjName")
        {
            
        }

        string myGoto;
        string myTimeout;
        /// <summary>
        /// Written only when true. It switches between storing one entity and storing all matches.
        /// </summary>
        bool myFindAll;
        float myTimeoutFloat;        
        float myCurrentTimeout;

        public override IManuscriptExpression create()
        {
            return new FindByNameComponentExpression();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);

            if (myFindAll)
            {
                serializer.add("findAll", myFindAll);
            }

            if (!string.IsNullOrEmpty(myGoto))
            {
                serializer.add("goto", myGoto);
            }

            if (!string.IsNullOrEmpty(myTimeout))
            {
                serializer.add("timeout", myTimeout);
            }
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            myFindAll = serializer.getBool("findAll", false);
            myGoto = serializer.getString("goto", string.Empty);
            myTimeout = serializer.getString("timeout", string.Empty);

            // Timeout text is in milliseconds. An empty value becomes 0, so a single miss ends the
            // wait. "-1" becomes float.MaxValue, and "250" becomes 0.25 seconds.
            if (string.IsNullOrEmpty(myTimeout))
            {
                myTimeoutFloat = 0;
            }
            else if (myTimeout == "-1")
            {
                myTimeoutFloat = float.MaxValue;
            }
            else
            {
                myTimeoutFloat = myTimeout.ParseToFloat() / 1000;
            }


            base.unSerialize(serializer);
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            VarExpression nameVar = script.getVar(myVar1);

            if (myFindAll)
            {                
                Debug.Log("Search entities by name: " + nameVar.getValue());
                var entities = NameComponent.findEntities(Str.create(nameVar.getValue()));


                // An empty result counts as not found and falls through to the timeout logic.
                if (entities.Count > 0)
                {
                    Debug.Log("FOUND entities by name: " + nameVar.getValue());
                    VarExpression resultVar = script.getVar(myResultVarName);
                    // AddTutorialObject's add-all mode acts on this value only if it is a
                    // List<VersionedEntity>.
                    resultVar.setObjectValue(entities);

                    clear();
                    return true;
                }
            }
            else
            {
                Debug.Log("Search entity by name: " + nameVar.getValue());

                // Names are matched through NameComponent, the same component that
                // createMeshAnimator fills from objName.
                var entity = NameComponent.findEntity(Str.create(nameVar.getValue()));
                

                if (entity != null)
                {                    
                    Debug.Log("FOUND entity by name: " + nameVar.getValue());
                    VarExpression resultVar = script.getVar(myResultVarName);
                    resultVar.setObjectValue(entity);

                    clear();
                    return true;
                }
            }

           
            myCurrentTimeout += deltaTime;

            if (myCurrentTimeout >= myTimeoutFloat)
            {
                // The goto variable's value is the label name. clear runs first so the timer
                // restarts if this step comes up again.
                if (!string.IsNullOrEmpty(myGoto))
                {
                    VarExpression varGoto = script.getVar(myGoto);
                    clear();
                    return script.gotoLabel(varGoto.getValue());
                }
                else
                {
                    Debug.LogError("FindByNameComponentExpression: cannot find entity by name " + nameVar.getValue());
                    clear();
                    return true;
                }
            }            

            return false;
        }

        public override void clear()
        {
            base.clear();
            myCurrentTimeout = 0;
        }
    }
}
