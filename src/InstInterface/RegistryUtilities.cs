/*
 * Copies a registry key tree into plain objects and writes such a copy back. DumpKey walks a key
 * recursively and records each value with its registry kind. It also records each subkey as a
 * nested RegKeyDump that holds the subkey's full path name. RestoreKey reads the hive from the
 * front of each stored name, creates the key under that hive, writes the values and then recreates
 * each subkey from its own stored name, so no source key has to be open.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace InstInterface
{
    public class RegistryUtilities
    {
        /// <summary>
        /// Holds one registry value as read by DumpKey: its name, its data object and its registry
        /// kind, which RestoreKey passes back to SetValue unchanged.
        /// </summary>
        public class RegValueDump
        {
            private RegistryValueKind mKind;
            private string mName;
            private object mValue;

            public RegistryValueKind Kind
            {
                get
                {
                    return this.mKind; 
                }
                set
                {
                    this.mKind = value;
                }
            }

            public string Name
            {
                get
                {
                    return this.mName;
                }
                set
                {
                    this.mName = value;
                }
            }
            public object Value
            {
                get
                {
                    return this.mValue;
                }
                set
                {
                    this.mValue = value;
                }
            }

            /// <summary>
            /// Joins name and data with a dash for display; for array-valued kinds the data part
            /// shows the array's type name rather than its items.
            /// </summary>
            public override string ToString()
            {
                return this.Name + " - " + this.Value;
            }
        }

        /// <summary>
        /// One key in a dumped tree; Name is the full path including the hive, such as
        /// HKEY_CURRENT_USER\Software\Example, and RestoreKey parses that form.
        /// </summary>
        public class RegKeyDump
        {
            private string mName;
            private readonly List<RegKeyDump> mSubKeys;
            private readonly List<RegValueDump> mValues;

            public string Name
            {
                get
                {
                    return this.mName;
                }
                set
                {
                    this.mName = value;
                }
            }
            public List<RegKeyDump> SubKeys
            {
                get
                {
                    return this.mSubKeys;
                }
            }
            public List<RegValueDump> Values
            {
                get
                {
                    return this.mValues;
                }
            }

            public override string ToString()
            {
                return this.Name;
            }

            /// <summary>
            /// Both lists are created here in read-only fields, so they are never null and DumpKey
            /// fills them through the getters.
            /// </summary>
            public RegKeyDump()
            {
                this.mSubKeys = new List<RegKeyDump>();
                this.mValues = new List<RegValueDump>();
            }
        }

        /// <summary>
        /// Reads the key's values first and then recurses into each subkey, so the result mirrors
        /// the whole tree below sourceKey; the caller keeps ownership of sourceKey and must close
        /// it.
        /// </summary>
        public static RegKeyDump DumpKey(RegistryKey sourceKey)
        {
            RegKeyDump result = new RegKeyDump();
            result.Name = sourceKey.Name;

            string[] valueNames = sourceKey.GetValueNames();
            foreach (string valueName in valueNames)
            {
                object value = sourceKey.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                // The kind is kept, and expandable strings are read unexpanded, so the value is
                // written back with the same registry type and text rather than one inferred from
                // the object.
                RegistryValueKind kind = sourceKey.GetValueKind(valueName);
                result.Values.Add(new RegValueDump()
                {
                    Name = valueName,
                    Value = value,
                    Kind = kind
                });
            }

            string[] subKeyNames = sourceKey.GetSubKeyNames();
            foreach (string subKeyName in subKeyNames)
            {
                // Opened subkeys are read-only and are closed once they are dumped.
                using (RegistryKey subKey = sourceKey.OpenSubKey(subKeyName))
                    result.SubKeys.Add(DumpKey(subKey));
            }

            return result;
        }

        public static RegistryKey RestoreKey(RegKeyDump dump)
        {
            RegistryKey resultKey = null;

            // The hive is chosen by the prefix of the stored full name, and Replace removes that
            // prefix text to leave the path under the hive; for
            // HKEY_LOCAL_MACHINE\Software\Example the key Software\Example is created under
            // Registry.LocalMachine, or opened if it already exists.
            if (dump.Name.StartsWith(@"HKEY_LOCAL_MACHINE\"))
                resultKey = Registry.LocalMachine.CreateSubKey(dump.Name.Replace(@"HKEY_LOCAL_MACHINE\", ""));
            else
                if (dump.Name.StartsWith(@"HKEY_CURRENT_USER\"))
                    resultKey = Registry.CurrentUser.CreateSubKey(dump.Name.Replace(@"HKEY_CURRENT_USER\", ""));
                else
                    if (dump.Name.StartsWith(@"HKEY_USERS\"))
                        resultKey = Registry.Users.CreateSubKey(dump.Name.Replace(@"HKEY_USERS\", ""));
                    else
                        if (dump.Name.StartsWith(@"HKEY_CLASSES_ROOT\"))
                            resultKey = Registry.ClassesRoot.CreateSubKey(dump.Name.Replace(@"HKEY_CLASSES_ROOT\", ""));
                        else
                            if (dump.Name.StartsWith(@"HKEY_CURRENT_CONFIG\"))
                                resultKey = Registry.CurrentConfig.CreateSubKey(dump.Name.Replace(@"HKEY_CURRENT_CONFIG\", ""));

            // A name matching none of the five prefixes, such as a bare hive name with no trailing
            // backslash, yields null before any value or subkey is written.
            if (resultKey == null)
                return null;

            // Values are set in dump order, and an existing value with the same name is
            // overwritten.
            foreach (RegValueDump value in dump.Values)
                resultKey.SetValue(value.Name, value.Value, value.Kind);

            // Subkeys carry their own full names, so each is restored from its name rather than
            // under the returned key, and the key each one returns is closed at once.
            foreach (RegKeyDump subDump in dump.SubKeys)
                using (RegistryKey subKey = RestoreKey(subDump)) { }

            // The returned key is still open, and the caller must close it.
            return resultKey;
        }
    }
}
