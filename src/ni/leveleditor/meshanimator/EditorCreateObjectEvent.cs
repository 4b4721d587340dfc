/*
 * Event carrying the name typed for a new object, fired when the editor's new-object button is
 * pressed.
 */
using ni.events;
using ni.utils;
using ni.game.based;
using ni.game.based.ui;
using ni.utils.str;

namespace ni.leveleditor.meshanimator
{
    public class EditorCreateObjectEvent : AbstractEvent
    {
        public Str objectType;
        public EditorCreateObjectEvent(Str objectType)
        {
            this.objectType = objectType;
        }
    }
}
