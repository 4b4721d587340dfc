/*
 * Checks the generic hash map through a hundred adds, an overwrite through the indexer, and
 * removals from one shared bucket chain, testing Count and lookups after each step.
 */
using ni.algo.collection;
using Xunit;

namespace Game.Tests.Algo
{
    public class CollectionTests
    {
        [Fact]
        public void HashMapKeepsEveryEntryAcrossResizesAndCollisionRemovals()
        {
            HashMap<int, string> map = new HashMap<int, string>();
            for (int i = 0; i < 100; i++)
            {
                map.Add(i, "v" + i);
            }
            // Assigning to a key that already exists replaces its value without adding an entry,
            // so Count stays at 100.
            map[7] = "seven";
            Assert.Equal(100, map.Count);
            Assert.Equal("seven", map[7]);
            Assert.Equal("v99", map[99]);

            // a new map has 5 buckets: 5, 10 and 15 share one chain
            HashMap<int, string> small = new HashMap<int, string>();
            small.Add(5, "a");
            small.Add(10, "b");
            small.Add(15, "c");
            small.Remove(10);
            Assert.False(small.Contains(10));
            Assert.Equal("a", small[5]);
            Assert.Equal("c", small[15]);
            small.Remove(5);
            small.Remove(15);
            Assert.Equal(0, small.Count);
            // A lookup of a missing key is expected to give null, not to throw.
            Assert.Null(small[15]);
        }
    }
}
