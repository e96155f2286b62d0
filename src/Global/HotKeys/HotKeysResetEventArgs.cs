/*
 * Carries key texts before and after a reset, matched by index; SetToDefault clears both lists
 * after its handlers return.
 */
using System;
using System.Collections.Generic;

namespace Global.HotKeys
{
    public class HotKeysResetEventArgs : EventArgs
    {
        public List<string> OldHotKeys { get; set; }
        public List<string> NewHotKeys { get; set; }
        public HotKeysResetEventArgs(List<string> oldHotKeys, List<string> newHotKeys)
        {
            OldHotKeys = oldHotKeys;
            NewHotKeys = newHotKeys;
        }
    }
}
