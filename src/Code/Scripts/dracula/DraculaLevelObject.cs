/*
 * Level object whose editor preparation ignores the requested size and only calls prepareStructure
 * with null.
 */
using ni.game.based;

namespace dracula {
    public class DraculaLevelObject : LevelObject {
        public DraculaLevelObject() : base() { }
        public override void prepareForEditor(int xSize, int ySize) {
            this.prepareStructure(null);
        }
    }
}
