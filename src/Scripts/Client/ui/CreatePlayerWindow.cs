/*
 * Lets the user type a new player name, checks it, and on the create button adds a user profile,
 * switches to it and closes. One check, getInputError, feeds three paths: the create button, the
 * queued job that switches the correct and incorrect field markers through
 * displayInputCorrectness, and the error text shown by setErrorText, which a later job clears. The
 * child objects are looked up by name in onCreated, and the other private methods read those
 * fields.
 */
using System.Linq;
using ni.game.based;
using ni.utils.str;

namespace ni.ui
{
	public class CreatePlayerWindow : UIWindowBase
	{
		private static readonly Str NEW_PLAYER_NAME = Str.create("%NEW_PLAYER_NAME%");
		private static readonly Str PLAYER_ALREADY_EXISTS = Str.create("%PLAYER_ALREADY_EXISTS%");

		private game.based.ui.InputFieldObject myUserNameInputField;
		private game.based.text.TextObject myErrorText;
		/// <summary>
		/// Pending job that blanks the error text, kept so that a newer error can cancel it first.
		/// </summary>
		private async.FunctionJob myCancelShowErrorTextJob;
		private MeshAnimatorObject myCorrectFieldL;
		private MeshAnimatorObject myCorrectFieldR;
		private MeshAnimatorObject myIncorrectFieldL;
		private MeshAnimatorObject myIncorrectFieldR;
		private async.FunctionJob myDisplayInputCorrectnessJob;

		/// <summary>
		/// Runs after the new profile is created and selected, just before the window is destroyed;
		/// the back button destroys the window without running it.
		/// </summary>
		private async.VoidDelegate myClosedDelegate;

		public CreatePlayerWindow()
		{
		}

		public void setClosedDelegate(async.VoidDelegate closedDelegate)
		{
			this.myClosedDelegate = closedDelegate;
		}

		protected override void onCreated()
		{
			base.onCreated();

			myUserNameInputField = getChildByName<game.based.ui.InputFieldObject>("UserNameInputField");
			// The field starts with the localized default name, which is then validated like any
			// typed text.
			myUserNameInputField.setText(Core.locale.get(NEW_PLAYER_NAME));
			myCorrectFieldL = getChildByName<MeshAnimatorObject>("correctFieldL");
			myCorrectFieldR = getChildByName<MeshAnimatorObject>("correctFieldR");
			myIncorrectFieldL = getChildByName<MeshAnimatorObject>("incorrectFieldL");
			myIncorrectFieldR = getChildByName<MeshAnimatorObject>("incorrectFieldR");

			myErrorText = getChildByName<game.based.text.TextObject>("TEXT_INCORRECT_ENTER");
			if(myErrorText != null)
			{
				myErrorText.setText(string.Empty);
			}

			// getInputError checks the same limit.
			myUserNameInputField.setCharacterLimit(SystemConstants.MaxPlayerNameLength);
			myUserNameInputField.setOnValueChangedDelegate(delegate()
			{
			});

			game.based.ui.NIButtonMesh button = getChildByName<game.based.ui.NIButtonMesh>("CreatePlayer_button");
			if(button != null)
			{
				button.addListener(delegate(game.based.ui.NIButtonBaseMesh btn)
				{
					string error = getInputError();
					if(error == string.Empty)
					{
						string userName = myUserNameInputField.getText();

						// A false result is shown as the name already existing, with the name
						// filling {0} of the localized message.
						if(Core.userProfile.createUserProfile(userName))
					    {
					        // Selects the last player index: with three players after creation,
					        // index 2.
					        Core.userProfile.changePlayer(Core.userProfile.getPlayersCount() - 1);

					        if(myClosedDelegate != null)
					        {
					            myClosedDelegate();
					        }

					        destroy();
					    }
					    else
					    {
							setErrorText(string.Format(Core.locale.get(PLAYER_ALREADY_EXISTS), userName));
						}
					}
					else
					{
						setErrorText(error);
					}
				});
			}

			// The job calls displayInputCorrectness, so the markers can follow the input without a
			// button press.
			myDisplayInputCorrectnessJob = Core.jobProcessor.queueJob(200, delegate
			{
				displayInputCorrectness();
			}, "DisplayInputCorrectnessJob", true);

			// The job is cancelled on destroy so that it stops calling displayInputCorrectness on
			// a destroyed window.
			this.addDestroyHandler(delegate
			{
				if(myDisplayInputCorrectnessJob != null)
				{
					Core.jobProcessor.cancelJob(this.myDisplayInputCorrectnessJob);
				}
			});

			button = getChildByName<game.based.ui.NIButtonMesh>("Back_button");
			if(button != null)
			{
				button.addListener(delegate(game.based.ui.NIButtonBaseMesh btn)
				{
					destroy();
				});
			}
		}

		/// <summary>
		/// Shows the correct pair and hides the incorrect pair when getInputError returns
		/// string.Empty, and does the reverse otherwise; any marker not found in onCreated is
		/// skipped.
		/// </summary>
		private void displayInputCorrectness()
		{
			if(getInputError() == string.Empty)
			{
				if(myIncorrectFieldL != null)
				{
					myIncorrectFieldL.setActive(false);
				}
				if(myIncorrectFieldR != null)
				{
					myIncorrectFieldR.setActive(false);
				}
				if(myCorrectFieldL != null)
				{
					myCorrectFieldL.setActive(true);
				}
				if(myCorrectFieldR != null)
				{
					myCorrectFieldR.setActive(true);
				}
			}
			else
			{
				if(myIncorrectFieldL != null)
				{
					myIncorrectFieldL.setActive(true);
				}
				if(myIncorrectFieldR != null)
				{
					myIncorrectFieldR.setActive(true);
				}
				if(myCorrectFieldL != null)
				{
					myCorrectFieldL.setActive(false);
				}
				if(myCorrectFieldR != null)
				{
					myCorrectFieldR.setActive(false);
				}
			}
		}

		/// <summary>
		/// Returns the first rule broken, in order: empty, only whitespace, too long, bad
		/// characters. It returns string.Empty when the name is valid, and callers compare against
		/// that value.
		/// </summary>
		private string getInputError()
		{
			string text = myUserNameInputField.getText();

			if(string.IsNullOrEmpty(text))
			{
				return "%EMPTY_PLAYER_NAME%";
			}
			else if(text.Trim().Length == 0)
			{
				return "%NAME_CANT_CONSIST_ONLY_SPACES%";
			}
			else if(text.Length > SystemConstants.MaxPlayerNameLength)
			{
				return "%LONG_PLAYER_NAME%";
			}
			else if(text.Length > SystemConstants.MaxPlayerNameLength)
			{
				return "%LONG_PLAYER_NAME%";
			}
			else if(!text.All(char.IsLetterOrDigit) || !text.All(myUserNameInputField.isCharExistsInFont))
			{
				return "%NAME_MUST_CONSIST_ONLY_LETTERS_AND_NUMBERS%";
			}

			return string.Empty;
		}

		private void setErrorText(string text)
		{
			// Cancelling the old job keeps an earlier timer from blanking the new message too
			// soon.
			if(myCancelShowErrorTextJob != null)
			{
				Core.jobProcessor.cancelJob(myCancelShowErrorTextJob);
			}

			if(myErrorText != null)
			{
				myErrorText.setText(text);

				// Each message is blanked by a job queued with 2000, counted from the latest
				// setErrorText call.
				myCancelShowErrorTextJob = Core.jobProcessor.queueJob(2000, delegate
				{
					myErrorText.setText(string.Empty);
				}, "CancelShowErrorTextJob");
			}
		}
	}
}
