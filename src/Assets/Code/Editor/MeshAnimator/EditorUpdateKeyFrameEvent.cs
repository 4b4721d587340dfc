/*
 * Declares an event class that adds no members to AbstractEvent, so only its type sets it apart.
 */
using ni.events;

namespace ni.leveleditor.meshanimator
{
  public class EditorUpdateKeyFrameEvent : AbstractEvent { }
}
