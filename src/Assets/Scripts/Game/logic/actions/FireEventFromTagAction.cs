/*
 * Looks up a configured tag in an entity's tag string and fires a TagEvent carrying that tag's
 * value. The action completes whether or not the tag is found.
 */
using ni.ee.components;
using ni.utils.str;
using ni.ee;
using ni.@async;
using ni.game.logic.features;
using ni.serialization;
using UnityEngine;

namespace ni.game.logic.actions
{
    /// <summary>
    /// Event carrying a tag name and the value found for it on an entity.
    /// </summary>
    public class TagEvent : ni.events.AbstractEvent
    {
        public string myTag;
        public string myEvent;
        public TagEvent(string tag, string value) {
            myTag = tag;
            myEvent = value;
        }
    }
    
    public class FireEventFromTagAction : ActionBase
    {
        private string myTag;

        public FireEventFromTagAction()
        {
        }

        public override ActionBase createInstance()
        {
            // Unlike a default instance, the copy keeps the configured tag.
            return new FireEventFromTagAction()
            {
                myTag = myTag
            };
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myTag = json.getString("tag", string.Empty);
        }

        public override void process(FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
        {
            base.process(feature, entity, complete);
            TagsComponent tags = entity.getComponent<TagsComponent>(TagsComponent.index);
            if (tags != null)
            {
                // Tags are ';'-separated entries, each either "name" or "name=value". The first
                // entry whose name equals myTag fires the event and ends the search.
                string[] tagLevels = tags.myTags.Split(';');
                for (int i = 0; i < tagLevels.Length; i++)
                {
                    string[] parameters = tagLevels[i].Split('=');
                    string tag = parameters[0];
                    if (tag == myTag)
                    {
                        // An entry without '=' uses the tag name as its value. So for
                        // "color=red;big", looking up "big" sends "big". An entry like "a=b=c"
                        // splits into three parts and also keeps the tag name.
                        string value = tag;
                        if (parameters.Length == 2)
                        {
                            value = parameters[1];
                        }
                        Core.eventRouter.fireEvent(new TagEvent(tag, value));
                        complete();
                        return;
                    }
                }
            }
            // Reached when the entity has no TagsComponent or no entry matches; completion is
            // still signalled afterwards.
            Debug.LogError("Tag '" + myTag + "' not found for object named");
            complete();
        }
    }
}
