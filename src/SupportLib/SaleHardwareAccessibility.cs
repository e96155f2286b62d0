/*
 * Plans and runs the license steps that make one piece of hardware usable under one sale.
 * DefineOperations reads the sale's hardware list and limits and builds an ordered list of remove,
 * add, deactivate and activate operations. It also records which hardware entry the outcome refers
 * to. ExecuteOperations runs that list against the current user and sale and stops at the first
 * failure. Cost sums the planned operations, and GetLicensesForThisAccessibility downloads license
 * files for the recorded entry once planning marked it available.
 */
namespace SupportLib
{
    using DotNet4Replacement;
    using InstInterface;
    using SupportLib.SaleOperations;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class SaleHardwareAccessibility
    {
        /// <summary>
        /// Operations in the order they must run; DefineOperations rebuilds this list on each call.
        /// </summary>
        private readonly List<ISaleOperation> operations;
        /// <summary>
        /// Holds the same ResultValue that the planned activate operation receives, so both refer
        /// to one hardware entry.
        /// </summary>
        private ResultValue<HardwareDescription> operationalResult;
        private SaleDescription _sale;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SaleHardwareAccessibility()
        {
            this.operations = new List<ISaleOperation>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsCurrentHardware(HardwareDescription b)
        {
            // Matches by Id, not by reference.
            return b.Id == this.Hardware.Id;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DefineOperations()
        {
            if (this.Sale == null)
            {
                throw new ArgumentNullException("Sale");
            }
            if (this.Hardware == null)
            {
                throw new ArgumentNullException(nameof(this.Hardware));
            }
            // Reset first, so an early return or repeated call leaves no stale operations or
            // availability.
            IsAvailable = false;
            this.operations.Clear();
            ResultValue<HardwareDescription> addedHardware = null;
            HardwareDescription removedHardware = null;
            ResultValue<HardwareDescription> hardwareValue;
            // Hardware not yet in the sale needs an add, preceded by a removal when the list is
            // full.
            if (!this.Sale.HardwareList.Contains(this.Hardware))
            {
                if (this.Sale.HardwareLimit == this.Sale.HardwareList.Count)
                {
                    // A full list with no removals left cannot take new hardware; the error is
                    // recorded and the operation list stays empty.
                    if (this.Sale.CountOfAvailableRemovals == 0)
                    {
                        ErrorCode = ErrCode.CanNotDeleteHardware;
                        IsAvailable = false;
                        return;
                    }
                    // Sorts the sale's own list in place by UsageDate, oldest first; with usage
                    // values 5, 9 and 7, the entry with 5 is removed.
                    if (this.Sale.HardwareList.Count > 1)
                    {
                        this.Sale.HardwareList.Sort(delegate (HardwareDescription item1, HardwareDescription item2) {
                            return item1.UsageDate.CompareTo(item2.UsageDate);
                        });
                    }
                    removedHardware = this.Sale.HardwareList[0];
                    this.operations.Add(new RemoveHardwareSaleOperation { HardwareValue = new ResultValue<HardwareDescription> (removedHardware) });
                }
                AddHardwareSaleOperation op = new AddHardwareSaleOperation {
                    Base64HardwareFile = this.Hardware.Base64FileContent,
                    ComputerName = Environment.MachineName
                };
                this.operations.Add(op);
                addedHardware = op.AddedHardware;
            }
            // No add planned means the hardware is already listed; if it is activated, nothing
            // more is needed and Cost becomes 0.
            if (addedHardware == null)
            {
                hardwareValue = new ResultValue<HardwareDescription>();
                hardwareValue.Value = this.Sale.HardwareList.Find(this.IsCurrentHardware);
                if (hardwareValue.Value.IsActivated)
                {
                    IsAvailable = true;
                    this.operationalResult = hardwareValue;
                    return;
                }
            }
            else
            {
                hardwareValue = addedHardware;
            }
            // When activated entries reach ActivatedLimit, the oldest is deactivated to free a
            // slot; with a limit of 2 and usage values 3 and 8, the entry with 3 is chosen.
            List<HardwareDescription> list = this.Sale.HardwareList.FindAll(delegate (HardwareDescription item) {
                return item.IsActivated;
            });
            if (list.Count == this.Sale.ActivatedLimit)
            {
                if (list.Count > 1)
                {
                    list.Sort(delegate (HardwareDescription item1, HardwareDescription item2) {
                        return item1.UsageDate.CompareTo(item2.UsageDate);
                    });
                }
                HardwareDescription description = list[0];
                // Reference check skips deactivating an entry already planned for removal.
                if (description != removedHardware)
                {
                    this.operations.Add(new DeactivateHardwareSaleOperation { HardwareValue = new ResultValue<HardwareDescription> (description) });
                }
            }
            // Activation is added last so it follows any removal, add or deactivation.
            this.operations.Add(new ActivateHardwareSaleOperation { HardwareValue = hardwareValue });
            IsAvailable = true;
            this.operationalResult = hardwareValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ExecuteOperations()
        {
            // ErrorCode takes the code of the first failing operation; the rest are not run, and
            // operations that already ran are not reversed here.
            bool flag = true;
            ErrorCode = ErrCode.None;
            foreach (ISaleOperation operation in this.operations)
            {
                // Each operation receives the current User and Sale just before it runs.
                operation.User = this.User;
                operation.Sale = this.Sale;
                Logger.Write(operation.ToString());
                if (!operation.Do())
                {
                    flag = false;
                    ErrorCode = operation.ErrorCode;
                    break;
                }
            }
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public License GetLicensesForThisAccessibility()
        {
            ErrCode code;
            if (!this.IsAvailable)
            {
                throw new ArgumentException(nameof(this.IsAvailable));
            }
            // The held ResultValue may not have an entry yet, and it must be filled before
            // licenses can be requested.
            if (this.operationalResult.Value == null)
            {
                throw new ArgumentException("value.Value");
            }
            License license = UserAreaFunctions.Instance.DownloadLiscenseFiles(this.User.Login, this.User.PasswordHash, this.ProductVersion, this.Sale, this.operationalResult.Value, out code);
            // The download's error code replaces any code left by earlier calls.
            ErrorCode = code;
            return license;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Shows pack name, sale date and used versus allowed hardware, for example 2/3.
            return string.Format("{0} - {1} {2}/{3}", new object[] { this.Sale.ProductPackName, this.Sale.SaleDate, this.Sale.HardwareList.Count, this.Sale.HardwareLimit });
        }

        public SaleDescription Sale
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._sale;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._sale = value;
            }
        }

        public HardwareDescription Hardware { get; set; }

        public User User { get; set; }

        public bool IsAvailable { get; set; }

        public string ProductVersion { get; set; }

        public int Cost
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this.IsAvailable)
                {
                    return Linq.Sum<ISaleOperation>(this.operations, delegate (ISaleOperation item) {
                        return item.Cost;
                    });
                }
                // Unavailable planning reports int.MaxValue, which is above any ordinary sum of
                // costs.
                return 0x7fffffff;
            }
        }

        public ErrCode ErrorCode { get; set; }
    }
}
