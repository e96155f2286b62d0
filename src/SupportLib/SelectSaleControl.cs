/*
 * Lets the user pick one sale-hardware option from a list box bound to an internal list, and hands
 * the choice to AccessibilitySelected when Select is pressed. Options arrive through the
 * Accessibilities setter, which refills the bound list in place and refreshes the view. The
 * installer service's static command event can ask for the cheapest option to be highlighted or
 * for the current choice to be confirmed; both run on the UI thread through Invoke.
 * SelectedAccessibility follows the list's last non-null selection, and that value is what the
 * callback receives.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms; 
using InstInterface;
using SupportLib.Services;

namespace SupportLib
{
    public class SelectSaleControl: DevExpress.XtraEditors.XtraUserControl
    {

       
        public List<SaleHardwareAccessibility> Accessibilities
        {
            set
            {
                if (value == null)
                {
                    return;
                }
                // Cleared and refilled in place because the list box stays bound to this same
                // instance; a null value leaves the current options.
                Accessibility.Clear();
                Accessibility.AddRange(value);
                UpdateList();
            }
            get
            {
                return Accessibility;
            }
        }
        /// <summary>
        /// Receives SelectedAccessibility, which may still be null; when no handler is set,
        /// pressing Select does nothing.
        /// </summary>
        public Action<SaleHardwareAccessibility> AccessibilitySelected { set; get; }

        /// <summary>
        /// The list box's data source for the control's whole life; readonly keeps the binding on
        /// this one instance, so options are changed only through Clear and AddRange.
        /// </summary>
        readonly List<SaleHardwareAccessibility> Accessibility;
        SaleHardwareAccessibility _SelectedAccessibility;
        /// <summary>
        /// Starts null and changes only when the list reports a non-null selected item, either from
        /// the user or from SelectCheapest.
        /// </summary>
        public SaleHardwareAccessibility SelectedAccessibility
        {
            get { return _SelectedAccessibility; }
            private set { _SelectedAccessibility = value; }
        }

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.ListBoxControl lstItems;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.SimpleButton btnAuto;
        private DevExpress.XtraEditors.SimpleButton btnLeft;

        public SelectSaleControl()
        {
            Accessibility = new List<SaleHardwareAccessibility>();
            InitializeComponent();
            // Binding happens after InitializeComponent, which creates lstItems.
            lstItems.DataSource = Accessibility;
            lstItems.SelectedValueChanged += new EventHandler(lstItems_SelectedValueChanged);
            // Subscribes to a static event; Dispose unsubscribes, so a disposed control gets no
            // more commands.
            SupportLib.Services.InstallerService.OnCommand += new EventHandler<SupportLib.Services.ServiceCommandArgs>(InstallerService_OnCommand);
        }

        void InstallerService_OnCommand(object sender, SupportLib.Services.ServiceCommandArgs e)
        {
            if (e.Command == SupportLib.Services.InstallerServiceCommand.SelectLicenceAutomaticaly)
            {
                try
                {
                    // The service raises this event off the UI thread, so the loop polls until the
                    // handle exists; Invoke needs a handle. If a licence arrives first, waiting
                    // stops and the pending command is reset without selecting anything.
                    while (!this.IsHandleCreated)
                    {
                        if (SupportLib.Services.InstallerService.Instance.LicenseReceived)
                        {
                            InstallerService.Instance.ExecutedCommand = SupportLib.Services.InstallerServiceCommand.None;
                            return;
                        }
                        System.Threading.Thread.Sleep(50);
                    }
                    this.Invoke(new System.Windows.Forms.MethodInvoker(SelectCheapest));
                    // Reset runs only after Invoke returns; if Invoke throws, the error is logged
                    // and the pending command stays set.
                    InstallerService.Instance.ExecutedCommand = SupportLib.Services.InstallerServiceCommand.None;
                }
                catch (Exception ex)
                {
                    // The caught exception fills the {0} placeholder, so its full text lands in
                    // the log.
                    Logger.WriteE(string.Format(Localization.SelectSaleControl.ProcessRequestError, ex));
                }
            }
            // A second independent check; a command value matches at most one of the two branches.
            if (e.Command == SupportLib.Services.InstallerServiceCommand.SelectLicenceComplete)
            {
                try
                {
                    // Without a handle there is nothing to confirm on, so the command is reset and
                    // no selection is sent.
                    if (!this.IsHandleCreated)
                    {
                        InstallerService.Instance.ExecutedCommand = SupportLib.Services.InstallerServiceCommand.None;
                        return;
                    }
                   // Confirms whatever is selected now, as if Select were clicked; the callback
                   // may get null when nothing was chosen.
                   this.Invoke(new System.Windows.Forms.MethodInvoker(selectCurrent));
                }
                catch(Exception ex)
                {
                    Logger.WriteE(ex.ToString());
                }
            }
        }

        void lstItems_SelectedValueChanged(object sender, EventArgs e)
        {
            // A null item is ignored, so SelectedAccessibility keeps the last non-null choice.
            if ((SaleHardwareAccessibility)lstItems.SelectedItem != null)
            {
                SelectedAccessibility = (SaleHardwareAccessibility)lstItems.SelectedItem;
                btnLeft.Enabled = lstItems.SelectedItem != null;
            }
        }

        /// <summary>
        /// Called after each refill; the Select button stays disabled until an item is selected.
        /// </summary>
        public void UpdateList()
        {
            lstItems.Refresh();
            btnLeft.Enabled = lstItems.SelectedItem != null;
        }

        void SelectCheapest()
        {
            // With no options nothing is selected and the current selection stays.
            if (Accessibility.Count > 0)
            {
                List<SaleHardwareAccessibility> tempList = new List<SaleHardwareAccessibility>(Accessibility);
                    // Sorts a copy so the bound list keeps its order; ascending Cost, so
                    // tempList[0] is the cheapest, e.g. costs 30, 10, 20 pick 10. Cost is
                    // subtracted, so values far apart can overflow the comparison.
                    tempList.Sort((item1, item2) => item1.Cost - item2.Cost);
                    lstItems.SelectedItem = tempList[0];
            }
        }

        void selectCurrent()
        {
            // Sends null sender and arguments, which btnLeft_Click never reads.
            btnLeft_Click(null, null);
        }

        private void btnAuto_Click(object sender, EventArgs e)
        {
            // Only highlights the cheapest option; the user still confirms with Select.
            SelectCheapest();
            DevExpress.XtraEditors.XtraMessageBox.Show(Localization.SelectSaleControl.AutoLicenseSwitchedOn, MainSupportControl.ControlName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        }

        /// <summary>
        /// The Select button; the callback runs on the UI thread, whether from a click or from
        /// Invoke.
        /// </summary>
        private void btnLeft_Click(object sender, EventArgs e)
        {
            if (AccessibilitySelected != null)
            {
                AccessibilitySelected(SelectedAccessibility);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // A fresh delegate over the same method on the same instance still removes the
            // subscription, because delegate equality compares target and method.
            if (disposing)
                SupportLib.Services.InstallerService.OnCommand -= new EventHandler<SupportLib.Services.ServiceCommandArgs>(InstallerService_OnCommand);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds one column: the automatic button in a fixed 35-pixel top row, the list filling
        /// the middle row, and Select right-aligned in a 35-pixel bottom row.
        /// </summary>
        private void InitializeComponent()
        {
            this.lstItems = new DevExpress.XtraEditors.ListBoxControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnAuto = new DevExpress.XtraEditors.SimpleButton();
            this.btnLeft = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.lstItems)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstItems
            // 
            this.lstItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstItems.Location = new System.Drawing.Point(3, 38);
            this.lstItems.Name = "lstItems";
            this.lstItems.Size = new System.Drawing.Size(477, 178);
            this.lstItems.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lstItems, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnAuto, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnLeft, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(483, 254);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // btnAuto
            // 
            this.btnAuto.Location = new System.Drawing.Point(0, 5);
            this.btnAuto.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.btnAuto.Name = "btnAuto";
            this.btnAuto.Size = new System.Drawing.Size(161, 23);
            this.btnAuto.TabIndex = 2;
            this.btnAuto.Text = "Select automatically";
            this.btnAuto.Click += new System.EventHandler(this.btnAuto_Click);
            // 
            // btnLeft
            // 
            this.btnLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLeft.Location = new System.Drawing.Point(408, 224);
            this.btnLeft.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new System.Drawing.Size(75, 23);
            this.btnLeft.TabIndex = 3;
            this.btnLeft.Text = "Select";
            this.btnLeft.Click += new System.EventHandler(this.btnLeft_Click);
            // 
            // SelectSaleControl
            // 
            this.Appearance.BackColor = System.Drawing.Color.White;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Name = "SelectSaleControl";
            this.Size = new System.Drawing.Size(483, 254);
            ((System.ComponentModel.ISupportInitialize)(this.lstItems)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
