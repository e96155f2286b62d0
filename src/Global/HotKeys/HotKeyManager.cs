/*
 * Keeps one process-wide list of hotkey actions, fills it by scanning DevExpress bar items for
 * their shortcuts or from an XML settings file, and pushes each action's keys back to its bound
 * bar items as a BarShortcut. Construction registers a KeyMessageFilter with the WinForms message
 * loop, and the pressed-key properties read straight from it. Most public methods take one lock
 * around the action list, log and swallow any exception, and fall back to an empty shortcut or an
 * error code. ControlScanned reports actions added by a scan or by tag, and HotKeysResetToDefault
 * reports a reset; a key change on a subscribed action rewrites the shortcuts of its controls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using System.Xml;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;

namespace Global.HotKeys
{
    /// <summary>
    /// Enumerating yields the shared action list while holding the same lock the other methods use.
    /// </summary>
    public class HotKeyManager : IEnumerable<HotKeyAction>
    {
        #region Private static fields

        private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Lazy with a factory defaults to thread-safe creation, so only one manager, and one
        /// filter registration, comes from Instance.
        /// </summary>
        private static readonly Lazy<HotKeyManager> _instance = new Lazy<HotKeyManager>(() => new HotKeyManager());

        #endregion

        #region Private fields

        /// <summary>
        /// Every known action, guarded by _syncObj; the duplicate checks in AddAction and
        /// AddActionByTag rely on HotKeyAction's own equality.
        /// </summary>
        private readonly List<HotKeyAction> _actions = new List<HotKeyAction>();
        /// <summary>
        /// Feeds the key-state properties; nothing here removes it from the message loop once
        /// added.
        /// </summary>
        private readonly KeyMessageFilter _messageFilter = new KeyMessageFilter();
        /// <summary>
        /// Monitor locks are reentrant on one thread, so CompleteAction and LoadSettings can call
        /// AddAction, which locks again, without deadlock.
        /// </summary>
        private readonly object _syncObj = new object();

        #endregion

        #region Constructors

        /// <summary>
        /// Protected, so a subclass can be built besides Instance, and each such instance registers
        /// one more filter.
        /// </summary>
        protected HotKeyManager()
        {
            Application.AddMessageFilter(_messageFilter);
        }

        #endregion

        #region Static properties

        public static HotKeyManager Instance
        {
            get
            {
                return _instance.Value;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised inside the lock by scans and AddActionWithTag, so handlers run while other
        /// threads wait; Reinit raises it without the lock.
        /// </summary>
        public event EventHandler<HotKeysAddedEventArgs> ControlScanned;
        protected virtual void OnControlScanned(List<HotKeyAction> newActions)
        {
            // Copying the delegate first keeps an unsubscribe between the null check and the call
            // from causing a null reference.
            var tmp = ControlScanned;
            if (tmp != null)
            {
                tmp(this, new HotKeysAddedEventArgs(newActions));
            }
        }

        /// <summary>
        /// Raised once per SetToDefault, inside the lock; both lists are cleared right after
        /// handlers return, so a handler must copy them to keep them.
        /// </summary>
        public event EventHandler<HotKeysResetEventArgs> HotKeysResetToDefault;
        protected virtual void OnHotKeysResetToDefault(HotKeysResetEventArgs e)
        {
            var tmp = HotKeysResetToDefault;
            if (tmp != null)
            {
                tmp(this, e);
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// These getters hand out the filter's live lists, not copies, and nothing locks them while
        /// messages update them.
        /// </summary>
        public List<Key> AllPressedKeys
        {
            get
            {
                return _messageFilter.AllPressedKeys;
            }
        }

        /// <summary>
        /// Keys held down other than the six Shift, Ctrl and Alt keys.
        /// </summary>
        public List<Key> PressedKeys
        {
            get
            {
                return _messageFilter.PressedKeys;
            }
        }

        /// <summary>
        /// Only the left and right Shift, Ctrl and Alt keys held down.
        /// </summary>
        public List<Key> ModifierKeys
        {
            get
            {
                return _messageFilter.ModifierKeys;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Finds the first action that already has this item bound; an unbound item or an error
        /// gives an empty BarShortcut.
        /// </summary>
        public BarShortcut FindShortcut(BarItem control)
        {
            lock (_syncObj)
            {
                try
                {
                    HotKeyAction action = _actions.FirstOrDefault(a => a.Controls.Contains(control));
                    if (action != null)
                    {
                        return CreateShortcut(action);
                    }
                }
                catch (Exception ex)
                {
                    Log.DebugException("Error in HotKeyManager.FindShortcut", ex);
                }
                return new BarShortcut();
            }
        }

        /// <summary>
        /// Привязать контрола к горячей клавише [HotKeyManager] c помощью тэга
        /// </summary>
        /// <param name="tag">Тэг</param>
        /// <param name="control">Контрол</param>
        /// <returns>Клавиша, привязанная к тэгу, как BarShortcut</returns>
        public BarShortcut FindShortcut(string tag, BarItem control)
        {
            lock (_syncObj)
            {
                try
                {
                    // Plain string equality, so a null tag matches the first action whose Tag is
                    // null.
                    HotKeyAction action = _actions.FirstOrDefault(a => a.Tag == tag);

                    if (action != null)
                    {
                        // Binding only once keeps a later key change from updating the same item
                        // twice.
                        if (!action.Controls.Contains(control))
                        {
                            action.Controls.Add(control);
                        }
                        return CreateShortcut(action);
                    }
                }
                catch (Exception ex)
                {
                    Log.DebugException("Error in HotKeyManager.FindShortcut", ex);
                }
                return new BarShortcut();
            }
        }

        /// <summary>
        /// Unknown tags and items not bound to the action are a quiet no-op.
        /// </summary>
        public void DeleteControl(string tag, BarItem control)
        {
            lock (_syncObj)
            {
                try
                {
                    HotKeyAction action = _actions.FirstOrDefault(a => a.Tag == tag);

                    if (action != null)
                    {
                        action.Controls.Remove(control);
                    }
                }
                catch (Exception ex)
                {
                    Log.DebugException("Error in HotKeyManager.DeleteControl", ex);
                }
            }
        }

        /// <summary>
        /// Returns 4 when parsing or a lookup throws; message is set only for code 1, to the
        /// caption of the clashing action.
        /// </summary>
        public int ValidateCombination(string input, out string message) // 0 - ok, 1 - exsist, 2 - empty 3 - part
        {
            message = string.Empty;
            lock (_syncObj)
            {
                try
                {
                    HotKeyAction action = ParseString(input);
                    // Checked before emptiness, so an empty input gives 1 rather than 2 if some
                    // action already has no keys.
                    HotKeyAction findAction = _actions.FirstOrDefault(a => a.EqualsKeys(action));
                    if (findAction != null)
                    {
                        message = findAction.Caption;
                        return 1;
                    }
                    if (action.KeyCombination.Length == 0)
                    {
                        return 2;
                    }
                    // Prefix test on whole steps of the text form, e.g. "Ctrl+K" against an existing
                    // "Ctrl+K, Ctrl+C" gives 3, "Ctrl+F1" against "Ctrl+F10" does not.
                    if (_actions.Any(a => a.ToString().StartsWith(input + ",")))
                    {
                        return 3;
                    }
                    return 0;
                }
                catch (Exception ex)
                {
                    Log.DebugException("Error in HotKeyManager.ValidateCombination", ex);
                }
                return 4;
            }
        }

        /// <summary>
        /// Both overloads feed their Items collection into the same scan.
        /// </summary>
        public void ScanControl(BarManager owner)
        {
            ScanControlInternal(owner.Items);
        }

        public void ScanControl(RibbonControl owner)
        {
            ScanControlInternal(owner.Items);
        }

        /// <summary>
        /// Shaped as an EventHandler so it can be attached straight to an event; sender and args
        /// are unused. Every bound item is enabled, including ones bound by tag.
        /// </summary>
        public void EnableAllBarItems(object sender, EventArgs args)
        {
            lock (_syncObj)
            {
                try
                {
                    foreach (var action in _actions)
                    {
                        action.Controls.ForEach(c => c.Enabled = true);
                    }
                }
                catch (Exception ex)
                {
                    Log.DebugException("Error in HotKeyManager.EnableAllBarItems", ex);
                }
            }
        }

        /// <summary>
        /// Mirror of EnableAllBarItems, disabling every bound item.
        /// </summary>
        public void DisableAllBarItems(object sender, EventArgs args)
        {
            lock (_syncObj)
            {
                try
                {
                    foreach (var action in _actions)
                    {
                        action.Controls.ForEach(c => c.Enabled = false);
                    }
                }
                catch (Exception ex)
                {
                    Log.DebugException("Error in HotKeyManager.DisableAllBarItems", ex);
                }
            }
        }

        /// <summary>
        /// Stores only key text, default text and tag for each action; controls, captions and
        /// descriptions are not saved. A null default or tag is written as an empty string, which
        /// LoadSettings reads back as empty, so such an entry takes the AddAction path. Errors are
        /// logged only, so the caller cannot tell whether the file was written.
        /// </summary>
        public void SaveSettings(string path)
        {
            lock (_syncObj)
            {
                try
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    XmlElement root = xmlDocument.CreateElement("HotKeyManager");
                    xmlDocument.AppendChild(root);
                    foreach (HotKeyAction action in _actions)
                    {
                        XmlElement el = xmlDocument.CreateElement("Action");

                        XmlElement curHotKeyEl = xmlDocument.CreateElement("CurrentHotKey");
                        curHotKeyEl.InnerText = action.ToString();
                        el.AppendChild(curHotKeyEl);

                        XmlElement defHotKeyEl = xmlDocument.CreateElement("DefaultHotKey");
                        defHotKeyEl.InnerText = action.DefaultHotKey ?? "";
                        el.AppendChild(defHotKeyEl);

                        XmlElement tagEl = xmlDocument.CreateElement("Tag");
                        tagEl.InnerText = action.Tag ?? "";
                        el.AppendChild(tagEl);
                    
                        root.AppendChild(el);
                    }

                    // StreamWriter replaces any existing file at the path.
                    using (StreamWriter writer = new StreamWriter(path))
                    {
                        writer.Write(xmlDocument.InnerXml);
                    }
                }
                catch (Exception ex)
                {
                    Log.DebugException("Error in HotKeyManager.SaveSettings", ex);
                }
            }
        }

        /// <summary>
        /// Adds saved actions to the current list without clearing it; entries equal to an existing
        /// action are skipped, and loading raises no ControlScanned. A null, empty or missing path
        /// returns quietly.
        /// </summary>
        public void LoadSettings(string path)
        {
            lock (_syncObj)
            {
                try
                {
                    if (string.IsNullOrEmpty(path) || !File.Exists(path))
                    {
                        return;
                    }
                    using (StreamReader reader = new StreamReader(path))
                    {
                        string inputXML = reader.ReadToEnd();
                        XmlDocument doc = new XmlDocument();
                        // With no resolver, LoadXml does not fetch external DTDs or entities named
                        // in the file.
                        doc.XmlResolver = null;
                        doc.LoadXml(inputXML);
                        // Matches the root and child names that SaveSettings writes.
                        XmlNodeList nodeList = doc.SelectNodes("HotKeyManager/Action");
                        if (nodeList != null)
                        {
                            foreach (XmlNode node in nodeList)
                            {
                                try
                                {
                                    // GetNode returns InnerXml, so escaped characters stay
                                    // escaped: text a&b comes back as a&amp;b.
                                    string tag = GetNode(node, "Tag");
                                    string cur = GetNode(node, "CurrentHotKey");
                                    string def = GetNode(node, "DefaultHotKey");
                                    // A tagged entry ignores DefaultHotKey; an untagged one keeps
                                    // its saved default.
                                    if (!string.IsNullOrEmpty(tag))
                                    {
                                        AddActionByTag(cur, tag);
                                    }
                                    else
                                    {
                                        // One bad entry is logged by the inner catch and the loop
                                        // goes on with the rest.
                                        AddAction(cur, def);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Log.ErrorException("Error in HotKeyManager.LoadSettings: adding action error", ex);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.DebugException("Error in HotKeyManager.LoadSettings", ex);
                }
            }
        }

        /// <summary>
        /// A null or empty tag is ignored. An action with the same tag, such as one loaded by
        /// LoadSettings, is reused and gets its caption, description and change handler here;
        /// otherwise a new action with no keys set here is added.
        /// </summary>
        public void AddActionWithTag(string tag, string caption, string description)
        {
            lock (_syncObj)
            {
                try
                {
                    if (string.IsNullOrEmpty(tag))
                    {
                        return;
                    }
                    HotKeyAction hka = _actions.FirstOrDefault(o => o.Tag == tag);
                    if (hka == null)
                    {
                        hka = new HotKeyAction();
                        _actions.Add(hka);
                    }
                    hka.HotKeyChanged += ActionHotKeyChanged;
                    hka.Description = description;
                    hka.Caption = caption;
                    hka.Tag = tag;
                    // Reports just this one action to ControlScanned listeners.
                    OnControlScanned(new List<HotKeyAction> { hka });
                }
                catch (Exception ex)
                {
                    Log.DebugException("Error in AddActionWithTag", ex);
                }
            }
        }

        /// <summary>
        /// Resets every action from its DefaultHotKey text, an empty string when none, then raises
        /// one event whose old and new lists line up by index with the action list.
        /// </summary>
        public void SetToDefault()
        {
            lock (_syncObj)
            {
                try
                {
                    List<string> oldHotKeys = new List<string>();
                    List<string> newHotKeys = new List<string>();
                    foreach (HotKeyAction action in _actions)
                    {
                        oldHotKeys.Add(action.ToString());
                        action.FromString(action.DefaultHotKey ?? "");
                        newHotKeys.Add(action.ToString());
                    }
                    OnHotKeysResetToDefault(new HotKeysResetEventArgs(oldHotKeys, newHotKeys));
                    oldHotKeys.Clear();
                    newHotKeys.Clear();
                }
                catch (Exception ex)
                {
                    Log.DebugException("Error in HotKeyManager.SetToDefault", ex);
                }
            }
        }

        /// <summary>
        /// Passes the live action list itself without the lock, so handlers see and share later
        /// changes to it.
        /// </summary>
        public void Reinit()
        {
            OnControlScanned(_actions);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Matches by default key text against the item's shortcut text, or adds an action with
        /// both current and default set to it. If the action already has controls, the item is only
        /// attached and null is returned, so a scan reports an action just once: with two buttons
        /// on Ctrl+S, the first sets caption and description and is reported, the second is only
        /// bound.
        /// </summary>
        private HotKeyAction CompleteAction(BarItem item)
        {
            lock (_syncObj)
            {
                try
                {
                    if (item == null)
                    {
                        return null;
                    }
                    // AddAction returns null when an equal action is already listed, and the item
                    // is then left unbound.
                    HotKeyAction action = _actions.FirstOrDefault(o => o.DefaultHotKey == item.ItemShortcut.ToString()) ??
                                          AddAction(item.ItemShortcut.ToString(), item.ItemShortcut.ToString());
                    if (action != null)
                    {
                        if (action.Controls.Any())
                        {
                            action.Controls.Add(item);
                            return null;
                        }
                        // Line breaks are stripped so the first bound item's caption and
                        // description fit on one line.
                        action.Caption = item.Caption.Replace("\n", "").Replace("\r", "");
                        action.Description = item.Description.Replace("\n", "").Replace("\r", "");
                        action.Controls.Add(item);
                    }
                    return action;
                }
                catch (Exception ex)
                {
                    Log.DebugException("Error in HotKeyManager.CompleteAction", ex);
                }
                return null;
            }
        }

        /// <summary>
        /// Parses the current key text, records the default, and adds and subscribes the action
        /// unless an equal one is already listed; null then means not added.
        /// </summary>
        private HotKeyAction AddAction(string curHotKey, string defaultHotKey)
        {
            lock (_syncObj)
            {
                try
                {
                    HotKeyAction action = ParseString(curHotKey);
                    if (action == null)
                    {
                        return null;
                    }
                    action.DefaultHotKey = defaultHotKey;
                    if (_actions.Contains(action))
                    {
                        return null;
                    }
                    _actions.Add(action);
                    action.HotKeyChanged += ActionHotKeyChanged;
                    return action;
                }
                catch (Exception ex)
                {
                    Log.DebugException("Error in HotKeyManager.AddAction", ex);
                }
                return null;
            }
        }

        /// <summary>
        /// Like AddAction but sets the tag instead of DefaultHotKey, so SetToDefault later resets
        /// it from an empty string, and it subscribes no change handler.
        /// </summary>
        private HotKeyAction AddActionByTag(string curHotKey, string tag)
        {
            lock (_syncObj)
            {
                try
                {
                    HotKeyAction action = ParseString(curHotKey);
                    if (action == null)
                    {
                        return null;
                    }
                    action.Tag = tag;
                    if (_actions.Contains(action))
                    {
                        return null;
                    }
                    _actions.Add(action);
                    return action;
                }
                catch (Exception ex)
                {
                    Log.DebugException("Error in HotKeyManager.AddAction", ex);
                }
                return null;
            }
        }

        /// <summary>
        /// Only BarItems with an existing shortcut are bound; ControlScanned is raised once, even
        /// when no new action came out.
        /// </summary>
        private void ScanControlInternal(BarItems items)
        {
            lock (_syncObj)
            {
                try
                {
                    List<HotKeyAction> actions = new List<HotKeyAction>();
                    foreach (object item in items)
                    {
                        BarItem barItem = item as BarItem;
                        if (barItem != null && barItem.ItemShortcut != null && barItem.ItemShortcut.IsExist)
                        {
                            HotKeyAction newAction = CompleteAction(barItem);
                            if (newAction != null)
                            {
                                actions.Add(newAction);
                            }
                        }
                    }
                    OnControlScanned(actions);
                }
                catch (Exception ex)
                {
                    Log.DebugException("Error in HotKeyManager.ScanControlInternal", ex);
                }
            }
        }

        /// <summary>
        /// Null when the child element is missing; LoadSettings passes that on unchanged for the
        /// key texts.
        /// </summary>
        private static string GetNode(XmlNode node, string nodeName)
        {
            XmlNode tmp = node.SelectSingleNode(nodeName);
            if (tmp != null)
            {
                return tmp.InnerXml;
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the shortcut of every control bound to the action in the event args, not the
        /// sender, and runs without taking the lock.
        /// </summary>
        private void ActionHotKeyChanged(object sender, HotKeyChangedEventArgs e)
        {
            try
            {
                e.Action.Controls.ForEach(c => c.ItemShortcut = CreateShortcut(e.Action));
            }
            catch (Exception ex)
            {
                Log.DebugException("Error in HotKeyManager.ActionHotKeyChanged", ex);
            }
        }

        /// <summary>
        /// Ors the modifier flags with the first key of the combination: Ctrl and Shift with S
        /// gives Keys.Control, Keys.Shift and Keys.S in one value. A null action or an error gives
        /// an empty shortcut.
        /// </summary>
        private BarShortcut CreateShortcut(HotKeyAction action)
        {
            try
            {
                if (action == null)
                {
                    return new BarShortcut();
                }

                Keys keys = Keys.None;
                // Modifier keys
                if (action.AltPressed)
                {
                    keys |= Keys.Alt;
                }
                if (action.CtrlPressed)
                {
                    keys |= Keys.Control;
                }
                if (action.ShiftPressed)
                {
                    keys |= Keys.Shift;
                }
                if (action.KeyCombination != null && action.KeyCombination.Any())
                {
                    // Key codes are no flags and a shortcut holds one key, so a multi-key sequence
                    // gives its first key.
                    keys |= action.KeyCombination[0];
                }
                return new BarShortcut(keys);
            }
            catch (Exception ex)
            {
                Log.DebugException("Error in HotKeyManager.CreateShortcut", ex);
            }
            return new BarShortcut();
        }

        /// <summary>
        /// Always returns a new action, so callers' null checks never hit; how bad text is handled
        /// is up to FromString.
        /// </summary>
        private HotKeyAction ParseString(string input)
        {
            var action = new HotKeyAction();
            action.FromString(input);
            return action;
        }

        #endregion

        #region IEnumerable<HotKeyAction> implementation

        /// <summary>
        /// The lock is held from the first MoveNext until the loop ends or the enumerator is
        /// disposed, so other threads wait that long; adding an action from inside the loop on the
        /// same thread does not block but changes the list under enumeration.
        /// </summary>
        public IEnumerator<HotKeyAction> GetEnumerator()
        {
            lock (_syncObj)
            {
                foreach (var hotKeyAction in _actions)
                {
                    yield return hotKeyAction;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
