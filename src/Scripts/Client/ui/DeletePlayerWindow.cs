/*
 * Confirmation window that deletes the player at the index given to setPlayerIndex, then sets a
 * closed delegate that changes to player 0, and then closes.
 */
using ni.game.based;
using ni.utils.str;

namespace ni.ui
{
	public class DeletePlayerWindow : ConfirmationWindowMesh
	{
		/// <summary>
		/// -1 means that no player is chosen, so the action only closes the window.
		/// </summary>
		private int myPlayerIndex = -1;

		public DeletePlayerWindow()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();

			setFirstText("%DELETE_PLAYER?%");
			setActionButtonText("%DELETE_BTN%");
			setActionDelegate(delegate()
			{
				if(myPlayerIndex >= 0)
				{
					Core.userProfile.deletePlayer(myPlayerIndex);
					setClosedDelegate(delegate
		        	{
						ni.core.BaseBootManager.tryToChangePlayer(0);
		        	});
				}

				this.closeWindow();
			});
		}

		public void setPlayerIndex(int index)
		{
			myPlayerIndex = index;
			if(index >= 0)
			{
				setSecondText(Core.userProfile.getPlayerName(index));
			}
		}

	}
}
