/*
 * Carries the actions a ControlScanned event reports; Reinit passes its live list here.
 */
using System;
using System.Collections.Generic;

namespace Global.HotKeys
{
    public class HotKeysAddedEventArgs : EventArgs
    {
        public List<HotKeyAction> Actions { get; set; }
        public HotKeysAddedEventArgs(List<HotKeyAction> actions)
        {
            Actions = actions;
        }
    }

}
