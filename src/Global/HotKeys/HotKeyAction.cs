using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;

namespace Global.HotKeys
{
    /// <summary>
    /// One hot-key combination and the bar items bound to it. Text form: the modifiers before each
    /// key, keys separated by ", ", e.g. "Ctrl+K, Ctrl+C".
    /// </summary>
    public class HotKeyAction
    {
        private Keys[] _keyCombination = new Keys[0];

        public List<BarItem> Controls { get; } = new List<BarItem>();

        public string Tag { get; set; }

        public string Caption { get; set; }

        public string Description { get; set; }

        public string DefaultHotKey { get; set; }

        public Keys[] KeyCombination
        {
            get { return _keyCombination; }
        }

        public bool AltPressed { get; private set; }

        public bool CtrlPressed { get; private set; }

        public bool ShiftPressed { get; private set; }

        /// <summary>
        /// Raised whenever FromString sets the combination.
        /// </summary>
        public event EventHandler<HotKeyChangedEventArgs> HotKeyChanged;

        /// <summary>
        /// Same modifiers and the same keys in the same order.
        /// </summary>
        public bool EqualsKeys(HotKeyAction other)
        {
            return other != null &&
                   AltPressed == other.AltPressed &&
                   CtrlPressed == other.CtrlPressed &&
                   ShiftPressed == other.ShiftPressed &&
                   _keyCombination.SequenceEqual(other._keyCombination);
        }

        /// <summary>
        /// Reads "Ctrl+Shift+K" or "Ctrl+K, Ctrl+C"; an empty text clears the keys. A token that is
        /// no key name throws.
        /// </summary>
        public void FromString(string input)
        {
            bool alt = false, ctrl = false, shift = false;
            var keys = new List<Keys>();
            foreach (var part in (input ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                foreach (var token in part.Split('+').Select(t => t.Trim()).Where(t => t.Length > 0))
                {
                    switch (token.ToLowerInvariant())
                    {
                        case "alt":
                            alt = true;
                            break;
                        case "ctrl":
                        case "control":
                            ctrl = true;
                            break;
                        case "shift":
                            shift = true;
                            break;
                        default:
                            keys.Add((Keys)Enum.Parse(typeof(Keys), token, true));
                            break;
                    }
                }
            }
            AltPressed = alt;
            CtrlPressed = ctrl;
            ShiftPressed = shift;
            _keyCombination = keys.ToArray();
            HotKeyChanged?.Invoke(this, new HotKeyChangedEventArgs(this));
        }

        public override string ToString()
        {
            var modifiers = (CtrlPressed ? "Ctrl+" : "") + (ShiftPressed ? "Shift+" : "") + (AltPressed ? "Alt+" : "");
            return string.Join(", ", _keyCombination.Select(k => modifiers + k));
        }

        public override bool Equals(object obj)
        {
            var other = obj as HotKeyAction;
            return EqualsKeys(other) && Tag == other.Tag && DefaultHotKey == other.DefaultHotKey;
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
    }
}
