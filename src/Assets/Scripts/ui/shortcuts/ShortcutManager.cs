/*
 * Maps key presses to named actions. Key combinations are recorded for each action name, first
 * from the default config file and then from the custom one, as strings such as 'Ctrl+Shift+S'.
 * registerShortcutAction then turns every recorded combination of an action into a Shortcut,
 * stored in myShortcutsTable by modifier group and key code. A key-down listener runs the enabled
 * shortcuts for the current modifiers and key, and keeps the repeatable ones in myRepeatable. A
 * key-up listener drops those whose stop() reports they are done, and an action gets shortcuts
 * only for combinations recorded before its registerShortcutAction call.
 */
using ni.algo.collection;
using ni.events;
using ni.serialization;
using ni.utils.str;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ni.ui.shortcuts
{
  /// <summary>
  /// Класс, который определяет горячие клавиши для игры.
  /// </summary>
  public class ShortcutManager
  {
    #region UI public methods
    public ShortcutManager()
    {
      // Combinations are loaded before any listener runs, so a registerShortcutAction call made
      // after construction finds them.
      loadShortcuts();
      Core.eventRouter.registerListener<KeyDownEvent>(evt =>
      {
        // The group is a 3-bit index built from the live modifier state; for example, Ctrl and
        // Shift held gives 4 + 1 = 5, the same value calculateGroup returns for 'Ctrl+Shift+S'.
        int group = calculateGroup(Core.windowManager.isAnyControlPressed(),
          Core.windowManager.isAnyAltPressed(),
          Core.windowManager.isAnyShiftPressed());
        // A group or key with no shortcut added yet has no table, hence the null checks at both
        // levels.
        AutoArray<AutoArray<Shortcut>> table1 = myShortcutsTable[group];
        if (table1 != null)
        {
          AutoArray<Shortcut> table = table1[(int)evt.myKeyCode];
          if (table != null)
          {
            for (int i = 0; i < table.size(); i++)
            {
              Shortcut shortcut = table[i];
              if (shortcut != null)
              {
                if (shortcut.isEnabled())
                {
                  shortcut.doAction();
                  // Each key-down adds a repeatable shortcut again, so the same shortcut can
                  // appear several times in myRepeatable.
                  if (shortcut.Repeatable)
                  {
                    myRepeatable.Add(shortcut);
                  }
                }
              }
            }
          }
        }
      }, false);
      Core.eventRouter.registerListener<KeyUpEvent>(evt =>
      {
        // Any key release asks every repeating shortcut to stop, and only those whose stop()
        // returns true are dropped; walking backwards keeps RemoveAt from skipping entries.
        for (int i = myRepeatable.Count - 1; i >= 0; i--)
        {
          if (myRepeatable[i].stop())
          {
            myRepeatable.RemoveAt(i);
          }
        }
      }, false);
    }

    public void loadShortcuts()
    {
      JsonSerializer shortcutsJson = JsonSerializer.createFromTextFile(Str.create("Config/shortcuts"), false);

      // Custom entries are appended after the defaults, so an action named in both files keeps the
      // combinations from both.
      registerShortcuts(shortcutsJson);

      shortcutsJson = JsonSerializer.createFromTextFile(Str.create("Config/customshortcuts"), false);
      registerShortcuts(shortcutsJson);
    }

    private void registerShortcuts(JsonSerializer json)
    {
      // A missing or invalid file adds nothing.
      if (json != null && json.validate())
      {
        JsonSerializer.Array shortcutsArray = json.getArray("shortcuts");
        for (int i = 0; i < shortcutsArray.size(); i++)
        {
          JsonSerializer shortcutJson = shortcutsArray.getItem(i);
          // One entry may list several combinations separated by ';', and each is recorded
          // separately for the same action.
          registerShortcutCombination(shortcutJson.getString("shortcut", string.Empty).Split(';'),
              shortcutJson.getStr("shortcutAction"));
        }
      }
    }
    #endregion

    #region helper methods.
    public void unRegisterShortcutAction(Str shortcutAction)
    {
      List<Str> shortcutCombos;
      myShortcutsCommands.TryGetValue(shortcutAction, out shortcutCombos);
      if (shortcutCombos != null)
      {
        for (int i = 0; i < shortcutCombos.Count; i++)
        {
          Str shortcut = shortcutCombos[i];
          AutoArray<AutoArray<Shortcut>> shortcuts =
              myShortcutsTable[calculateGroup(shortcut)];
          AutoArray<Shortcut> shortcutsByKeyCode = shortcuts[(int)getKeyCode(shortcut)];
          // Only the Shortcut objects are removed; the combinations stay in myShortcutsCommands,
          // so a later registerShortcutAction with the same name rebuilds them. The loop runs
          // backwards so removal does not skip items.
          for (int j = shortcutsByKeyCode.size() - 1; j >= 0; j--)
          {
            if (shortcutsByKeyCode[j].ActionName.Equals(shortcutAction))
            {
              shortcutsByKeyCode.removeByIndex(j);
            }
          }
        }
      }
    }

    public void addShortcut(Shortcut shortcut)
    {
      // The group and key tables are created on first use.
      AutoArray<AutoArray<Shortcut>> table1 = myShortcutsTable[shortcut.Group];
      if (table1 == null)
      {
        table1 = new AutoArray<AutoArray<Shortcut>>(8);
        myShortcutsTable[shortcut.Group] = table1;
      }

      AutoArray<Shortcut> table2 = table1[(int)shortcut.KeyCode];
      if (table2 == null)
      {
        table2 = new AutoArray<Shortcut>(8);
        table1[(int)shortcut.KeyCode] = table2;
      }

      table2.add(shortcut);
    }

    public void registerShortcutCombination(KeyCode keyCode, Str shortcutActionName)
    {
      List<Str> shortcutCombos;
      myShortcutsCommands.TryGetValue(shortcutActionName, out shortcutCombos);
      if (shortcutCombos == null)
      {
        shortcutCombos = new List<Str>();
        myShortcutsCommands.Add(shortcutActionName, shortcutCombos);
      }
      // Only the key name is stored, with no modifier, so the shortcut lands in group 0.
      shortcutCombos.Add(Str.create(keyCode.ToString()));
    }

    public void registerShortcutCombination(string[] shortcuts, Str shortcutActionName)
    {
      List<Str> shortcutCombos;
      myShortcutsCommands.TryGetValue(shortcutActionName, out shortcutCombos);
      if (shortcutCombos == null)
      {
        shortcutCombos = new List<Str>();
        myShortcutsCommands.Add(shortcutActionName, shortcutCombos);
      }
      for (int i = 0; i < shortcuts.Length; i++)
      {
        shortcutCombos.Add(Str.create(shortcuts[i]));
      }
    }

    /// <summary>
    /// Creates one Shortcut for each recorded combination, and adds nothing if none is recorded.
    /// Calling it twice for the same action adds a second copy of each.
    /// </summary>
    public void registerShortcutAction(Str shortcutAction, ni.async.VoidDelegate actionDelegate,
        ni.async.BoolDelegate enabledDelegate = null, bool repeatable = false)
    {
      List<Str> shortcuts;
      myShortcutsCommands.TryGetValue(shortcutAction, out shortcuts);
      if (shortcuts != null)
      {
        for (int i = 0; i < shortcuts.Count; i++)
        {
          Str shortcut = shortcuts[i];
          addShortcut(new Shortcut(shortcut, shortcutAction, actionDelegate, enabledDelegate, repeatable));
        }
      }
    }

    public static KeyCode getKeyCode(Str str)
    {
      string[] strings = str.String.Split('+');
      // The last '+'-separated part is parsed as a KeyCode name; for example, 'Ctrl+Shift+S' gives
      // KeyCode.S.
      return (KeyCode)Enum.Parse(typeof(KeyCode), strings[strings.Length - 1]);
    }

    public static int calculateGroup(Str str)
    {
      string[] strings = str.String.Split('+');
      // Modifiers count only when a whole part is exactly 'Ctrl', 'Alt' or 'Shift'.
      return calculateGroup(strings.IndexOf("Ctrl") != -1, strings.IndexOf("Alt") != -1, strings.IndexOf("Shift") != -1);
    }

    public static int calculateGroup(bool ctrl, bool alt, bool shift)
    {
      // Ctrl, Alt and Shift act as the bits 4, 2 and 1, so results run from 0 to 7, one for each
      // slot of myShortcutsTable.
      return (ctrl ? 4 : 0) + (alt ? 2 : 0) + (shift ? 1 : 0);
    }
    #endregion

    /// <summary>
    /// Indexed first by modifier group, then by the int value of the KeyCode; the inner tables stay
    /// null until addShortcut fills them.
    /// </summary>
    private AutoArray<AutoArray<Shortcut>>[] myShortcutsTable = new AutoArray<AutoArray<Shortcut>>[8];

    // stores all shortcuts that repeat at the moment
    private List<Shortcut> myRepeatable = new List<Shortcut>();
    // stores shortcut combinations by action name. Combination is constructed like 'Ctrl+Alt+Shift+KeyCode'
    private Dictionary<Str, List<Str>> myShortcutsCommands =
        new Dictionary<Str, List<Str>>();
  }
}
