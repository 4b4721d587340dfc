/*
 * Message window with head and info texts. Its OK button runs the closed delegate, if one is set,
 * and then destroys the window.
 */
using ni.@async;
using ni.game.based;
using ni.utils.str;

namespace ni.ui
{
	public class InfoWindow : UIWindowBase
	{
		private VoidDelegate myClosedDelegate;

		public InfoWindow()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();

			game.based.ui.NIButtonMesh button = getChildByName<game.based.ui.NIButtonMesh>("OK_button");
			if(button != null)
			{
				button.addListener(delegate(game.based.ui.NIButtonBaseMesh btn)
				{
					if(myClosedDelegate != null)
					{
						myClosedDelegate();
					}

					destroy();
				});
			}
		}

		/// <summary>
		/// Both setters write to a child by name and pass string.Empty as the third setText
		/// argument.
		/// </summary>
		public void setHeadText(string text)
		{
			setText("headText", text, string.Empty);
		}

		public void setInfoText(string text)
		{
			setText("infoText", text, string.Empty);
		}

		public void setClosedDelegate(VoidDelegate closedDelegate)
		{
			this.myClosedDelegate = closedDelegate;
		}
	}
}
