/*
 * Panel for a multiple selection whose flip buttons do no flipping themselves. Each button fires a
 * synthetic key-down event through the event router: Home for X, End for Y. Whatever handles those
 * keys does the flip.
 */
using ni.game.based;
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;

namespace ni.leveleditor
{
	public class MultipleSelectedObjectsPanel : EditorPropertiesPanel
	{
		private static readonly Str strEditorMultipleSelectedObjectsPanelPath = Str.create(@"Data/Windows/EditorMultipleSelectedObjectsPanel");


		private NIButton myFlipXButton;
		private NIButton myFlipYButton;


		public MultipleSelectedObjectsPanel()
		{
		}


		override protected void onCreated()
		{
			myPanel = Core.windowManager.createAsControl<UIWindowBaseObject>(myComponentPanelName);
			myPanel.loadFromFile(strEditorMultipleSelectedObjectsPanelPath);

			addChild(myPanel);

			// Кнопка flipX
			myFlipXButton = getChildByName<NIButton>("FlipXButton");
			// Either button may be missing from the loaded layout; only buttons that are found get
			// a listener.
			if (myFlipXButton != null)
			{
				myFlipXButton.addListener((NIButtonBase btn) => 
					{ 
						Core.eventRouter.fireEvent(new KeyDownEvent(UnityEngine.KeyCode.Home));
					});
			}

			// Кнопка flipY
			myFlipYButton = getChildByName<NIButton>("FlipYButton");
			if (myFlipYButton != null)
			{
				myFlipYButton.addListener((NIButtonBase btn) => 
					{ 
						Core.eventRouter.fireEvent(new KeyDownEvent(UnityEngine.KeyCode.End));
					});
			}
		}
	}
}
