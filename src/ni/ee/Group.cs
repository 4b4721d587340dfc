/*
 * Describes a component query as sorted index arrays and checks entities against it. The Builder
 * turns component Types into indices, and get() interns the result in a locked static map keyed by
 * a text form of the query. Group does not override Equals, so the engine's dictionaries key on
 * the reference; interning is what makes two equal queries share one family.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ni.ee
{
    // A query on the components of entities: all of the "all" components, at least one of the "one" components,
    // none of the "exclude" components. Groups are unique: a builder's get() returns the same Group for the same query.
    public class Group
    {
        /// <summary>
        /// Interned groups, keyed as built by appendKey; entries are never removed.
        /// </summary>
        private static readonly Dictionary<string, Group> myGroups = new Dictionary<string, Group>();

        private readonly int[] myAll;
        private readonly int[] myOne;
        private readonly int[] myExclude;

        private Group(int[] all, int[] one, int[] exclude)
        {
            myAll = all;
            myOne = one;
            myExclude = exclude;
        }

        public static Builder all(params Type[] componentTypes)
        {
            return new Builder().all(componentTypes);
        }

        public static Builder one(params Type[] componentTypes)
        {
            return new Builder().one(componentTypes);
        }

        public bool matches(Entity entity)
        {
            // -1 is no component index, since ComponentType indices start at 0, so nothing is
            // ignored.
            return matches(entity, -1);
        }

        // as matches(), with the component at ignoredIndex seen as removed
        internal bool matches(Entity entity, int ignoredIndex)
        {
            for (int i = 0; i < myAll.Length; i++)
            {
                // The ignored component counts as missing, so a group that needs it fails.
                if (myAll[i] == ignoredIndex || entity.getComponent(myAll[i]) == null)
                {
                    return false;
                }
            }

            // An empty one-list sets no condition.
            if (myOne.Length > 0)
            {
                bool found = false;
                for (int i = 0; i < myOne.Length && !found; i++)
                {
                    // The loop stops at the first present component of the list.
                    found = myOne[i] != ignoredIndex && entity.getComponent(myOne[i]) != null;
                }

                if (!found)
                {
                    return false;
                }
            }

            for (int i = 0; i < myExclude.Length; i++)
            {
                // An ignored excluded component no longer blocks the match.
                if (myExclude[i] != ignoredIndex && entity.getComponent(myExclude[i]) != null)
                {
                    return false;
                }
            }

            return true;
        }

        public class Builder
        {
            private readonly List<int> myAll = new List<int>();
            private readonly List<int> myOne = new List<int>();
            private readonly List<int> myExclude = new List<int>();

            public Builder all(params Type[] componentTypes)
            {
                // Calls add up: all(A).all(B) asks for both.
                addIndices(myAll, componentTypes);
                return this;
            }

            public Builder one(params Type[] componentTypes)
            {
                addIndices(myOne, componentTypes);
                return this;
            }

            public Group get()
            {
                // Sorting makes the key independent of the order the types were given in.
                int[] all = sorted(myAll);
                int[] one = sorted(myOne);
                int[] exclude = sorted(myExclude);

                StringBuilder key = new StringBuilder();
                // With A at index 3 and B at index 1, all(A, B) and all(B, A) both give the key
                // a1,3,oe and so the same Group.
                appendKey(key, 'a', all);
                appendKey(key, 'o', one);
                appendKey(key, 'e', exclude);

                lock (myGroups)
                {
                    Group group;
                    if (!myGroups.TryGetValue(key.ToString(), out group))
                    {
                        group = new Group(all, one, exclude);
                        myGroups.Add(key.ToString(), group);
                    }

                    return group;
                }
            }

            private static void addIndices(List<int> indices, Type[] componentTypes)
            {
                for (int i = 0; i < componentTypes.Length; i++)
                {
                    int index = ComponentType.getFor(componentTypes[i]).getIndex();
                    // A type listed twice counts once; a type not seen before gets a new index
                    // from ComponentType here.
                    if (!indices.Contains(index))
                    {
                        indices.Add(index);
                    }
                }
            }

            private static int[] sorted(List<int> indices)
            {
                int[] result = indices.ToArray();
                Array.Sort(result);
                return result;
            }

            private static void appendKey(StringBuilder key, char kind, int[] indices)
            {
                key.Append(kind);
                for (int i = 0; i < indices.Length; i++)
                {
                    // The trailing comma and the kind letters keep the lists apart, so indices 1
                    // and 2 cannot read as 12.
                    key.Append(indices[i]).Append(',');
                }
            }
        }
    }
}
