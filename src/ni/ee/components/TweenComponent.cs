/*
 * Keeps an entity's tweens by name. Adding under a name already in use replaces the old tween, and
 * getTween returns null for a name never added. Resetting the component drops all of them.
 */
using System.Collections.Generic;
using ni.tween;
using ni.utils.str;

namespace ni.ee.components
{
    public class TweenComponent : EntityComponent
    {
        public static int index = ComponentType.getFor(typeof(TweenComponent)).getIndex();

        private Dictionary<Str, ITween> myTweens = new Dictionary<Str, ITween>();

        public TweenComponent()
        {
        }

        public override void _sys_reset()
        {
            myTweens.Clear();
        }

        public void addTween(Str name, ITween tween)
        {
            myTweens[name] = tween;
        }

        public ITween getTween(Str name)
        {
            ITween tween;
            myTweens.TryGetValue(name, out tween);
            return tween;
        }
    }
}
