/*
 * Shared debug menu state: main-menu entries pair a label function with a click action, console
 * functions sit in a string-keyed dictionary, and console log lines accumulate in a list.
 */
using System;
using System.Collections.Generic;
using DALVERO.Core.UI.Internal;

namespace DALVERO.Core.UI
{
  public class DebugMenuData
  {
    public List<KeyValuePair<Func<String>, Action>> mainMenuButtons = new List<KeyValuePair<Func<String>, Action>>();

    public Dictionary<String, DebugMenuConsoleFunction> consoleFunctions = new Dictionary<String, DebugMenuConsoleFunction>();

    public List<String> consoleLog = new List<String>();
  }
}
