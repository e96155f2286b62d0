using System;

namespace Global.HotKeys
{
    /// <summary>
    /// The action whose combination was just set.
    /// </summary>
    public class HotKeyChangedEventArgs : EventArgs
    {
        public HotKeyAction Action { get; set; }
        public HotKeyChangedEventArgs(HotKeyAction action)
        {
            Action = action;
        }
    }
}
