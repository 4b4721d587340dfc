/*
 * Shows a dialog scene: a background, two character meshes and one text box whose x position
 * depends on which character speaks. Left clicks while the window is active advance the dialog
 * held in currentDialog. The text box can slide to its x with a tween. Only one tween is kept: it
 * is destroyed before a new slide starts and when the window is destroyed.
 */
using ni.game.based;
using ni.utils.str;

namespace ni.ui
{
	public class DialogWindow : UIWindowBaseObject
	{
		private MeshAnimatorObject myBackScreen;
		private MeshAnimatorObject myLeftCharacter;
		private MeshAnimatorObject myRightCharacter;
		private game.based.text.TextObjectTMP myDialogText;
		private Multiline myTextBox;
		private tween.ITween myTextBoxTween;

		private UnityEngine.GameObject myTextBoxGameObject;
		public game.briefings.Dialog currentDialog;

		/// <summary>
		/// setLeftCharacterText uses rightBoxX and setRightCharacterText uses leftBoxX.
		/// </summary>
		private const float rightBoxX = -6.13f;
		private const float leftBoxX = -4.25f;

		public DialogWindow()
		{
		}


		protected override void onCreated()
		{
			base.onCreated();

			var fogSprite = getChildByName<BaseObject>("FogSprite");
			fogSprite.setActive(false);

			myBackScreen = getChildByName<MeshAnimatorObject>("BackScreen");
			myLeftCharacter = getChildByName<MeshAnimatorObject>("Character0");
			myRightCharacter = getChildByName<MeshAnimatorObject>("Character1");
			myDialogText = getChildByName<game.based.text.TextObjectTMP>("DialogText");
			myTextBox = getChildByName<Multiline>("TextBox");
			myTextBoxGameObject = myTextBox.getGameObject();

			this.addDestroyHandler(delegate()
			{
				destroyTextBoxTween();
			});

			// A left click while the window is deeply active cancels the dialog's pending job and
			// starts its next frame at once; a click with no current dialog does nothing.
			this.listenEvents<MouseClickEvent>(delegate(MouseClickEvent evt)
			{
				if(evt.isLeftButtonClick && isActiveDeeply())
				{
					if(currentDialog != null)
					{
						currentDialog.cancelJob();
						currentDialog.startNextFrame();
					}
				}
			});
		}

		private void destroyTextBoxTween()
		{
			if(myTextBoxTween != null)
			{
				myTextBoxTween.destroy();
			}
		}

		public void setBackRes(Str resName)
		{
			myBackScreen.setMesh(resName);
		}

		public void setLeftCharacterRes(Str resName)
		{
			myLeftCharacter.setMesh(resName);
		}

		public void setRightCharacterRes(Str resName)
		{
			myRightCharacter.setMesh(resName);
		}

		public void setLeftCharacterActive(bool isActive)
		{
			myLeftCharacter.setActive(isActive);
		}

		public void setRightCharacterActive(bool isActive)
		{
			myRightCharacter.setActive(isActive);
		}


		#region TEXT UI CONTROLS

		public void setLeftCharacterText(string text, bool useTween)
		{
			// {0} in the localized text becomes the current player's name.
			myDialogText.setTextAsIs(string.Format(Core.locale.get(text), Core.userProfile.getCurrentPlayerName()));

			// Stops a slide that may still be running before the box is moved again.
			destroyTextBoxTween();

			if(useTween)
			{
				// Slides to x -6.13 over 0.4 and keeps y and z; the tween is rewound before the
				// engine gets it.
				myTextBoxTween = tween.TweenEffects.moveEffect(myTextBoxGameObject, new UnityEngine.Vector3(rightBoxX, myTextBox.transform.position.y, myTextBox.transform.position.z), false, 0.4f);
				myTextBoxTween.rewind();
				tween.TweenEngine.addTween(myTextBoxTween);
			}
			else
			{
				// Without a tween, the box jumps straight to the same x.
				myTextBox.transform.position = myTextBox.transform.position.SetX(rightBoxX);
			}

			myTextBox.setActive(true);
		}

		public void setRightCharacterText(string text, bool useTween)
		{
			myDialogText.setTextAsIs(string.Format(Core.locale.get(text), Core.userProfile.getCurrentPlayerName()));

			destroyTextBoxTween();

			if(useTween)
			{
				// Same as the left-character case, but the target x is -4.25.
				myTextBoxTween = tween.TweenEffects.moveEffect(myTextBoxGameObject, new UnityEngine.Vector3(leftBoxX, myTextBox.transform.position.y, myTextBox.transform.position.z), false, 0.4f);
				myTextBoxTween.rewind();
				tween.TweenEngine.addTween(myTextBoxTween);
			}
			else
			{
				myTextBox.transform.position = myTextBox.transform.position.SetX(leftBoxX);
			}

			myTextBox.setActive(true);
		}

		public void setTextBoxActive(bool isActive)
		{
			myTextBox.setActive(isActive);
		}
		#endregion

	}
}
