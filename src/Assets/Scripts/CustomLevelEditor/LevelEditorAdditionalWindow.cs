/*
 * Gives the level editor's side windows their shared behaviour: tab buttons, a copy button and
 * horizontal dragging. On creation it looks up each button by child name and wires it only if it
 * is present. The three tab buttons set the main window's additional-window type and then call its
 * setupAdditionalWindow. The copy button puts the title text on the system clipboard. Dragging
 * moves the window to the mouse's world X, kept between the camera's left and right edges, and
 * stores that X in the level editor config.
 */
using UnityEngine;
using ni.camera;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.utils.str;
using ni.utils.math;

namespace ni.leveleditor
{
	public class LevelEditorAdditionalWindow : EditorComponentsWindow
	{
		protected override void onCreated()
		{
			base.onCreated();
			NIButton propertiesButton = getChildByName<NIButton>("PropertiesButton");
			if(propertiesButton != null) {
				propertiesButton.addListener(new NIButtonBase.onButtonPressed((NIButtonBase btn) => {
					CheatManager.getLevelEditor().levelEditorMainWindow.setAdditionalWindowType(AdditionalWindowType.PROPERTIES);
					CheatManager.getLevelEditor().levelEditorMainWindow.setupAdditionalWindow();
				}));
			}

			NIButton globalsButton = getChildByName<NIButton>("GlobalsButton");
			if(globalsButton != null) {
				globalsButton.addListener(new NIButtonBase.onButtonPressed((NIButtonBase btn) => {
					CheatManager.getLevelEditor().levelEditorMainWindow.setAdditionalWindowType(AdditionalWindowType.GLOBALS);
					CheatManager.getLevelEditor().levelEditorMainWindow.setupAdditionalWindow();
				}));
			}

			NIButton layersButton = getChildByName<NIButton>("LayersButton");
			if(layersButton != null) {
				layersButton.addListener(new NIButtonBase.onButtonPressed((NIButtonBase btn) => {
					CheatManager.getLevelEditor().levelEditorMainWindow.setAdditionalWindowType(AdditionalWindowType.LAYERS);
					CheatManager.getLevelEditor().levelEditorMainWindow.setupAdditionalWindow();
				}));
			}

			NIButton copyButton = getChildByName<NIButton>("CopyToClipboardButton");
			if(copyButton != null) {
				copyButton.addListener(new NIButtonBase.onButtonPressed((NIButtonBase btn) => {
					// The title is looked up when the button is pressed, not at creation, so the
					// copied text is whatever the title shows at that moment.
					TextObjectTMP titleText = getChildByName<TextObjectTMP>("TitleText");
					if(titleText != null) {
						GUIUtility.systemCopyBuffer = titleText.getText();
					}
				}));
			}
		}

		protected override void onDrag(Vector3 delta, Vector3 mouse)
		{
			// Only X follows the mouse; the window's Y and Z stay as they are. For example, a
			// mouse beyond the right edge snaps to the X of the camera's top-right point.
			float mouseX = Core.mainCamera.ScreenToWorldPoint(mouse).x;
			if (mouseX > CameraUtils.getRightTopPoint().x) mouseX = CameraUtils.getRightTopPoint().x;
			else if (mouseX < CameraUtils.getLeftTopPoint().x) mouseX = CameraUtils.getLeftTopPoint().x;
			transform.position = transform.position.SetX(mouseX);
			// setFloat autosaves by default, so every drag callback writes the whole config file
			// back to disk.
			LevelEditorConfig.setFloat("AdditionalWindowPositionX", mouseX);
		}
	}
}
