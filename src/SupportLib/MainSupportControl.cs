/*
 * A user control that runs a multi-step sign-in and license activation flow, showing one child
 * view at a time in panelControls through ShowControl. Each user action shows the loading view,
 * starts a new Thread for the blocking UserOperations call, and the matching callback returns to
 * the UI thread with Invoke to choose the next view. The usual chain is sign-in, GetUserDone, the
 * logged-in view, the hardware file, the available sales, a sale picker when there is more than
 * one, GetLicenses, and when the product needs it a second key, ending in LicenseReceived. Errors
 * return to the logged-in view or to Reset. Init must be called before any of this.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using InstResources;
using InstInterface;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DotNet4Replacement;

namespace SupportLib
{
	public partial class MainSupportControl : DevExpress.XtraEditors.XtraUserControl
	{
		private readonly AuthorizationControl _authorizationControl;
		private readonly DemoAuthorizationControl _demoAuthorizationControl;
		private readonly LoadingControl _loadingControl;
		private readonly LoggedInControl _loggedInControl;
		private readonly SelectSaleControl _selectSaleControl;
		/// <summary>
		/// Set by Init. It decides which sign-in control Reset shows and which branch GetUserDone
		/// takes.
		/// </summary>
		private bool _demoWithLicense;
		/// <summary>
		/// Set when a sale is chosen and cleared when a new hardware file result arrives.
		/// GetProxifierLicenseKey reads it.
		/// </summary>
		private SaleDescription _saleDescription;
		private UserOperations _userOperations;

		public IProductInstallInstruction CurrentProduct { get; private set; }

		public ProductDescription CurrentProductDescription
		{
			// Throws NullReferenceException until Init has set CurrentProduct.
			get { return CurrentProduct.ProductDescription; }
		}

        /// <summary>
        /// Static, so it is shared by all instances, and each constructor overwrites it. It is used
        /// as the caption of every message box here.
        /// </summary>
        public static string ControlName { get; set; }

        string HidGenPath
        {
            // Each read writes the embedded resource bytes to a fixed file name in a folder under
            // the temp path, creating the folder and overwriting any earlier copy. The caller must
            // delete the folder, as CreateHardwareFile does.
            get
            {
                var wavesBase = (byte[])ResourcesProvider.GetResource(@"waves.base");
                var tempFolder = string.Format(@"{0}WavesActivation\", Path.GetTempPath());

                var tempPath = string.Format(@"{0}waves.base", tempFolder);
                if (!Directory.Exists(tempFolder))
                    Directory.CreateDirectory(tempFolder);
                File.WriteAllBytes(tempPath, wavesBase);

                return tempPath;
            }
        }

		/// <summary>
		/// used for getting info for upgrade
		/// </summary>
		public bool Initialized
		{
			// Stays false until the thread started by Init has created and initialized
			// _userOperations.
			get { return _userOperations != null && _userOperations.Initialized; }
		}

		public bool AccessibilitySelectedDone { get; set; }

		public string HeaderText
		{
			set { labelHeader.Text = value; }
			get { return labelHeader.Text; }
		}

		public string OperationText
		{
			set
			{
				labelOperation.Text = value;
				// Null or empty text hides the label, so the empty text Reset passes in demo mode
				// leaves no operation line.
				labelOperation.Visible = !string.IsNullOrEmpty(value);
			}
			get { return labelOperation.Text; }
		}

		public ILicense ProductLicense { get; private set; }

        /// <summary>
        /// Raised on the UI thread once a license has been received, together with the second key
        /// when the product needs one.
        /// </summary>
        public DotNet4Replacement.Action LicenseReceived { get; set; }

		public List<ProductDescription> InstalledProducts { get; set; }

		public new string ProductName { get; set; }

		/// <summary>
		/// The child controls are created before InitializeComponent. The logo stays visible and
		/// the table hidden until Reset swaps them.
		/// </summary>
		public MainSupportControl()
		{
			_authorizationControl = new AuthorizationControl();
			_demoAuthorizationControl = new DemoAuthorizationControl();

			_loadingControl = new LoadingControl();

			_loggedInControl = new LoggedInControl();
			_selectSaleControl = new SelectSaleControl();

            InitializeComponent();

            ControlName = "Waves Installer";


            pbWavesLogo.Visible = true;
            tableLayoutPanel1.Visible = false;

			this.Load += MainSupportControl_Load;
		}

		void MainSupportControl_Load(object sender, System.EventArgs e)
		{
            if (this.DesignMode) return;
		}

		#region Event Handlers

		/// <summary>
		/// The login runs on a new thread so the loading view can paint while the request blocks.
		/// </summary>
		private void _authorizationControl_ClickAuthorize()
		{
            _loadingControl.StatusIcon = LoadingControl.IconEnum.Planet;

            ShowControl(_loadingControl, AccessRight.GetString(2756));

            new Thread(LoginUser).Start();
        }

        private void LoginUser()
        {
            // When TestHashString fails, the thread ends and the sign-in view comes back.
            if (!Utils.TestHashString())
            {
                Invoke(new MethodInvoker(Reset));
                return;
            }

            // IsHash is true when LoadAuthInfo filled the field from the registry, so the stored
            // hash is sent unchanged. A typed password is hashed first.
            string password = _authorizationControl.IsHash
                ? _authorizationControl.Password
                : Utils.HashString(_authorizationControl.Password);
            _userOperations.GetUser(_authorizationControl.Login, password);
        }

		private void _demoAuthorizationControl_ClickAuthorize()
		{
			// In login mode, if TestHashString fails the method returns before the loading view is
			// shown. Registration mode sends only the login and the locale.
			if (_demoAuthorizationControl.IsLoginMode)
			{
				if (!Utils.TestHashString()) return;

				_loadingControl.StatusIcon = LoadingControl.IconEnum.Planet;
				ShowControl(_loadingControl, AccessRight.GetString(2756));
				new Thread(LoginDemoUser).Start();
			}
			else
			{
				_loadingControl.StatusIcon = LoadingControl.IconEnum.Planet;
				ShowControl(_loadingControl, AccessRight.GetString(916));
				new Thread(RegisterDemoUser).Start();
			}
		}

		private void LoginDemoUser()
		{
			string password = _demoAuthorizationControl.IsHash
				? _demoAuthorizationControl.Password
				: Utils.HashString(_demoAuthorizationControl.Password);
			_userOperations.GetUser(_demoAuthorizationControl.Login, password);
		}

		private void RegisterDemoUser()
		{
			_userOperations.RegisterDemoUser(_demoAuthorizationControl.Login, CurrentProductDescription.Locale);
		}

		/// <summary>
		/// In demo mode, a user that is returned has its credentials saved and a demo sale
		/// requested, and the result arrives in AddDemoSaleDone. UserAlreadyExists switches the
		/// control to login mode before Reset, so the login form comes up.
		/// </summary>
		private void _userOperations_GetUserDone(User user, ErrCode errCode)
		{
			Invoke(new MethodInvoker(() =>
			{
				if (_demoWithLicense)
				{
					if (user != null)
					{
						UserAuthInfo.StoreAuthInfoToRegistry(CurrentProductDescription.Manufacturer, CurrentProductDescription.Locale,
							CurrentProductDescription.Name, user.Login, user.PasswordHash);

						_userOperations.AddDemoSaleForUser(user, CurrentProductDescription.Locale, CurrentProductDescription.TypeID);
						return;
					}

					if (errCode == ErrCode.UserAlreadyExists)
					{
						_demoAuthorizationControl.IsLoginMode = true;
						Reset();
						InfoMessage.Show("This user already exists. Please log in.", ControlName, MessageBoxIcon.Asterisk);
					}
					else
					{
						InfoMessage.Show(errCode, ControlName, MessageBoxIcon.Hand);
						Reset();
					}
					return;
				}

				// In normal mode, success saves the credentials and shows the logged-in view.
				// Failure shows errCode and resets.
				if (user != null)
				{
					UserAuthInfo.StoreAuthInfoToRegistry(CurrentProductDescription.Manufacturer, CurrentProductDescription.Locale,
						CurrentProductDescription.Name, user.Login, user.PasswordHash);

					_loggedInControl.LoggedUser = user;

					ShowControl(_loggedInControl, AccessRight.GetString(917));
				}
				else
				{
					InfoMessage.Show(errCode, ControlName, MessageBoxIcon.Hand);
					Reset();
				}
			}));
		}

		private void _loggedInControl_ClickGetLicense()
		{
            // Reset clears LoggedUser, so this catches a click that comes after a reset.
            if (_loggedInControl.LoggedUser == null)
            {
                InfoMessage.Show("Please log in first.", ControlName, MessageBoxIcon.Hand);
                Reset();
                return;
            }

            _loadingControl.StatusIcon = LoadingControl.IconEnum.Gears;
            ShowControl(_loadingControl, "Collecting hardware information...");
            new Thread(CreateHardwareFile).Start();
        }

		/// <summary>
		/// An empty key returns to the logged-in view. Otherwise the key is added to the product's
		/// custom parameters and the flow ends the same way as GetLicensesDone.
		/// </summary>
		private void _userOperations_GetProxifierLicenseKey_Done(string proxifierKey)
		{
			Invoke(new MethodInvoker(() =>
			{
				if (String.IsNullOrEmpty(proxifierKey))
				{
					InfoMessage.Show(AccessRight.GetString(605), ControlName, MessageBoxIcon.Hand);
					ShowControl(_loggedInControl, AccessRight.GetString(917));
					return;
				}

				CurrentProduct.AddCustomParam("ProxifierLicenseKey", proxifierKey);
				_loadingControl.StatusIcon = LoadingControl.IconEnum.Ok;
				ShowControl(_loadingControl, AccessRight.GetString(916));
				if (LicenseReceived != null)
					LicenseReceived();
			}));
		}

        private void _selectSaleControl_AccessibilitySelected(SaleHardwareAccessibility accessibility)
        {
            _loadingControl.StatusIcon = LoadingControl.IconEnum.Planet;
            ShowControl(_loadingControl, AccessRight.GetString(918));

            // The sale is kept in the field and in the registry before the licenses are requested,
            // so a later second-key request uses the same sale.
            _saleDescription = accessibility.Sale;
            SaveSelectedSale(_saleDescription);

            new Thread(() =>
                _userOperations.GetLicenses(_loggedInControl.LoggedUser, CurrentProductDescription, accessibility))
                .Start();
        }

        /// <summary>
        /// Any error code returns to the logged-in view. An empty list counts as
        /// CannotActivateThisHardware, one entry skips the picker and goes on like
        /// AccessibilitySelected, and two or more show the picker.
        /// </summary>
        private void _userOperations_GetSaleAccessibilitiesDone(List<SaleHardwareAccessibility> accessibilities, ErrCode errCode)
        {
            Invoke(new MethodInvoker(() =>
            {
                if (errCode != ErrCode.None)
                {
                    InfoMessage.Show(errCode, ControlName, MessageBoxIcon.Hand);
                    ShowControl(_loggedInControl, AccessRight.GetString(917));
                    return;
                }

                if (accessibilities.Count == 0)
                {
                    errCode = ErrCode.CannotActivateThisHardware;
                    InfoMessage.Show(errCode, ControlName, MessageBoxIcon.Hand);
                    ShowControl(_loggedInControl, AccessRight.GetString(917));
                    return;
                }

                if (accessibilities.Count == 1)
                {
                    _loadingControl.StatusIcon = LoadingControl.IconEnum.Planet;
                    ShowControl(_loadingControl, AccessRight.GetString(918));
                    _saleDescription = accessibilities[0].Sale;
                    SaveSelectedSale(_saleDescription);
                    new Thread(() =>
                        _userOperations.GetLicenses(_loggedInControl.LoggedUser, CurrentProductDescription, accessibilities[0]))
                        .Start();
                }
                else
                {
                    _selectSaleControl.Accessibilities = accessibilities;
                    ShowControl(_selectSaleControl, AccessRight.GetString(917));
                }
            }));
		}

		private void _userOperations_CreateHardwareFileDone(string fileContent)
		{
			Invoke(new MethodInvoker(() =>
			{
				// Clears any earlier sale, so an old choice cannot reach GetProxifierLicenseKey.
				_saleDescription = null;

				if (String.IsNullOrEmpty(fileContent))
				{
					InfoMessage.Show(AccessRight.GetString(695), ControlName, MessageBoxIcon.Hand);
					ShowControl(_loggedInControl, AccessRight.GetString(917));
				}
				else
				{
					_loadingControl.StatusIcon = LoadingControl.IconEnum.Planet;

					ShowControl(_loadingControl, AccessRight.GetString(918));
					new Thread(() =>
						_userOperations.GetAvailableSales(_loggedInControl.LoggedUser, CurrentProductDescription,
							fileContent)).Start();
				}
			}));

		}

        /// <summary>
        /// A null license shows errCode. Otherwise the license is kept in ProductLicense, and when
        /// the custom parameter "ProxifierRequired" is exactly "true" the second key is fetched
        /// before LicenseReceived is raised.
        /// </summary>
        private void _userOperations_GetLicensesDone(InstInterface.License license, ErrCode errCode)
        {
            Invoke(new MethodInvoker(() =>
                {
                    if (license == null)
                    {
                        InfoMessage.Show(errCode, ControlName, MessageBoxIcon.Hand);
                        ShowControl(_loggedInControl, AccessRight.GetString(917));
                        return;
                    }

                    ProductLicense = license;

                    if (CurrentProduct.GetCustomParam("ProxifierRequired") == "true")
                    {
                        _loadingControl.StatusIcon = LoadingControl.IconEnum.Planet;
                        ShowControl(_loadingControl, "Getting proxifier license key...");
                        new Thread(GetProxifierLicenseKey).Start();
                        return;
                    }

                    _loadingControl.StatusIcon = LoadingControl.IconEnum.Ok;
                    ShowControl(_loadingControl, AccessRight.GetString(916));

                    if (LicenseReceived != null)
                        LicenseReceived();
                }));
        }

        private void GetProxifierLicenseKey()
        {
            _userOperations.GetProxifierLicenseKey(_loggedInControl.LoggedUser, _saleDescription);
        }

		#endregion

		#region Public Methods

		/// <summary>
		/// Both values are set before the thread starts, so InitializeUserOperations and later
		/// callbacks see them.
		/// </summary>
		public void Init(IProductInstallInstruction product, bool isDemoWithLicense)
		{
			CurrentProduct = product;
			_demoWithLicense = isDemoWithLicense;

			new Thread(InitializeUserOperations).Start();
		}

		#endregion
		/// <summary>
		/// Set to default
		/// </summary>
		public void Reset()
		{
			// Clears the license and the signed-in user, then shows the sign-in control. Demo mode
			// passes empty text, which hides the operation label.
			pbWavesLogo.Visible = false;

			tableLayoutPanel1.Visible = true;

			ProductLicense = null;

            _loggedInControl.LoggedUser = null;

			if (_demoWithLicense)
				ShowControl(_demoAuthorizationControl, "");
			else ShowControl(_authorizationControl, AccessRight.GetString(918));
        }

		public void ShowControl(Control control, string operationText)
		{
			OperationText = operationText;

			// Clearing first keeps a single child in the panel. Controls.Clear does not dispose
			// the removed children, so the same instances are shown again later. A null control
			// leaves the panel empty.
			panelControls.Controls.Clear();
			if (control == null) return;
			panelControls.Controls.Add(control);
			control.Dock = DockStyle.Fill;
		}
    }
}
