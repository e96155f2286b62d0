/*
 * Drives a DevExpress wizard that installs a product. On load it finds the install instruction in
 * its own assembly or in a DLL beside the executable, keeps it in _productInstruction, and hands
 * it to the product list and final report controls. The constructor wires the wizard events and
 * blocks Back/Next on pages the user must not leave by hand. It also shares the selected,
 * installed, updated and removed lists with the final report control by reference. An installer
 * service can move the wizard one page forward or close it through a static event, and the handler
 * does the UI work through Invoke.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;

using DevExpress.XtraWizard;
using DevExpress.XtraEditors;

using InstHost;
using InstInterface;
using SupportLib;
using SupportLib.Services;

namespace InstHost
{
    public partial class InstallerWizardForm : DevExpress.XtraEditors.XtraForm, IProductInstallInstructionProcessor
    {
        #region Variables

        /// <summary>
        /// The single loaded instruction. It is null until LoadSoftInstructions finds one, and if
        /// it is still null after loading, Load shows an error and closes the form.
        /// </summary>
        private IProductInstallInstruction _productInstruction;
        
        /// <summary>
        /// These lists are created once and, being readonly, never reassigned. The constructor
        /// gives the same instances to finalReportControl, so items added to them later appear in
        /// the report without handing them over again.
        /// </summary>
        private readonly List<IProductInstallInstruction> _productsSelected;
        private readonly List<IProductInstallInstruction> _productsUpdated;
        private readonly List<IProductInstallInstruction> _productsInstalled;
        private readonly List<IProductInstallInstruction> _productsRemoved;
        /// <summary>
        /// Given to productListControl as its OtherProducts list in the constructor.
        /// </summary>
        private readonly List<ProductDescription> _otherProducts;

        private bool _isStarting;
        private bool _isWorking;
        /// <summary>
        /// Set by Load when no instruction was found, just before it asks the form to close.
        /// </summary>
        private bool _loadFailed;

        private IProductInstallInstruction _currentProduct;

        private Thread _workThread;

        private string _installPath;
        public string InstallPath
        {
            get { return _installPath; }
            set { _installPath = value; }
        }

        private string _chosenPath;
        public string ChosenPath
        {
            get { return _chosenPath; }
            set { _chosenPath = value; }
        }

        private string _previousPath;
        private string PreviousPath
        {
            get { return _previousPath; }
            set { _previousPath = value; }
        }

        private bool _isUpgrade;

        /// <summary>
        /// List of products to check for licenses
        /// </summary>
        public List<IProductInstallInstruction> NeedLicenseProducts
        {
            // FindAll builds a new list on each read from the control's current selection.
            // Changing the returned list does not change the selection.
            get { return productListControl.ProductsSelected.FindAll(x => x.NeedCheckLicense); }
        }


        bool _abortByUser;
        public bool IsAbortedByUser
        {
            get { return _abortByUser; }
            set { _abortByUser = value; }
        }

        private bool _abortPending;
        public bool AbortPending
        {
            get { return _abortPending; }
            set { _abortPending = value; }
        }


        /// <summary>
        /// For Testing state
        /// </summary>
        private TestingStateEnum _testingState;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Its SelectedPageChanging, FinishClick and CancelClick events are hooked in the
        /// constructor, and OnServiceCommand sets its SelectedPage directly.
        /// </summary>
        private MyWizardControl WizControl;
        private DevExpress.XtraWizard.CompletionWizardPage completionWizardPage1;
        private DevExpress.XtraWizard.WizardPage termsOfServicesPage;
        private DevExpress.XtraWizard.WelcomeWizardPage welcomePage1;
        private DevExpress.XtraEditors.PanelControl panelControlLogo;
        private DevExpress.XtraWizard.WizardPage createShortcutsPage;
        private DevExpress.XtraWizard.WizardPage requirementsPage;
        private DevExpress.XtraWizard.WizardPage supportPage;
        private DevExpress.XtraWizard.WizardPage productsDownloadPage;
        private DevExpress.XtraWizard.WizardPage selProductsWizardPage;
        private DevExpress.XtraWizard.WizardPage choosePathPage;
        private ProductListControl productListControl;
        private RequirementsControl requirementsControl;
        private FilesOperationsControl filesOperationsControl;
        private FinalReportControl finalReportControl;
        private System.Windows.Forms.TableLayoutPanel welcomeTableLayoutPanel;
        private DevExpress.XtraEditors.LabelControl productMessage;
        private DevExpress.XtraEditors.LabelControl welcomeLogoText;
        private ShortcutsControl shortcutsControl;
        private SupportLib.MainSupportControl supportControl;
        private ChoosePathControl choosePathControl;
        private DevExpress.LookAndFeel.DefaultLookAndFeel defaultLookAndFeel1;
        private DevExpress.XtraWizard.WizardPage runAfterPage;
        private RunAfterControl runAfterControl;
        private DevExpress.XtraWizard.WizardPage selectSkinPage;
        private SelectSkinControl selectSkinControl;
        private DevExpress.XtraWizard.WizardPage testInstalledSoftwarePage;
        private TestInstalledSoftwareControl testInstalledSoftwareControl;
        private DevExpress.XtraWizard.WizardPage uninstallBuiltItemsPage;
        private UninstalDetailsControl uninstalDetailsControl;
        private DevExpress.XtraWizard.WizardPage termsOfLicencesPage1;
        private TermsOfServicesControl termsOfServicesControl;

        #endregion

        #region Constructors

        public InstallerWizardForm()
        {
            _productsSelected = new List<IProductInstallInstruction>();

            _productsRemoved = new List<IProductInstallInstruction>();

            _productsInstalled = new List<IProductInstallInstruction>();
            _productsUpdated = new List<IProductInstallInstruction>();
            _otherProducts = new List<ProductDescription>();
            _isStarting = true;

            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //

            InitializeComponent();

            // Closing passes a CancelEventArgs, so the handler can stop the form from closing.
            Closing += new CancelEventHandler(InstallerWizardForm_FormClosing);
            WizControl.SelectedPageChanging += new WizardPageChangingEventHandler(WizardPageChanging);
            WizControl.FinishClick += new CancelEventHandler(WizardFinishClick);
            WizControl.CancelClick += new CancelEventHandler(WizardCancelClick);
            // Subscribes to a static event, so the service can drive this form from outside until
            // Dispose unsubscribes; the handler runs on the thread that raised it.
            InstallerService.OnCommand += new EventHandler<ServiceCommandArgs>(OnServiceCommand);

            // With both buttons off, the user cannot leave the download page by Back or Next.
            // Setting SelectedPage in code, as the GotoPage command does, does not go through
            // those buttons.
            productsDownloadPage.AllowBack = false;
            productsDownloadPage.AllowNext = false;

            // Only Back is blocked here; Next keeps whatever the designer set.
            createShortcutsPage.AllowBack = false;

            // Both navigation buttons are off on the test page. The control's Test and Skip
            // events, hooked just below, go to this form's handlers.
            testInstalledSoftwarePage.AllowBack = false;
            testInstalledSoftwarePage.AllowNext = false;

            testInstalledSoftwareControl.TestButtonClicked += new EventHandler(OnTestButtonClicked);
            testInstalledSoftwareControl.SkipButtonClicked += new EventHandler(OnSkipButtonClicked);
            termsOfServicesControl.IsAgreeChanged += new EventHandler(termsOfServicesControl_IsAgreeChanged);

            // Without Back or Cancel, the completion page can be left only by finishing.
            completionWizardPage1.AllowBack = false;
            completionWizardPage1.AllowCancel = false;

            // _productInstruction is still null here because loading happens in Load. Load assigns
            // ProductLoaded and ProductsLoaded again once the instruction is known.
            productListControl.OtherProducts = _otherProducts;
            productListControl.ProductLoaded = _productInstruction;

            // This one-item list holds null at this point and is replaced in Load.
            finalReportControl.ProductsLoaded = new List<IProductInstallInstruction>() { _productInstruction };
            finalReportControl.ProductsSelected = _productsSelected;
            finalReportControl.ProductsInstalled = _productsInstalled;
            finalReportControl.ProductsUpdated = _productsUpdated;
            finalReportControl.ProductsRemoved = _productsRemoved;

            Logger.Write("InstallerWizardForm created");
        }

        #endregion

        #region Service commands

        /// <summary>
        /// Catch user commands from ClientServices
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnServiceCommand(object sender, ServiceCommandArgs args)
        {
            // GotoPage is the only case in the switch; Finish is checked separately below.
            switch (args.Command)
            {
                case InstallerServiceCommand.GotoPage:
                    {
                        try
                        {
                            WizardPageCollection pages = WizControl.Pages;
                            BaseWizardPage selectedPage = WizControl.SelectedPage;

                            // Finds the current page's index by reference. If the selected page is
                            // not in the collection, the index stays at -1 and nothing moves.
                            int pageIndex = -1;
                            for (int i = 0; i < pages.Count; i++)
                            {
                                if (pages[i] == selectedPage)
                                {
                                    pageIndex = i;
                                    break;
                                }
                            }

                            if (pageIndex >= 0)
                            {
                                // On the last page there is no next page, so the command is
                                // ignored. Example: with 12 pages and index 8 selected, index 9
                                // becomes selected; with index 11 selected, nothing happens.
                                if (pageIndex < pages.Count - 1)
                                {
                                    // The event can be raised off the UI thread, so Invoke runs
                                    // the page change on the form's thread and waits for it to
                                    // finish.
                                    Invoke(new MethodInvoker(delegate { WizControl.SelectedPage = pages[pageIndex + 1]; }));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The error is only logged, so the exception does not propagate back
                            // to the code that raised the event.
                            Logger.WriteE("RESTART APPLICATION ERROR:\r\n" + ex.ToString());
                        }
                        break;
                    }
            }
            if (args.Command == InstallerServiceCommand.Finish)
            {
                //Free service reservation
                try
                {
                    // Releases the service with no further command, waits half a second, then
                    // closes the form on the UI thread.
                    InstallerService.Instance.EndWork(InstallerServiceCommand.None);
                    Thread.Sleep(500);
                    Invoke(new MethodInvoker(delegate { Close(); }));
                }
                catch (Exception)
                {
                    // A failure in ending the service work or in closing goes only to debug
                    // output.
                    Debug.WriteLine("MASTER EXCEPTION: Final command error");
                }
            }
        }
        #endregion

        #region Form events

        private void InstallerWizardForm_Load(object sender, EventArgs e)
        {
            // Stops loading when the form is hosted by the Windows Forms designer.
            if (DesignMode)
            {
                return;
            }

            LoadSoftInstructions();

            // _loadFailed records the failure before the close is requested.
            if (_productInstruction == null)
            {
                Logger.Write("Products loaded is empty");
                XtraMessageBox.Show("Products loaded is empty", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                _loadFailed = true;
                Close();
            }
            else
                SetIntroductionText(welcomePage1, _productInstruction.ProductDescription.ToString());

            SelectCase();
            // Replaces the null given in the constructor now that loading has run.
            productListControl.ProductLoaded = _productInstruction;

            finalReportControl.ProductsLoaded = new List<IProductInstallInstruction>() { _productInstruction };
        }

        #endregion

        #region Privates

        /// <summary>
        /// Reading installation products
        /// </summary>
        public void LoadSoftInstructions()
        {
            // The namespace and interface name are passed on to GetInstructionsFromAssembly in
            // both loading modes.
            string instructionsNamespace = "InstInterface";
            string nativeInstructionsName = "IProductInstallInstruction";

            // When Program.ExtInstallInstruction is false, the instruction is read from this
            // executable itself. Otherwise it is read from a DLL in the application's base
            // directory.
            if (!Program.ExtInstallInstruction)
            {
                Assembly ownAssembly = Assembly.GetExecutingAssembly();
                try
                {
                    GetInstructionsFromAssembly(ownAssembly, instructionsNamespace, nativeInstructionsName);
                    // GetInstructionsFromAssembly reports its result through _productInstruction,
                    // so null after the call means nothing was found. Throwing sends that case
                    // into the same log-and-message path as a load exception.
                    if (_productInstruction == null)
                    {
                        throw new Exception("No Instructions found!");
                    }
                }
                catch (Exception ex)
                {
                    Logger.Write("CreateInstance: " + ex, Logger.MessageStatus.Failure);
                    MessageBox.Show("Exception while try to load Install-Instructions by Reflection.LoadDll", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                // Returns in both outcomes. A failure is only logged and shown, which leaves
                // _productInstruction null for Load to handle.
                return;
            }

            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Logger.Write("Searching Install-Instructions in: " + baseDirectory);

            // The pattern has no wildcard, so the result can hold only a file of that exact name.
            // An empty result skips the loop and leaves _productInstruction unchanged.
            string[] instructionFiles = Directory.GetFiles(baseDirectory, @"ProductInstructions.3011.dll");
           
            for (int i = 0; i < instructionFiles.Length; i++)
            {
                string instructionFile = instructionFiles[i];
                try
                {
                    Assembly instructionAssembly;
                    try
                    {
                        // LoadFile loads the assembly from its full path. If it fails, the error
                        // is logged without a message box and the file is skipped.
                        instructionAssembly = Assembly.LoadFile(instructionFile);
                    }
                    catch (Exception ex)
                    {
                        Logger.Write("CreateInstance: " + ex, Logger.MessageStatus.Failure);
                        continue;
                    }
                    
                    GetInstructionsFromAssembly(instructionAssembly, instructionsNamespace, nativeInstructionsName);
                }
                catch (Exception ex)
                {
                   // Errors while reading instructions from a loaded assembly are logged and shown
                   // with the file name, and the loop then moves on to the next file.
                   Logger.Write("CreateInstance: " + ex, Logger.MessageStatus.Failure);
                   MessageBox.Show("Exception while try to load Install-Instructions: " + instructionFile, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        #endregion
    }
}
