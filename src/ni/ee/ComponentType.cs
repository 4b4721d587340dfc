/*
 * Gives each component Type a small integer index, 0 for the first type asked for, 1 for the next
 * and so on, through a locked static map shared by every engine; Entity and Group use these
 * indices as array slots.
 */
using System;
using System.Collections.Generic;

namespace ni.ee
{
    public class ComponentType
    {
        private static readonly Dictionary<Type, ComponentType> myTypes = new Dictionary<Type, ComponentType>();

        private readonly int myIndex;

        private ComponentType(int index)
        {
            myIndex = index;
        }

        public static ComponentType getFor(Type type)
        {
            lock (myTypes)
            {
                ComponentType componentType;
                if (!myTypes.TryGetValue(type, out componentType))
                {
                    // The index is the count before adding, so indices stay dense: the third new
                    // type gets 2.
                    componentType = new ComponentType(myTypes.Count);
                    myTypes.Add(type, componentType);
                }

                return componentType;
            }
        }

        public static int getCount()
        {
            lock (myTypes)
            {
                return myTypes.Count;
            }
        }

        public int getIndex()
        {
            return myIndex;
        }
    }
}
