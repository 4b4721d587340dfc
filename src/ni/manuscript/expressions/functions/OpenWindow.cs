/*
 * Opens a window whose name comes from the first script variable, using the second variable to
 * choose the window type. System, Form, HUD and Tooltip map to their matching types; any other
 * value, including an empty one, opens the window as a Popup.
 */
using ni.ui;
using ni.utils.str;

namespace ni.manuscript.expressions.functions
{
	public class OpenWindow : BinaryFunctionExpression
	{
		public OpenWindow()
			: base("openWindow")
		{
		}

		public override IManuscriptExpression create()
		{
			return new OpenWindow();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			VarExpression var = script.getVar(myVar1);
			VarExpression var2 = script.getVar(myVar2);
			WindowType type = WindowType.Popup;
			switch (var2.getValue())
			{
			case "System":
				type = WindowType.System;
				break;
			case "Form":
				type = WindowType.Form;
				break;
			case "HUD":
				type = WindowType.HUD;
				break;
			case "Tooltip":
				type = WindowType.Tooltip;
				break;
			}
			Core.windowManager.openWindow<UIWindowBaseObject>(Str.create(var.getValue()), type);
			return true;
		}
	}
}
