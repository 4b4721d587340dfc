/*
 * Event carrying an object type picked in the editor's objects list, plus whether the editor was
 * in objects mode or library mode when it was picked.
 */
using ni.events;
using ni.utils;
using ni.game.based;
using ni.game.based.ui;
using ni.utils.str;

namespace ni.leveleditor.meshanimator
{
    public class EditorAddObjectEvent : AbstractEvent
    {
        public Str objectType;
        public bool isObjectsMode;
        public EditorAddObjectEvent(Str objectType, bool isObjectsMode)
        {
            this.objectType = objectType;
            this.isObjectsMode = isObjectsMode;
        }
    }
}
