using System;

namespace Global.HotKeys
{
    /// <summary>
    /// A handler sets Handled to swallow the key message that changed the list.
    /// </summary>
    public class AllKeyListChangedEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }
}
