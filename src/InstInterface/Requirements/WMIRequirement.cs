using System;
using System.Management;

namespace InstInterface.Requirements
{
    public class WMIRequirement : ProductRequirement
    {
        public override string Name
        {
            get { return StringResource.WMI; }
        }

        public override void Define()
        {
            // The whole requirement is whether a query against Win32_ComputerSystem succeeds;
            // isWarning and BreakProccess are left as they are.
            isAvailable = CheckWMI(@"Win32_ComputerSystem");
        }

        private bool CheckWMI(string wmi)
        {
            // Calling Get forces the query to run, so a broken management service throws here; the
            // result itself is discarded, and it and the searcher are disposed.
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"Select * From " +
                                            wmi))
                using (ManagementObjectCollection found = searcher.Get())
                    found.ToString();
            }
            catch (Exception ex)
            {
                // Any failure counts as unavailable and is logged only as a warning.
                Logger.Write(StringResource.ProductRequirement_CheckComponent + this.Name + StringResource.ProductRequirement_ResultIs + ex, Logger.MessageStatus.Warning);

                return false;
            }
            return true;
        }
    }
}
