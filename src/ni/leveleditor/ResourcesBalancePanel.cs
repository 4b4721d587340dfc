/*
 * Level-editor panel on a translucent black background that shows each variable returned for the
 * resource name as a "name: value" line and resizes itself to fit the line count.
 */
using System.Text;
using ni.game.logic;
using ni.ui.std;
using ni.utils.calc;
using UnityEngine;

namespace ni.leveleditor
{
  public class ResourcesBalancePanel : PanelStd
  {
    private const float LineHeight = 20f;
    private const float Width = 260f;

    private TextStd myText;

    public static ResourcesBalancePanel create()
    {
      ResourcesBalancePanel panel = new ResourcesBalancePanel();
      panel._init("ResourcesBalancePanel", new Color(0f, 0f, 0f, 0.6f));
      panel.myText = UIHelper.createText("ResourcesBalanceText");
      panel.addChild(panel.myText);
      panel.refresh();
      return panel;
    }

    public void refresh()
    {
      StringBuilder balance = new StringBuilder();
      int lines = 0;
      foreach (CalcVarBase variable in Core.logicManager.getVariables(SystemStrings.str_resource))
      {
        balance.Append(variable.getName().String).Append(": ").Append(variable.getValue()).Append('\n');
        lines++;
      }
      // Trimming the last newline keeps the text at exactly the counted number of lines.
      myText.text = balance.ToString().TrimEnd('\n');
      // Each line is 20 high, with a minimum of one line, so three variables give 260 by 60 and
      // none gives 260 by 20.
      Vector2 size = new Vector2(Width, LineHeight * Mathf.Max(lines, 1));
      setRectTransform(Vector2.zero, size);
      myText.setRectTransform(Vector2.zero, size);
    }
  }
}
