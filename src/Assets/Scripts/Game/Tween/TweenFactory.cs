/*
 * Builds two stock UI animations from Tween and TweenChain: a zoom-in that fades a DisplayObject
 * from transparent to opaque, and a popup jump that grows a GameObject past full size, settles it,
 * and raises it into place. Both methods copy the ref argument into a local because lambdas cannot
 * capture ref parameters, and their callbacks null-check that local on every step. alphaZoomEffect
 * only builds and returns its chain, while standardPopupJump registers its tweens with TweenEngine
 * and destroys them itself on completion.
 */
using UnityEngine;
using ni.game.based;
using ni.tween.ease;

namespace ni.tween
{
	public class TweenFactory
	{
		public static ITween alphaZoomEffect(ref DisplayObject displayObject)
		{
			DisplayObject dispObj = displayObject;
			
			// The starting X and Y scale are captured once, so each step multiplies the original
			// size rather than compounding on scale applied by earlier steps.
			float scaleX0 = displayObject.transform.localScale.x;
			float scaleY0 = displayObject.transform.localScale.y;
			
			float zoom0 = 0.9f;
			float zoom1 = 1.0f;
			
			float alpha0 = 0.0f;
			float alpha1 = 1.0f;
			
            ITween zoomTween = new Tween(
				1.0f,
				zoom0,
				zoom1,
				EaseExponential.easeOut,
				(value) =>
				{
                    if (dispObj != null)
                    {
						float scale = (float)value;
						dispObj.transform.localScale = new Vector3(scaleX0 * scale, scaleY0 * scale, 1.0f);
						
						// Alpha is mapped linearly from the zoom value: with zoom running 0.9 to
						// 1.0, a value of 0.95 gives (0.95 - 0.9) / 0.1 = 0.5.
						float alpha = alpha0 + (alpha1 - alpha0) * (scale - zoom0) / (zoom1 - zoom0);
						dispObj.setAlpha(alpha);
                    }
				});
        
            return new TweenChain(zoomTween);
		}

        public static void standardPopupJump(ref GameObject gameObject,
                                             Vector3 position = default(Vector3),
                                             ni.async.VoidDelegate complete = null)
        {
            GameObject go = gameObject;

            // Start at 0.6 scale and 0.3 below the target position; the Z scale set here is kept,
            // because the scale callbacks copy the current Z.
            go.transform.localScale      = new Vector3(0.6f, 0.6f, 0.6f);
            go.transform.localPosition   = new Vector3(position.x, position.y - 0.3f, position.z);

            // up
            ITween animScale = TweenEngine.addTween(
                new TweenChain(new Tween(0.5f, 0.6f, 1.06f, EaseExponential.easeOut,
                                         (value) =>
                                         {
                                             float scl = (float)value;
                                             if (go != null)
                                             {
                                                 go.transform.localScale = new Vector3(scl, scl, go.transform.localScale.z);
                                             }
                                         }),
                               new Tween(0.1f, 1.06f, 1.0f, EaseLinear.easeNone, (value) =>
                                         {
                                             float scl = (float)value;
                                             if (go != null)
                                             {
                                                 go.transform.localScale = new Vector3(scl, scl, go.transform.localScale.z);
                                             }
                                         })));

            ITween animMove = TweenEngine.addTween(
                new Tween(0.5f, -0.3f, 0.0f, null, (value) =>
                          {
                              if (go != null)
                              {
                                  go.transform.localPosition = new Vector3(position.x, position.y + (float)value, position.z);
                              }
                          }));

            // The scale chain (0.5 plus 0.1) outlasts the 0.5 move, so its completion tears down
            // both tweens before the optional callback runs.
            animScale.setTweenCompletedDelegate(() =>
                                                {
                                                    animScale.destroy();
                                                    animMove.destroy();
                                                    
                                                    if (complete != null)
                                                    {
                                                        complete();
                                                    }
                                                });
        }																																
	}
}
