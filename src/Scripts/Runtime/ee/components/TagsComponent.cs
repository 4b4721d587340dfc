/*
 * Stores an entity's tags as one string, which starts null and becomes empty after reset.
 */
namespace ni.ee.components
{
    public class TagsComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(TagsComponent)).getIndex();
        public string myTags;

        public TagsComponent()
        {
        }

        public override void _sys_reset()
        {
            myTags = string.Empty;
        }
    }
}
