/*
 * Tutorial pointer mesh shown at 0.6 scale. After setup it keeps sliding out along its right axis
 * and back, and its tween is destroyed along with it.
 */
using ni.game;
using ni.game.based;
using ni.events;
using ni.tween;
using ni.tween.ease;
using ni.utils.str;
using UnityEngine;

namespace ni.game.tutorial
{
    public class TutorialArrow : MeshAnimatorObject
    {
        private static readonly Str str_tutorialarrow = Str.create("tutorialarrow");

        protected override void onCreated()
        {
            base.onCreated();
            setMesh(str_tutorialarrow);
            transform.localScale = new Vector3(0.6f, 0.6f, 1);
        }

        public void setup(float distance)
        {
            // The start position is taken once here, so setup should run after the arrow is
            // placed. The offset goes from 0 to distance in 0.5 and back in 0.9, both easing out.
            Vector3 pos = transform.position;
            ITween[] tweens = new ITween[] {
                new Tween(0.5f, 0, distance, EaseExponential.easeOut, delegate (object value){ float d = (float)value; transform.position= pos  + transform.right * d; }),
                new Tween(0.9f, distance, 0, EaseExponential.easeOut, delegate (object value){ float d = (float)value; transform.position= pos  + transform.right * d; })
            };
            ITween tween1 = TweenEngine.addTween(new TweenChain(tweens).repeatable());
            addDestroyHandler(new HookHandler(() => { tween1.destroy(); }));
        }
    }
}
