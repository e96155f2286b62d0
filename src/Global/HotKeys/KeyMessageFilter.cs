/*
 * Tracks which keys are held by watching key-down and key-up messages before they reach their
 * window, in three lists: all held keys, the six Shift, Ctrl and Alt keys, and all other keys.
 * Each key newly pressed or released raises AllKeyListChanged, and a handler that sets Handled
 * makes the filter swallow that message. Any exception is ignored and the message passes on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Input;

namespace Global.HotKeys
{
    public class KeyMessageFilter : IMessageFilter
    {
        #region Private static fields

        /// <summary>
        /// The SYS variants arrive when Alt is held or F10 is pressed, so both pairs are treated
        /// alike.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_KEYUP = 0x0101;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_SYSKEYUP = 0x0105;

        #endregion

        #region Private fields

        /// <summary>
        /// Adds skip keys already present, so none of the lists holds a duplicate.
        /// </summary>
        private readonly List<Key> _modifierList = new List<Key>();
        private readonly List<Key> _keyList = new List<Key>();
        private readonly List<Key> _allKeyList = new List<Key>();

        #endregion

        #region Public properties

        public List<Key> ModifierKeys
        {
            get
            {
                return _modifierList;
            }
        }

        public List<Key> PressedKeys
        {
            get
            {
                return _keyList;
            }
        }

        public List<Key> AllPressedKeys
        {
            get
            {
                return _allKeyList;
            }
        }

        #endregion

        #region Public events

        public event EventHandler<AllKeyListChangedEventArgs> AllKeyListChanged;

        #endregion

        #region IMessageFilter implementation

        public bool PreFilterMessage(ref Message m)
        {
            try
            {
                // Runs for every message, not only key messages; a WParam outside the int range
                // would make the cast to int throw on 64-bit, so such messages are passed through
                // untouched.
                if ((long)m.WParam >= Int32.MaxValue || (long)m.WParam <= Int32.MinValue)
                {
                    return false;
                }
                Key key = KeyInterop.KeyFromVirtualKey((int)m.WParam); //Преобразование
                bool allKeyListChanged = false;
                if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN) // Если нажата
                {
                    // Auto-repeat sends more key-downs for a held key; these find it listed and
                    // raise no event.
                    if (!_allKeyList.Contains(key))
                    {
                        _allKeyList.Add(key); // Добавляем
                        allKeyListChanged = true;
                    }
                    if (key == Key.LeftShift ||
                        key == Key.RightShift ||
                        key == Key.LeftCtrl ||
                        key == Key.RightCtrl ||
                        key == Key.LeftAlt ||
                        key == Key.RightAlt) // Если модификатор
                    {
                        if (!_modifierList.Contains(key))
                        {
                            _modifierList.Add(key); // Добавляем
                        }
                    }
                    else
                    {
                        if (!_keyList.Contains(key))
                        {
                            _keyList.Add(key); // Добавляем
                        }
                    }
                }
                if (m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP) // Если отпущена
                {
                    // Marked as changed even when the key was never listed, such as one pressed
                    // before the window had focus, so every release raises the event.
                    _allKeyList.Remove(key); // Удаляем
                    allKeyListChanged = true;
                    if (key == Key.LeftShift ||
                        key == Key.RightShift ||
                        key == Key.LeftCtrl ||
                        key == Key.RightCtrl ||
                        key == Key.LeftAlt ||
                        key == Key.RightAlt) // Если модификатор
                    {
                        _modifierList.Remove(key); // Удаляем модификатор
                    }
                    else
                    {
                        _keyList.Remove(key); // Удаляем клавишу
                    }
                }
                // Returning true swallows the message, only when the list changed and a handler
                // set Handled.
                if (allKeyListChanged && OnAllKeyListChanged()) // Если список изменился, возбуждаем событие
                {
                    return true;
                }
            }
            catch (Exception)
            {
                //ignore
            }
            return false;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Copies the delegate before invoking it and returns Handled as the last handler left it.
        /// </summary>
        protected virtual bool OnAllKeyListChanged()
        {
            var args = new AllKeyListChangedEventArgs();
            EventHandler<AllKeyListChangedEventArgs> tmp = AllKeyListChanged;
            tmp?.Invoke(this, args);
            return args.Handled;
        }

        #endregion
    }
}
