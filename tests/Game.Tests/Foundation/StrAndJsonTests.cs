/*
 * Checks that Str interns equal texts into one instance and that JsonSerializer writes nested
 * objects, arrays and escaped text, then reads them back unchanged and with the keys in order.
 */
using System.Linq;
using ni.serialization;
using ni.utils.str;
using Xunit;

namespace Game.Tests.Foundation
{
    public class StrAndJsonTests
    {
        [Fact]
        public void StrIsInternedSoEqualTextsAreOneInstance()
        {
            Str a = Str.create("worker");
            // The text is built at run time, so it is a separate string from the literal above,
            // and only Str's interning can make the two results the same object.
            Str b = Str.create("work" + "er".ToString());
            Assert.Same(a, b);
            Assert.True(a == b);
            Assert.False(a == Str.create("Worker"));
            // Str.get only looks up an existing entry and gives null for text never created.
            Assert.Null(Str.get("never created before"));
            Assert.True(Str.isNullOrEmpty(Str.create("")));
            Assert.True(Str.isNullOrEmpty(null));
        }

        [Fact]
        public void JsonSerializerPrintsAndReadsBackNestingAndEscapes()
        {
            JsonSerializer level = new JsonSerializer();
            // The value mixes an apostrophe, double quotes, a newline, a backslash and a non-ASCII
            // letter, to test both escaping and unescaping.
            level.add("name", "Dracula's \"lair\"\n\\ \u00e9");
            level.add("time", 120);
            level.add("speed", 1.5f);
            level.add("open", true);
            JsonSerializer.Array houses = level.addArray("houses");
            houses.addItem().add("id", 7L);
            houses.addItem().addObject("pos").add("x", -2.25f);

            JsonSerializer back = JsonSerializer.createFromText(level.serialize());

            Assert.True(back.validate());
            Assert.Equal("Dracula's \"lair\"\n\\ \u00e9", back.getString("name"));
            Assert.Equal(120, back.getInt("time"));
            Assert.Equal(1.5f, back.getFloat("speed"));
            Assert.True(back.getBool("open"));
            Assert.Equal(2, back.getArray("houses").size());
            Assert.Equal(7L, back.getArray("houses").getItem(0).getLong("id"));
            Assert.Equal(-2.25f, back.getArray("houses").getItem(1).getObject("pos").getFloat("x"));
            // getKeys must return the keys in the order they were added.
            Assert.Equal(new[] { "name", "time", "speed", "open", "houses" }, back.getKeys().ToArray());
        }
    }
}
