/*
 * Converts tweens and tween chains to and from JSON text. saveToFile walks the tween tree
 * recursively through serializeITween. Each node is tagged with a "class" key; a single tween
 * writes its numbers, its setter container's fields and its ease method's name, and a chain writes
 * its members as a "children" array. loadTweenForTarget reverses this: unSerializeITween
 * dispatches on "class", rebuilds ease delegates and setter containers by reflection, and binds
 * every setter in the tree to the one target passed in. Setter types and ease methods are found
 * again by their saved names, so renaming them stops earlier files from loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ni.io.file;
using ni.serialization;
using ni.tween;
using TweenEditor.setter;
using UnityEngine;

namespace TweenEditor
{
    public class TweenSerializer
    {
        /**
         * loads the file and creates a tween or a tweenchain
         *
         * @param filePath
         * @param target
         * @return
         */
        public static ITween loadTweenForTarget(string filePath, object target, bool useGameplayTime = false)
        {
            JsonSerializer serializer = JsonSerializer.createFromTextFile(null, filePath, true);
            return unSerializeITween(serializer, target, useGameplayTime);
        }

        public static void saveToFile(ITween itween, string tweenName)
        {
            JsonSerializer serializer = new JsonSerializer();
            serializeITween(serializer, itween);

            // The file goes under the project's Resources/Tweens folder with a .txt extension, and
            // tweenName is used as given.
            string path = "Assets/Resources/Tweens/" + tweenName + ".txt";

            TextFile file = new TextFile(path);
            file.write(serializer.serialize());
        }

        private static ITween unSerializeITween(JsonSerializer serializer, object target, bool useGameplayTime)
        {
            serializer.getString("class", string.Empty);

            // This is the dispatch key written by serializeITween; any other value, including a
            // missing key, makes this method return null.
            string cName = serializer.getString("class", string.Empty);
            switch (cName)
            {
                case "Tween": return unSerializeTween(serializer, target, useGameplayTime);
                case "TweenChain": return unSerializeTweenChain(serializer, target, useGameplayTime);
                default:
                break;
            }

            return null;
        }

        /**
         * create a new tween from serialized tween
         *
         * @param serializer
         * @param target
         * @return
         */
        private static Tween unSerializeTween(JsonSerializer serializer, object target, bool useGameplayTime)
        {
            float duration = serializer.getFloat("duration", 0);
            float startValue = serializer.getFloat("startValue", 0);
            float finishValue = serializer.getFloat("finishValue", 0);
            // The ease delegate is rebuilt from two saved names: the type in
            // TweenUtils.easeTypelist whose simple Name matches tweenEaseType, then that type's
            // method named tweenEaseFunction.
            TweenEaseFunc tweenFunction = (TweenEaseFunc)Delegate.CreateDelegate(typeof(TweenEaseFunc),
                TweenUtils.easeTypelist.Find(x => x.Name.Equals(serializer.getString("tweenEaseType", string.Empty))).GetMethod(serializer.getString("tweenEaseFunction", string.Empty)));

            // The container type comes from the name its serialize wrote. setTarget must run
            // before unSerialize, because SetterColor reads the start color in setTarget and its
            // unSerialize computes the difference from it.
            TweenSetterContainer setterContainer = (TweenSetterContainer)Activator.CreateInstance(Type.GetType(serializer.getString("tweenSetterType", string.Empty)));
            setterContainer.setTarget(target);

            setterContainer.unSerialize(serializer);

            // Wrapping the container's instance method makes the delegate's Target the container
            // itself, and serializeTween casts it back to save the setter.
            return new Tween(duration, startValue, finishValue, tweenFunction, new TweenSetter(setterContainer.setterImpl), useGameplayTime);
        }

        /**
         * create a new tweenChain from serialized tweenChain
         *
         * @param serializer
         * @param target
         * @return
         */
        private static TweenChain unSerializeTweenChain(JsonSerializer serializer, object target, bool useGameplayTime)
        {

            TweenChain result = new TweenChain(false);

            /* loop through tweens and generate them */
            JsonSerializer.Array children = serializer.getArray("children");
            // A chain with no tweens is saved without a children array, so a missing array loads
            // as an empty chain.
            if (children != null)
            {
                for (int i = 0; i < children.size(); i++)
                {
                    JsonSerializer item = children.getItem(i);
                    // Each child is decoded recursively, so chains can nest, and every child is
                    // bound to the same target.
                    result.addTween(unSerializeITween(item, target, useGameplayTime));
                }
            }

            return result;
        }

        /**
         * serialize an iTween to json
         *
         * @param serializer
         * @param itween
         */
        private static void serializeITween(JsonSerializer serializer, ITween itween)
        {
            /* set value-Types */
            if (itween is Tween)
            {
                // unSerializeITween reads this key first to pick the decoder.
                serializer.add("class", "Tween");
                serializeTween(serializer, itween as Tween);
            }
            else if (itween is TweenChain)
            {
                serializer.add("class", "TweenChain");
                serializeTweenChain(serializer, itween as TweenChain);
            }
        }

        /**
         * serialize a tween to json
         *
         * @param serializer
         * @param tween
         */
        private static void serializeTween(JsonSerializer serializer, Tween tween)
        {
            serializer.add("duration", tween.getDuration());
            serializer.add("startValue", tween.getStartValue());
            serializer.add("finishValue", tween.getFinishValue());

            /* add TweenSetterContainer */
            ((TweenSetterContainer)tween.getTweenSetter().Target).serialize(serializer);

            // ReflectedType.Name is the simple class name, which is matched against easeTypelist
            // names on load.
            serializer.add("tweenEaseType", ((Delegate)tween.getTweenFunction()).Method.ReflectedType.Name);
            serializer.add("tweenEaseFunction", ((Delegate)tween.getTweenFunction()).Method.Name);
        }

        /**
         * serialize a tweenChain to json
         *
         * @param serializer
         * @param tweenChain
         */
        private static void serializeTweenChain(JsonSerializer serializer, TweenChain tweenChain)
        {
            List<ITween> itUlist = tweenChain.getTweens();
            if (itUlist.Count > 0)
            {
                // Each addItem call yields a nested serializer for one child object, which
                // serializeITween fills recursively.
                JsonSerializer.Array children = serializer.addArray("children", null);
                foreach (ITween tween in itUlist)
                {
                    serializeITween(children.addItem(), tween);
                }
            }
        }
    }
}
