using UnityEngine;
using ni.tween.ease;
using ni.animation.mesh;
using ni.time;
using ni.ee;
using ni.ee.components;
using ni.utils.math;

namespace ni.tween
{
    public static class TweenEffects
    {
        //
        // create tween which makes scale of gameObject from 0.6 to 1.06 with EaseExponential and then from 1.06 to 1 with EaseLinear
        //
        // INPUT:   gameObject      - object to scale
        //          useGameplayTime - choose time type
        //
        // OUTPUT:  TweenChain tween for this operation
        //
        public static ITween showPopupScaleTween(GameObject gameObject, bool useGameplayTime, float duration = 0.5f)
        {
            GameObject go = gameObject;
            float scaleX0 = gameObject.transform.localScale.x,
                  scaleY0 = gameObject.transform.localScale.y;

            ITween[] tweens =
            {
                new Tween(duration,             startValue: 0.6f,  finishValue: 1.06f, tweenFunction: EaseExponential.easeOut, 
                    delegate (object value) { 
                        if (go != null) { float sc = (float) value; go.transform.localScale = new Vector3(scaleX0 * sc, scaleY0 * sc, 1); } 
                    }, useGameplayTime),
                new Tween(0.1f, startValue: 1.06f, finishValue: 1.0f,  tweenFunction: EaseLinear.easeNone,    
                    delegate (object value) { 
                        if (go != null) { float sc = (float) value; go.transform.localScale = new Vector3(scaleX0 * sc, scaleY0 * sc, 1); } 
                    }, useGameplayTime)
            };
            return new TweenChain(tweens, useGameplayTime);
        }

        //
        // create tween which moves gameObject up from a -0.3 offset to its position
        //
        // INPUT:   gameObject      - object to move
        //          useGameplayTime - choose time type
        //
        // OUTPUT:  TweenChain tween for this operation
        //
        public static ITween showPopupJumpTween(GameObject gameObject, bool useGameplayTime, float duration = 0.5f)
        {
            GameObject go = gameObject;
            float y0 = go.transform.localPosition.y;

            Tween tween = new Tween(duration, startValue: -0.3f, finishValue: 0f, tweenFunction: null,
                delegate (object value) {
                    if (go != null) { float shift = (float) value;
                        go.transform.localPosition = new Vector3(go.transform.localPosition.x, 
                            NIMathUtils.roundXdigits(y0 + shift, 2),
                            go.transform.localPosition.z); }
                   }, useGameplayTime);
            return new TweenChain(tween, useGameplayTime);
        }

        //
        // create tween which makes scale of gameObject from 0.6 to 1.2 then to 1.0
        //
        // INPUT:   gameObject      - object to scale
        //          useGameplayTime - choose time type
        //
        // OUTPUT:  TweenChain tween for this operation
        //
        public static ITween resourceProducedEffect(GameObject gameObject, bool useGameplayTime)
        {
            GameObject go = gameObject;
            float scaleX0 = gameObject.transform.localScale.x,
                  scaleY0 = gameObject.transform.localScale.y;

            ITween[] tweens = 
            {
                new Tween(0.5f, startValue: 0.6f, finishValue: 1.2f, tweenFunction: EaseExponential.easeOut,
                    delegate (object value) {
                        if (go != null) { float sc = (float) value; go.transform.localScale = new Vector3(scaleX0 * sc, scaleY0 * sc, 1); }
                    }, useGameplayTime),
                new Tween(0.1f, startValue: 1.2f, finishValue: 1.0f, tweenFunction: EaseLinear.easeNone,
                    delegate (object value) {
                        if (go != null) { float sc = (float) value; go.transform.localScale = new Vector3(scaleX0 * sc, scaleY0 * sc, 1); }
                    }, useGameplayTime)
            };
            return new TweenChain(tweens, useGameplayTime);
        }

        //
        // create tween which makes scale of gameObject from 0.01 to 1
        //
        // INPUT:   gameObject      - object to scale
        //          useGameplayTime - choose time type
        //
        // OUTPUT:  TweenChain tween for this operation
        //
        public static ITween zoomEffect(GameObject gameObject, bool useGameplayTime)
        {
            GameObject go = gameObject;
            float scaleX0 = gameObject.transform.localScale.x,
                  scaleY0 = gameObject.transform.localScale.y;

            ITween[] tweens = 
            {
                new Tween(0.5f, startValue: 0.01f, finishValue: 1f, tweenFunction: EaseExponential.easeOut,
                    delegate (object value) {
                        if (go != null) { float sc = (float) value; go.transform.localScale = new Vector3(scaleX0 * sc, scaleY0 * sc, 1); }
                    }, useGameplayTime)
            };
            return new TweenChain(tweens, useGameplayTime);
        }

        //
        // create tween which makes change position of gameObject from current to destination
        //
        // INPUT:   gameObject      - object to change position
        //
        // OUTPUT:  Tween tween for this operation
        //
        public static Tween moveEffect(GameObject gameObject, Vector3 destination, bool useGameplayTime = false, float timeInSeconds = 0.5f)
        {
            GameObject go = gameObject;
            float x0 = gameObject.transform.position.x,
                  y0 = gameObject.transform.position.y,
                  z0 = gameObject.transform.position.z;

            return new Tween(timeInSeconds,
                startValue: 0, finishValue: 1, EaseExponential.easeOut,
                delegate (object value) {
                    if (go != null) { float sc = (float)value; go.transform.position = new Vector3(
                        NIMathUtils.roundXdigits(x0 + (destination.x - x0) * sc, 2),
                        NIMathUtils.roundXdigits(y0 + (destination.y - y0) * sc, 2), 
                        z0 + (destination.z - z0) * sc); }
                }, useGameplayTime);
        }

        //
        // create tween which makes change position of gameObject from start to destination
        //
        // INPUT:   gameObject      - object to change position
        //          start           - position to change from
        //          destination     - position to change to
        //
        // OUTPUT:  Tween tween for this operation
        //
        public static ITween moveEffectXY(GameObject gameObject, Vector2 start, Vector2 destination, bool useGameplayTime = false, float timeInSeconds = 0.5f, TweenEaseFunc tweenFunc = null)
        {
            tweenFunc = tweenFunc ?? EaseLinear.easeNone;
            GameObject go = gameObject;

            return new Tween(timeInSeconds,
                startValue: 0, finishValue: 1, tweenFunc,
                delegate (object value) {
                    if (go != null) {
                        float sc = (float)value;
                        go.transform.position = new Vector3(
                        NIMathUtils.roundXdigits(start.x + (destination.x - start.x) * sc, 2),
                        NIMathUtils.roundXdigits(start.y + (destination.y - start.y) * sc, 2),
                        gameObject.transform.position.z);
                    }
                }, useGameplayTime);
        }

        //
        // create tween which makes changing alpha of ma from start to finish
        //
        // INPUT:   ma          - mesh animator with target ma data
        //          useGameplayTime - choose time type
        //          tweenFunc   - tween predefined movement, most base to Linear
        //                          in case if base is null, will be using Linear
        //
        // OUTPUT:  Tween tween for this operation
        //
        public static ITween alphaEffect(MeshAnimator meshAnimator, bool useGameplayTime, 
            float startAlpha, float finishAlpha, float duration = 0.5f, TweenEaseFunc tweenFunc = null)
        {
            tweenFunc = tweenFunc ?? EaseLinear.easeNone;
            return new Tween(duration, startAlpha, finishAlpha, tweenFunc,
                delegate (object value)
                {
                    float alpha = (float)value;
                    if (meshAnimator != null)
                    {
                        Vector4 hsba = meshAnimator.getHSBA();
                        meshAnimator.setHSBA(new Vector4(hsba.x, hsba.y, hsba.z, alpha));
                    }
                }, useGameplayTime);
        }

        //
        // create tween which makes changing lightness of ma from start to finish
        //
        // INPUT:   ma          - mesh animator with target ma data
        //          useGameplayTime - choose time type
        //          tweenFunc   - tween predefined movement, most base to Linear
        //                          in case if base is null, will be using Linear
        //
        // OUTPUT:  Tween tween for this operation
        //
        public static ITween lightnessEffect(MeshAnimator meshAnimator, bool useGameplayTime, 
            float startLightness, float finishLightness, float duration = 0.5f, TweenEaseFunc tweenFunc = null)
        {
            tweenFunc = tweenFunc ?? EaseLinear.easeNone;
            return new Tween(duration, startLightness, finishLightness, tweenFunc,
                delegate (object value)
                {
                    float lightness = (float)value;
                    if (meshAnimator != null)
                    {
                        Vector4 hsba = meshAnimator.getHSBA();
                        meshAnimator.setHSBA(new Vector4(hsba.x, hsba.y, lightness, hsba.w));
                    }
                }, useGameplayTime);
        }

        //
        // create effect tween which makes changing hsba of ma from start to finish
        //
        // INPUT:   ma          - mesh animator with target ma data
        //          useGameplayTime - choose time type
        //          finishHSBA  - color for shifting
        //          tweenFunc   - tween predefined movement, most base to Linear
        //                          in case if base is null, will be using Linear
        //
        // OUTPUT:  Tween tween for this operation
        //
        public static ITween hsbaShiftEffect(MeshAnimator meshAnimator, bool useGameplayTime, Vector3 finishHSBA,
            float startValue, float finishValue, float duration = 0.5f, TweenEaseFunc tweenFunc = null)
        {
            tweenFunc = tweenFunc ?? EaseLinear.easeNone;
            Vector4 originalHSBA = meshAnimator.getHSBA();
            return new Tween(duration, startValue, finishValue, tweenFunc,
                delegate (object value)
                {
                    float value01 = (float)value;
                    if (meshAnimator != null)
                    {
                        meshAnimator.setEffectHSBA(new Vector4(
                            finishHSBA.x * value01,
                            finishHSBA.y * value01,
                            finishHSBA.z * value01,
                            originalHSBA.w));
                    }
                }, useGameplayTime);
        }

        //
        // create effect tween which makes changing rgbt of ma from start to finish
        //
        // INPUT:   ma          - mesh animator with target ma data
        //          useGameplayTime - choose time type
        //          finishRGBT  - color for shifting
        //          tweenFunc   - tween predefined movement, most base to Linear
        //                          in case if base is null, will be using Linear
        //
        // OUTPUT:  Tween tween for this operation
        //
        public static ITween rgbtShiftEffect(MeshAnimator meshAnimator, bool useGameplayTime, Vector4 finishRGBT,
            float startValue, float finishValue, float duration = 0.5f, TweenEaseFunc tweenFunc = null)
        {
            tweenFunc = tweenFunc ?? EaseLinear.easeNone;
            Vector4 originalRGBT = meshAnimator.getRGBT();
            return new Tween(duration, startValue, finishValue, tweenFunc,
                delegate (object value)
                {
                    float value01 = (float) value;
                    if (meshAnimator != null)
                    {
                        meshAnimator.setEffectRGBT(new Vector4(
                            originalRGBT.x + (finishRGBT.x - originalRGBT.x) * value01, 
                            originalRGBT.y + (finishRGBT.y - originalRGBT.y) * value01, 
                            originalRGBT.z + (finishRGBT.z - originalRGBT.z) * value01, 
                            originalRGBT.w));
                    }
                }, useGameplayTime);
        }
        //
        // create tween which rotates gameObject
        //
        // INPUT:   gameObject          - object to rotate
        //
        // OUTPUT:  Tween tween for this operation
        //
        public static Tween rotateEffect(GameObject gameObject, float turnsCount = 1f, float durationInSeconds = 0.8f)
        {
            GameObject go = gameObject;
            Vector3 rotation0 = go.transform.localRotation.eulerAngles;

            return new Tween(durationInSeconds, 0f, turnsCount, EaseLinear.easeNone,
                delegate (object value) {
                    if (go != null) { float rotation = (float) value;
                        go.transform.localRotation = Quaternion.Euler(
                             rotation0.x,
                             rotation0.y,
                             rotation0.z + (rotation * 360)); 
                    }
                }, false);
        }

        //
        // create effect tween to remove entity
        //
        // INPUT:   entity          - entity with transform and meshAnimator data
        //          useGameplayTime - choose time type
        //
        // OUTPUT:  TweenChain tween for this operation
        //
        public static ITween removeEntityEffect(Entity entity, bool useGameplayTime)
        {
            float scaleX0;
            float scaleY0;
            TransformDataComponent transformData = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

            if (meshAnimatorComponent == null)
                return null;

            if (transformData != null)
            {
                scaleX0 = transformData.getScaleX();
                scaleY0 = transformData.getScaleY();
            }
            else
            {
                scaleX0 = meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale.x;
                scaleY0 = meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale.y;
            }

            bool tweenAlpha = meshAnimatorComponent != null && meshAnimatorComponent.meshAnimator != null;
            
            ITween[] tweens =
            {
                new Tween(0.5f, startValue: 0.6f,  finishValue: 1.2f, tweenFunction: EaseExponential.easeOut,
                    delegate (object value) {
                        float sc = (float) value;
                        if (transformData != null)
                        {
                            transformData.setScaleX(scaleX0 * sc);
                            transformData.setScaleY(scaleY0 * sc);
                        }
                        else
                            meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale = new Vector3(scaleX0 * sc, scaleY0 * sc, 1);
                            
                        if (tweenAlpha)
                        {
                            float a = 1f - 0.95f * ((sc - 0.6f) / 0.6f);
                            Vector4 hsba = meshAnimatorComponent.meshAnimator.getHSBA();
                            meshAnimatorComponent.meshAnimator.setHSBA(new Vector4(hsba.x, hsba.y, hsba.z, a));
                        }
                    }, useGameplayTime)            
            };
            return new TweenChain(tweens, useGameplayTime);
        }

        //
        // create effect tween to creating entity
        //
        // INPUT:   entity          - entity with transform and meshAnimator data
        //          useGameplayTime - choose time type
        //
        // OUTPUT:  TweenChain tween for this operation
        //
        public static ITween createEntityTween(Entity entity, float startValue, float finishValue, bool useAlpha, bool useGameplayTime)
        {
            float scaleX0;
            float scaleY0;
            TransformDataComponent transformData = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

            if (meshAnimatorComponent == null)
                return null;

            if (transformData != null)
            {
                scaleX0 = transformData.getScaleX();
                scaleY0 = transformData.getScaleY();
            }
            else
            {
                scaleX0 = meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale.x;
                scaleY0 = meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale.y;
            }

            bool tweenAlpha = useAlpha && meshAnimatorComponent != null && meshAnimatorComponent.meshAnimator != null;

            ITween[] tweens =
            {
                new Tween(0.5f,             startValue: startValue,  finishValue: finishValue * 1.05f, tweenFunction: EaseExponential.easeOut,
                    delegate (object value) {
                        float sc = (float) value;
                        if (transformData != null)
                        {
                            transformData.setScaleX(scaleX0 * sc);
                            transformData.setScaleY(scaleY0 * sc);
                        }
                        else
                            meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale = new Vector3(scaleX0 * sc, scaleY0 * sc, 1);
                            
                        if (tweenAlpha && finishValue != startValue)
                        {
                            float a = (sc - startValue) / (finishValue - startValue);
                            meshAnimatorComponent.meshAnimator.setAlpha(a);
                        }
                    }, useGameplayTime),
                new Tween(0.1f, startValue: finishValue * 1.05f, finishValue: finishValue,  tweenFunction: EaseLinear.easeNone,
                    delegate (object value) {
                        float sc = (float) value;
                        if (transformData != null)
                        {
                            transformData.setScaleX(scaleX0 * sc);
                            transformData.setScaleY(scaleY0 * sc);
                        }
                        else
                            meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale = new Vector3(scaleX0 * sc, scaleY0 * sc, 1);
                            
                        if (tweenAlpha && finishValue != startValue)
                        {
                            float a = (sc - startValue) / (finishValue - startValue);
                            meshAnimatorComponent.meshAnimator.setAlpha(a);
                        }
                    }, useGameplayTime)         
            };
            return new TweenChain(tweens, useGameplayTime);
        }

        //
        // create tween which makes scale of entity from startValue to finishValue (and back to startValue if pingpong)
        //
        // INPUT:   entity          - entity with transform and meshAnimator data
        //          startValue      - scale to start from
        //          finishValue     - scale to reach
        //          looped          - play the tween again and again
        //          pingpong        - scale back to startValue after reaching finishValue
        //          useGameplayTime - choose time type
        //
        // OUTPUT:  TweenChain tween for this operation
        //
        public static ITween createEntityTween(Entity entity, float startValue, float finishValue, bool looped, bool pingpong, bool useGameplayTime = false)
        {
            float scaleX0;
            float scaleY0;
            TransformDataComponent transformData = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

            if (meshAnimatorComponent == null)
                return null;

            if (transformData != null)
            {
                scaleX0 = transformData.getScaleX();
                scaleY0 = transformData.getScaleY();
            }
            else
            {
                scaleX0 = meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale.x;
                scaleY0 = meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale.y;
            }

            TweenSetter setScale = delegate (object value) {
                float sc = (float) value;
                if (transformData != null)
                {
                    transformData.setScaleX(scaleX0 * sc);
                    transformData.setScaleY(scaleY0 * sc);
                }
                else
                    meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale = new Vector3(scaleX0 * sc, scaleY0 * sc, 1);
            };

            ITween[] tweens;
            if (pingpong)
            {
                tweens = new ITween[]
                {
                    new Tween(0.5f, startValue, finishValue, EaseQuadratic.easeInOut, setScale, useGameplayTime),
                    new Tween(0.5f, finishValue, startValue, EaseQuadratic.easeInOut, setScale, useGameplayTime)
                };
            }
            else
            {
                tweens = new ITween[]
                {
                    new Tween(0.5f, startValue, finishValue, EaseQuadratic.easeInOut, setScale, useGameplayTime)
                };
            }
            return new TweenChain(tweens, useGameplayTime).repeatable(looped);
        }

        //
        // create tween which makes change position of entity from start to destination
        //
        // INPUT:   entity          - entiry to change position
        //          start           - position to change from
        //          destination     - position to change to
        //
        // OUTPUT:  TweenChain tween for this operation
        //
        public static ITween moveEntityTween(Entity entity, Vector3 start, Vector3 destination, 
            bool useGameplayTime = false, float timeInSeconds = 0.5f, TweenEaseFunc tweenFunc = null)
        {
            tweenFunc = tweenFunc ?? EaseLinear.easeNone;
            TransformDataComponent transformData = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            MeshAnimatorComponent mac = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

            if (mac == null || transformData == null)
                return null;

            Vector3 delta = destination - start;
            ITween[] tweens =
            {
                new Tween(timeInSeconds,
                    startValue: 0, finishValue: 1, EaseExponential.easeOut,
                    delegate (object value) {
                        float sc = (float)value;
                        if (transformData != null) transformData.setPosition(start + sc * delta);
                    }, useGameplayTime)         
            };
            return new TweenChain(tweens, useGameplayTime);
        }

        public static ITween createEntityTween2(Entity entity, bool useGameplayTime)
        {
            TransformDataComponent transformData = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            MeshAnimatorComponent mac = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

            if (transformData == null || mac == null)
                return null;

            float scaleX0 = transformData.getScaleX();
            float scaleY0 = transformData.getScaleY();

            return new Tween(0.5f, startValue: 0.5f, finishValue: 1.0f, tweenFunction: EaseBounce.easeInOut,
                delegate (object value) {
                    float sc = (float) value;
                    if (transformData != null)
                    {
                        transformData.setScaleX(scaleX0 * sc);
                        transformData.setScaleY(scaleY0 * sc);
                    }
                }, useGameplayTime);
        }

        //
        // create tween which makes scale of entity from 1 to 1.2 then to 1
        //
        // INPUT:   entity          - entity with transform and meshAnimator data
        //          useGameplayTime - choose time type
        //
        // OUTPUT:  TweenChain tween for this operation
        //
        public static ITween pulseScaleForSelectorEntityEffect(Entity entity, bool useGameplayTime)
        {
            float scaleX0;
            float scaleY0;
            TransformDataComponent transformData = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

            if (meshAnimatorComponent == null)
                return null;

            if (transformData != null)
            {
                scaleX0 = transformData.getScaleX();
                scaleY0 = transformData.getScaleY();
            }
            else
            {
                scaleX0 = meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale.x;
                scaleY0 = meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale.y;
            }
            
            ITween[] tweens =
            {
                new Tween(0.5f, startValue: 1f,  finishValue: 1.2f, tweenFunction: EaseQuadratic.easeInOut,
                    delegate (object value) {
                        float sc = (float) value;
                        if (transformData != null)
                        {
                            transformData.setScaleX(scaleX0 * sc);
                            transformData.setScaleY(scaleY0 * sc);
                        }
                        else
                            meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale = new Vector3(scaleX0 * sc, scaleY0 * sc, 1);
                    }, useGameplayTime),
                new Tween(0.5f, startValue: 1.2f, finishValue: 1f,  tweenFunction: EaseQuadratic.easeInOut,
                    delegate (object value) {
                        float sc = (float) value;
                        if (transformData != null)
                        {
                            transformData.setScaleX(scaleX0 * sc);
                            transformData.setScaleY(scaleY0 * sc);
                        }
                        else
                            meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale = new Vector3(scaleX0 * sc, scaleY0 * sc, 1);
                    }, useGameplayTime)
            };
            return new TweenChain(tweens, useGameplayTime).repeatable(true);
        }

        //
        // create tween which makes scale of entity from 1 to 1.4 then to 1
        //
        // INPUT:   entity          - entity with transform and meshAnimator data
        //          useGameplayTime - choose time type
        //
        // OUTPUT:  TweenChain tween for this operation
        //
        public static ITween pulseScaleForBlockerEntityEffect(Entity entity, bool useGameplayTime)
        {
            float scaleX0;
            float scaleY0;
            TransformDataComponent transformData = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

            if (meshAnimatorComponent == null)
                return null;

            if (transformData != null)
            {
                scaleX0 = transformData.getScaleX();
                scaleY0 = transformData.getScaleY();
            }
            else
            {
                scaleX0 = meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale.x;
                scaleY0 = meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale.y;
            }
            ITween[] tweens =
            {
                new Tween(0.1f, startValue: 1f,  finishValue: 1.4f, tweenFunction: EaseQuadratic.easeInOut,
                    delegate (object value) {
                        float sc = (float) value;
                        if (transformData != null)
                        {
                            transformData.setScaleX(scaleX0 * sc);
                            transformData.setScaleY(scaleY0 * sc);
                        }
                        else
                            meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale = new Vector3(scaleX0 * sc, scaleY0 * sc, 1);
                    }, useGameplayTime),
                new Tween(0.1f, startValue: 1.4f, finishValue: 1f,  tweenFunction: EaseQuadratic.easeInOut,
                    delegate (object value) {
                        float sc = (float) value;
                        if (transformData != null)
                        {
                            transformData.setScaleX(scaleX0 * sc);
                            transformData.setScaleY(scaleY0 * sc);
                        }
                        else
                            meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale = new Vector3(scaleX0 * sc, scaleY0 * sc, 1);
                    }, useGameplayTime)
            };
            return new TweenChain(tweens, useGameplayTime);
        }

        //
        // create tween which makes scale of entity from 1 to 0.8 then to 1.1 and to 1
        //
        // INPUT:   entity          - entity with transform and meshAnimator data
        //          useGameplayTime - choose time type
        //
        // OUTPUT:  TweenChain tween for this operation
        //
        public static ITween pulseScaleForClickedEntityEffect(Entity entity, bool useGameplayTime)
        {
            float scaleX0;
            float scaleY0;
            TransformDataComponent transformData = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

            if (meshAnimatorComponent == null)
                return null;

            if (transformData != null)
            {
                scaleX0 = transformData.getScaleX();
                scaleY0 = transformData.getScaleY();
            }
            else
            {
                scaleX0 = meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale.x;
                scaleY0 = meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale.y;
            }
            
            ITween[] tweens =
            {
                new Tween(0.1f, startValue: 1f,  finishValue: 0.8f, tweenFunction: EaseQuadratic.easeInOut,
                    delegate (object value) {
                        float sc = (float) value;
                        if (transformData != null)
                        {
                            transformData.setScaleX(scaleX0 * sc);
                            transformData.setScaleY(scaleY0 * sc);
                        }
                        else
                            meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale = new Vector3(scaleX0 * sc, scaleY0 * sc, 1);
                    }, useGameplayTime),
                new Tween(0.2f, startValue: 0.8f,  finishValue: 1.1f, tweenFunction: EaseQuadratic.easeInOut,
                    delegate (object value) {
                        float sc = (float) value;
                        if (transformData != null)
                        {
                            transformData.setScaleX(scaleX0 * sc);
                            transformData.setScaleY(scaleY0 * sc);
                        }
                        else
                            meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale = new Vector3(scaleX0 * sc, scaleY0 * sc, 1);
                    }, useGameplayTime),
                new Tween(0.1f, startValue: 1.1f, finishValue: 1f,  tweenFunction: EaseQuadratic.easeInOut,
                    delegate (object value) {
                        float sc = (float) value;
                        if (transformData != null)
                        {
                            transformData.setScaleX(scaleX0 * sc);
                            transformData.setScaleY(scaleY0 * sc);
                        }
                        else
                            meshAnimatorComponent.meshAnimator.getBaseObject().transform.localScale = new Vector3(scaleX0 * sc, scaleY0 * sc, 1);
                    }, useGameplayTime)
            };
            return new TweenChain(tweens, useGameplayTime);
        }

        //
        // create tween which makes brightness of ma from 0 to 0.7 and back to 0
        //
        // INPUT:   ma          - mesh animator with target ma data
        //          useGameplayTime - choose time type
        //
        // OUTPUT:  TweenChain tween for this operation
        //
        public static ITween pulseBrightnessForSelectedMAEffect(MeshAnimator meshAnimator, bool useGameplayTime)
        {
            ITween[] tweens =
            {
                new Tween(0.5f, startValue: 0f, finishValue: 0.7f, tweenFunction: EaseQuadratic.easeInOut,
                    delegate (object value) {
                        float brightness = (float) value;
                        Vector4 hsba = meshAnimator.getEffectHSBA();
                        meshAnimator.setEffectHSBA(new Vector4(hsba.x, hsba.y, brightness, hsba.w));
                    }, useGameplayTime),
                new Tween(0.5f,             startValue: 0.7f, finishValue: 0f, tweenFunction: EaseQuadratic.easeInOut,
                    delegate (object value) {
                        float brightness = (float) value;
                        Vector4 hsba = meshAnimator.getEffectHSBA();
                        meshAnimator.setEffectHSBA(new Vector4(hsba.x, hsba.y, brightness, hsba.w));
                    }, useGameplayTime)
            };
            return new TweenChain(tweens, useGameplayTime).repeatable(true);
        }
    }
}
