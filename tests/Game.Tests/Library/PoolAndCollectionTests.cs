/*
 * Tests the object pools and custom collections in-process. BaseObjectsPool and CustomizedPool
 * hand out, take back and reuse objects; CustomizedPool also covers types it was never told about.
 * AutoArray, FiniteStack, IntHashTable and NIHashSet are checked for growth, removal and counts.
 * CountingCreator counts how many objects a registered type makes.
 */
using System.Text;
using System.Collections.Generic;
using ni.algo.cache;
using ni.algo.collection;
using ni.game.based;
using UnityEngine;
using Xunit;

namespace Game.Tests.Library
{
    public class PoolAndCollectionTests
    {
        [Fact]
        public void PoolsHandBackAReleasedObjectParkedAndInactive()
        {
            Transform landing = new GameObject("landing").transform;
            BaseObjectsPool<BaseObject> pool = new BaseObjectsPool<BaseObject>();
            pool.setLandingPlace(landing);
            // One object is made ahead of time, so the first getObject takes it and the second has
            // to create another.
            pool.create(1);
            BaseObject first = pool.getObject();  // the one created ahead
            BaseObject second = pool.getObject(); // none left: a new one
            Assert.NotSame(first, second);
            // The count is of free objects, so it is 0 with both handed out.
            Assert.Equal(0, pool.getCount());
            pool.returnObject(first);
            Assert.False(first.gameObject.activeSelf);
            Assert.Same(landing, first.transform.parent);
            Assert.Same(first, pool.getObject());
            pool.returnAllocated();
            // returnAllocated takes back every object handed out, so the free count becomes 2 and
            // the allocated list becomes empty.
            Assert.Equal(2, pool.getCount());
            Assert.Empty(pool.getAllocatedbjects());

            CustomizedPool objects = new CustomizedPool();
            objects.registerLandingBaseObject<BaseObject>(2);
            BaseObject a = objects.alloc<BaseObject>();
            BaseObject b = objects.alloc<BaseObject>();
            Assert.NotSame(a, b);
            objects.dispose(a);
            Assert.False(a.gameObject.activeSelf);
            Assert.Same(a, objects.alloc<BaseObject>());
            // Disposing an object this pool never handed out throws.
            Assert.Throws<ni.exceptions.IllegalStateException>(() => objects.dispose(new GameObject().AddComponent<BaseObject>()));

            // objects made ahead are the ones handed out; a type never registered gets a pool of its own that takes its objects back
            CustomizedPool ahead = new CustomizedPool();
            CountingCreator creator = new CountingCreator();
            ahead.registerType<string>(typeof(StringBuilder), 1, true, creator);
            ahead.alloc<StringBuilder>();
            // One create call for one alloc shows the object made ahead was the one handed out,
            // with no second one made.
            Assert.Equal(1, creator.created);
            List<int> list = ahead.alloc<List<int>>();
            ahead.dispose(list);
            Assert.Same(list, ahead.alloc<List<int>>());
        }

        [Fact]
        public void CollectionsGrowRemoveAndForgetAsTheySay()
        {
            AutoArray<string> array = new AutoArray<string>(2);
            array.add("a");
            array.add("b");
            array.add("c"); // past its capacity
            // Trace: a, b, c; removing a moves c into slot 0, giving c, b.
            Assert.True(array.removeByValue("a")); // the last one takes its place
            Assert.Equal(new[] { "c", "b" }, array.loadToList(new List<string>()));
            Assert.Equal(-1, array.indexOf("a"));
            // Setting index 10 grows the array, and its size becomes 11.
            array.set(10, "k"); // beyond the capacity: grows, and the size reaches it
            Assert.Equal(11, array.size());
            Assert.Equal("k", array[10]);

            FiniteStack<int> recent = new FiniteStack<int>(3);
            for (int i = 1; i <= 5; i++) recent.push(i);
            // With capacity 3, pushing 1 through 5 keeps only the last three, listed oldest first.
            // peekPrev reads the entry just below the top.
            Assert.Equal(new[] { 3, 4, 5 }, recent);
            Assert.Equal(4, recent.peekPrev());
            Assert.Equal(5, recent.pop());
            Assert.Equal(4, recent.peek());

            IntHashTable table = new IntHashTable();
            // 100 keys, from -50 to 49 and including negatives; removing -3 leaves 99.
            for (int i = -50; i < 50; i++) table.Add(i, "v" + i); // several resizes
            table[7] = "seven";
            table.Remove(-3);
            Assert.Equal(99, table.Count);
            Assert.Equal("seven", table[7]);
            Assert.Equal("v-50", table[-50]);
            // A missing key reads as null rather than throwing.
            Assert.Null(table[-3]);
            int seen = 0;
            foreach (IntHashTable.Entry entry in table) seen++;
            Assert.Equal(99, seen);

            NIHashSet<string> set = new NIHashSet<string>();
            for (int i = 0; i < 100; i++) set.Add("k" + i);
            set.Add("k5"); // already in
            set.Remove("k6");
            // 100 adds, a duplicate that is ignored and one removal leave 99.
            Assert.Equal(99, set.Count);
            Assert.True(set.Contains("k99"));
            Assert.False(set.Contains("k6"));
        }

        /// <summary>
        /// Both create overloads go through create(), so every object made is counted once.
        /// </summary>
        private sealed class CountingCreator : ICreator
        {
            public int created;

            public object create()
            {
                created++;
                return new StringBuilder();
            }

            public object create(string name)
            {
                return create();
            }
        }
    }
}
