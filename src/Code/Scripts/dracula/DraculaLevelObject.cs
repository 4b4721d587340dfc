using ni.game.based;
using ni.game.gameresources.objects;
using ni.logic;
using ni.scene;

namespace dracula {
    public class DraculaLevelObject : LevelObject {
        public DraculaLevelObject() : base() { }
        public override void prepareForEditor(int xSize, int ySize) {
            this.prepareStructure();
        }
    }
}
