/*
 * Holds one sale's data, meaning its identifiers, date and numeric limits, plus a hardware list
 * that is created empty with each instance.
 */
using System;
using System.Collections.Generic;

namespace SupportLib
{
    public class SaleDescription
    {
        private readonly List<HardwareDescription> _hardwareList;
        public string Id { get; set; }
        public string ProductPackName { get; set; }
        public DateTime SaleDate { get; set; }
        public int HardwareLimit { get; set; }
        public int ActivatedLimit { get; set; }
        public int CountOfAvailableRemovals { get; set; }

        /// <summary>
        /// Has no setter, so callers change the entries of this one list and cannot replace it.
        /// </summary>
        public List<HardwareDescription> HardwareList { get { return _hardwareList; } }

        public SaleDescription()
        {
           _hardwareList = new List<HardwareDescription>();
        }
    }
}
