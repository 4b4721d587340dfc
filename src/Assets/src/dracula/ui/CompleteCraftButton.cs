/*
 * A button that can pulse its mesh lightness in a repeating chain: it rises from 0 to 0.6 over
 * 0.75 with an exponential ease-in, then falls back to 0 over 0.5.
 */
using ni.game.based.ui;
using ni.ui;
using ni.tween;
namespace dracula.ui
{
	public class CompleteCraftButton : NIButtonMesh
	{
		private ITween myTweenChain = null;

		public CompleteCraftButton()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();
			ITween tween = TweenEffects.lightnessEffect(myMeshAnimator, false, 0f, 0.6f, 0.75f, ni.tween.ease.EaseExponential.easeIn);
			ITween tween2 = TweenEffects.lightnessEffect(myMeshAnimator, false, 0.6f, 0f, 0.5f);
			myTweenChain = new TweenChain(new ITween[2] { tween, tween2 }).repeatable();
		}

		public void startBlinking()
		{
			// Blinking starts only when the button is enabled.
			if (getCurrentState() == ButtonState.ENABLED)
			{
				TweenEngine.addTween(myTweenChain);
			}
		}

		public void stopBlinking()
		{
			TweenEngine.removeTween(myTweenChain);
			// Removing the tween can leave the lightness partway through a pulse, so it is reset.
			resetLightness();
		}

		public void resetLightness()
		{
			UnityEngine.Vector4 hSBA = myMeshAnimator.getHSBA();
			// Hue, saturation and alpha are kept; only the third component is set to zero.
			myMeshAnimator.setHSBA(new UnityEngine.Vector4(hSBA.x, hSBA.y, 0f, hSBA.w));
		}
	}
}
