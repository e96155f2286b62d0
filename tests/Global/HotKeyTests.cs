/*
 * Tests the hot-key layer with xUnit. One test takes a HotKeyManager through scanning a
 * BarManager's items, checking combinations, rebinding, resetting to defaults, and saving to and
 * loading from a temporary file. The other test sends raw key-down and key-up messages to
 * KeyMessageFilter and checks which held keys it reports. Each test instance owns one temporary
 * file, which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using DevExpress.XtraBars;
using Global.HotKeys;
using Xunit;

namespace GlobalTests
{
    public class HotKeyTests : IDisposable
    {
        private class FreshHotKeyManager : HotKeyManager
        {
        }

        /// <summary>
        /// GetTempFileName creates the empty file at once; xUnit builds a new instance for each
        /// test, so each test gets its own file.
        /// </summary>
        private readonly string _file = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(_file);
        }

        private static BarItem Item(BarManager bar, string caption, Keys keys)
        {
            var item = new BarItem { Caption = caption, Description = "", ItemShortcut = new BarShortcut(keys) };
            bar.Items.Add(item);
            return item;
        }

        /// <summary>
        /// Expected values come from BarShortcut.ToString, so the asserts compare against the text
        /// BarShortcut itself produces rather than a fixed string.
        /// </summary>
        private static string Shortcut(Keys keys)
        {
            return new BarShortcut(keys).ToString();
        }

        // Scan a BarManager, validate combinations, change one, reset to default, save and load the XML.
        [Fact]
        public void HotKeyManager_ScansValidatesChangesResetsSavesAndLoads()
        {
            var bar = new BarManager();
            var save = Item(bar, "Save\nfile", Keys.Control | Keys.S);
            var open = Item(bar, "Open", Keys.Control | Keys.O);
            // The scan leaves out an item with Keys.None, as the asserted caption list holds only
            // Savefile and Open.
            Item(bar, "Plain", Keys.None);
            var manager = new FreshHotKeyManager();
            List<HotKeyAction> scanned = null;
            manager.ControlScanned += (s, e) => scanned = e.Actions;

            manager.ScanControl(bar);

            // The newline inside the first caption is dropped from the scanned action's caption.
            Assert.Equal(new[] { "Savefile", "Open" }, scanned.Select(a => a.Caption));
            string message;
            // The codes asserted below are: 1 for a taken combination, with the holder's caption
            // in message; 0 for a free one; 2 for an empty string; 3 for the first step of an
            // existing chord; 4 for an unknown key name.
            Assert.Equal(1, manager.ValidateCombination(Shortcut(Keys.Control | Keys.S), out message));
            Assert.Equal("Savefile", message);
            Assert.Equal(0, manager.ValidateCombination("Ctrl+N", out message));
            Assert.Equal(2, manager.ValidateCombination("", out message));
            manager.AddActionWithTag("copy", "Copy", "Copy text");
            var copy = manager.Single(a => a.Tag == "copy");
            copy.FromString("Ctrl+F10");
            // Ctrl+F1 is free even though Ctrl+F10 is taken, so matching works on whole keys, not
            // on a text prefix.
            Assert.Equal(0, manager.ValidateCombination("Ctrl+F1", out message));
            copy.FromString("Ctrl+K, Ctrl+C");
            Assert.Equal(3, manager.ValidateCombination("Ctrl+K", out message));
            Assert.Equal(4, manager.ValidateCombination("Ctrl+NoSuchKey", out message));

            // Calling FromString on the action that holds the save item also rewrites that item's
            // ItemShortcut.
            var saveAction = manager.Single(a => a.Controls.Contains(save));
            saveAction.FromString("Ctrl+Shift+S");
            Assert.Equal(Shortcut(Keys.Control | Keys.Shift | Keys.S), save.ItemShortcut.ToString());
            List<string> oldKeys = null, newKeys = null;
            manager.HotKeysResetToDefault += (s, e) =>
            {
                oldKeys = e.OldHotKeys.ToList();
                newKeys = e.NewHotKeys.ToList();
            };
            manager.SetToDefault();
            Assert.Equal(Shortcut(Keys.Control | Keys.S), save.ItemShortcut.ToString());
            // Both lists follow action order: save, open, copy. Copy was added without a shortcut,
            // so its default is the empty string.
            Assert.Equal(new[] { "Ctrl+Shift+S", "Ctrl+O", "Ctrl+K, Ctrl+C" }, oldKeys);
            Assert.Equal(new[] { "Ctrl+S", "Ctrl+O", "" }, newKeys);

            saveAction.FromString("Ctrl+Shift+S");
            copy.FromString("Ctrl+K, Ctrl+C");
            manager.SaveSettings(_file);
            var loaded = new FreshHotKeyManager();
            loaded.LoadSettings(_file);
            // Loading into a fresh manager, before any scan, restores each action with the same
            // text.
            Assert.Equal(manager.Select(a => a.ToString()), loaded.Select(a => a.ToString()));
            loaded.ScanControl(bar);
            Assert.Equal(Shortcut(Keys.Control | Keys.Shift | Keys.S), loaded.FindShortcut(save).ToString());
            Assert.Equal(Shortcut(Keys.Control | Keys.O), loaded.FindShortcut(open).ToString());
            var copyItem = Item(new BarManager(), "Copy", Keys.None);
            // Keys.K is 0x4B and Keys.C is 0x43, so their OR is 0x4B and the expected value is
            // Ctrl+K, the chord's first step, as Ctrl+A is below.
            Assert.Equal(Shortcut(Keys.Control | Keys.K | Keys.C), loaded.FindShortcut("copy", copyItem).ToString());
            loaded.Single(a => a.Tag == "copy").FromString("Ctrl+A, Ctrl+B");
            Assert.Equal(Shortcut(Keys.Control | Keys.A), loaded.FindShortcut("copy", copyItem).ToString());
        }

        // The filter keeps modifiers and other keys apart while they are held, and a handler may swallow the message.
        [Fact]
        public void KeyMessageFilter_TracksHeldKeys()
        {
            const int WM_KEYDOWN = 0x0100, WM_KEYUP = 0x0101;
            var filter = new KeyMessageFilter();
            var swallow = false;
            filter.AllKeyListChanged += (s, e) => e.Handled = swallow;
            // wParam carries the virtual-key code, and the result says whether the filter swallows
            // the message, which follows the handler's Handled.
            Func<int, int, bool> send = (msg, vk) =>
            {
                var m = Message.Create(IntPtr.Zero, msg, (IntPtr)vk, IntPtr.Zero);
                return filter.PreFilterMessage(ref m);
            };

            // With swallow still false, the Shift press passes through; code 0x10 is then listed
            // as LeftShift and 0x41 as A.
            Assert.False(send(WM_KEYDOWN, 0x10));
            swallow = true;
            Assert.True(send(WM_KEYDOWN, 0x41));
            Assert.Equal("LeftShift A", string.Join(" ", filter.AllPressedKeys));
            Assert.Equal(Key.LeftShift, filter.ModifierKeys.Single());
            Assert.Equal(Key.A, filter.PressedKeys.Single());

            // Releasing Shift removes only that key, leaving A held.
            Assert.True(send(WM_KEYUP, 0x10));
            Assert.Equal(Key.A, filter.AllPressedKeys.Single());
            Assert.Empty(filter.ModifierKeys);
        }
    }
}
