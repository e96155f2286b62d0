/*
 * Shows at most one run-after process for the installed product in a checked list and returns the
 * path of the entry the user leaves checked. ShowList rebuilds the list from InstalledProduct's
 * GetRunAfterProcess, so InstalledProduct must be set before it is called. A static installer
 * command event can force every entry unchecked from any thread, with the change marshalled
 * through Invoke. Dispose removes that handler.
 */
using System;
using System.Windows.Forms;
using InstInterface;
using SupportLib.Services;

namespace InstHost
{
    public class RunAfterControl : DevExpress.XtraEditors.XtraUserControl
    {
        public RunAfterControl()
        {
            InitializeComponent();
            // The handler is attached to a static event, which keeps this control alive until
            // Dispose detaches it.
            InstallerService.OnCommand += new EventHandler<ServiceCommandArgs>(InstallerService_OnCommand);
        }

        void InstallerService_OnCommand(object sender, ServiceCommandArgs e)
        {
            // Only NotAllowToRun is acted on; every other command is ignored here.
            if (e.Command == global::SupportLib.Services.InstallerServiceCommand.NotAllowToRun)
            {
                try
                {
                    // Invoke runs UncheckAll on the control's UI thread, because the event may be
                    // raised on another thread.
                    Invoke(new MethodInvoker(UncheckAll));
                    // The command is cleared only after unchecking succeeds; if Invoke throws, it
                    // stays set and the failure is logged instead.
                    global::SupportLib.Services.InstallerService.Instance.ExecutedCommand = global::SupportLib.Services.InstallerServiceCommand.None;
                }
                catch (Exception ex)
                {
                    Logger.WriteE(string.Format(global::Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(4888), ex));
                }
            }
        }

        public InstInterface.IProductInstallInstruction InstalledProduct
        {
            get;
            set;
        }

        public System.Collections.Generic.List<IProductInstallInstruction> InstalledProducts
        {
            get;
            set;
        }

        public void RefreshItems()
        {
            ShowList();
        }

        public void ShowList()
        {
            checkedListBoxControl1.Items.Clear();
            RunAfterProcessDesc runAfterProcess = InstalledProduct.GetRunAfterProcess();
            if (runAfterProcess != null)
                checkedListBoxControl1.Items.Add(runAfterProcess, runAfterProcess.Name, runAfterProcess.Checked ? CheckState.Checked : CheckState.Unchecked, true);
        }

        public string RunAfterProcessPath()
        {
            // An empty selection yields null rather than a path.
            if (checkedListBoxControl1.CheckedItems.Count == 0)
                return null;
            try
            {
                DevExpress.XtraEditors.Controls.CheckedListBoxItem lastChecked = null;
                // If several items are checked, the last one in CheckedItems wins.
                foreach (var item in checkedListBoxControl1.CheckedItems)
                    lastChecked = (global::DevExpress.XtraEditors.Controls.CheckedListBoxItem)(item);
                return ((RunAfterProcessDesc)lastChecked.Value).Path;
            }
            catch
            {
            }
            // Reached when the cast or Path lookup throws, so errors also yield null.
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            // A new delegate still unsubscribes because delegate equality compares target and
            // method.
            InstallerService.OnCommand -= new EventHandler<ServiceCommandArgs>(InstallerService_OnCommand);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkedListBoxControl1 = new DevExpress.XtraEditors.CheckedListBoxControl();
            ((System.ComponentModel.ISupportInitialize)(this.checkedListBoxControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // checkedListBoxControl1
            // 
            this.checkedListBoxControl1.CheckOnClick = true;
            this.checkedListBoxControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkedListBoxControl1.Location = new System.Drawing.Point(0, 0);
            this.checkedListBoxControl1.ItemHeight = 24;
            this.checkedListBoxControl1.Name = "checkedListBoxControl1";
            this.checkedListBoxControl1.Size = new System.Drawing.Size(476, 243);
            this.checkedListBoxControl1.TabIndex = 3;
            this.checkedListBoxControl1.Appearance.Font = new System.Drawing.Font(global::Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(888), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.checkedListBoxControl1.Appearance.Options.UseFont = true;
            this.checkedListBoxControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.checkedListBoxControl1.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.checkedListBoxControl1.HotTrackItems = true;
            this.checkedListBoxControl1.HotTrackSelectMode = DevExpress.XtraEditors.HotTrackSelectMode.SelectItemOnHotTrackEx;
            // 
            // RunAfterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = global::Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(5042);
            this.Controls.Add(this.checkedListBoxControl1);
            this.Size = new System.Drawing.Size(476, 243);
            ((System.ComponentModel.ISupportInitialize)(this.checkedListBoxControl1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.CheckedListBoxControl checkedListBoxControl1;

        void UncheckAll()
        {
            // Every item is unchecked regardless of its current state.
            for (int index = 0; index < checkedListBoxControl1.Items.Count; index++)
                checkedListBoxControl1.Items[index].CheckState = global::System.Windows.Forms.CheckState.Unchecked;
        }

    }
}
