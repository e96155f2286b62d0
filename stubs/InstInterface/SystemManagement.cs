// Stands in for System.Management (WMI), which Mono leaves unimplemented: a "Select * From <class>" query answers Win32_ComputerSystem from this machine's own data.
using System;
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
            set { properties[propertyName] = value; }
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>, IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        /// <summary>
        /// This stub answers only the four-word query Select * From Win32_ComputerSystem, with four
        /// properties; any WHERE clause or other class throws, whereas WMI accepts full WQL and
        /// many classes.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            string[] words = queryString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length != 4 || !words[0].Equals("select", StringComparison.OrdinalIgnoreCase)
                || words[1] != "*" || !words[2].Equals("from", StringComparison.OrdinalIgnoreCase))
                throw new ManagementException("Invalid query");
            if (!words[3].Equals("Win32_ComputerSystem", StringComparison.OrdinalIgnoreCase))
                throw new ManagementException("Invalid class");

            ManagementObject computer = new ManagementObject();
            computer["Name"] = Environment.MachineName;
            computer["UserName"] = Environment.UserName;
            computer["NumberOfProcessors"] = (uint)Environment.ProcessorCount;
            computer["SystemType"] = Environment.Is64BitOperatingSystem ? "x64-based PC" : "X86-based PC";
            ManagementObjectCollection result = new ManagementObjectCollection();
            result.Add(computer);
            return result;
        }

        public void Dispose()
        {
        }
    }
}
