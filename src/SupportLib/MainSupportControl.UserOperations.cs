/*
 * Sets up the UserOperations object on a worker thread, wires its completion callbacks and the
 * child controls' click callbacks to handlers on this control, and fills the sign-in fields from
 * credentials stored in the registry. InitializeUserOperations runs off the UI thread and passes
 * LoadAuthInfo back with Invoke, so SubscribeEvents always runs after _userOperations exists. The
 * other members save the chosen sale under the current user's registry hive, build the hardware
 * file from a temporary copy that is then removed, and handle the result of adding a demo sale.
 */
using System;
using System.IO;
using System.Web;
using InstResources;
using InstInterface;
using System.Windows.Forms;
using Microsoft.Win32;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DotNet4Replacement;

namespace SupportLib
{
    public partial class MainSupportControl : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Runs on the thread started by Init. A failed Init only shows a message, and LoadAuthInfo
        /// still runs after it.
        /// </summary>
        private void InitializeUserOperations()
        {
            _userOperations = new UserOperations();
            _userOperations.Init();

            if (!_userOperations.Initialized)
                InfoMessage.Show(ErrCode.UnknownError, "Initialization error", MessageBoxIcon.Hand);

            // Invoke blocks this worker until LoadAuthInfo has finished on the UI thread, which
            // owns the child controls it changes.
            Invoke(new MethodInvoker(LoadAuthInfo));
        }

        /// <summary>
        /// Assigns single delegates rather than adding with +=, so a repeat call replaces the
        /// handlers instead of doubling them. It must run after _userOperations is created, or the
        /// assignments on it throw NullReferenceException.
        /// </summary>
        private void SubscribeEvents()
        {
            _authorizationControl.ClickAuthorize = _authorizationControl_ClickAuthorize;
            _demoAuthorizationControl.ClickAuthorize = _demoAuthorizationControl_ClickAuthorize;
            _userOperations.GetUserDone = _userOperations_GetUserDone;
            _userOperations.AddDemoSaleDone = _userOperations_AddDemoSaleDone;
            _loggedInControl.ClickGetLicense = _loggedInControl_ClickGetLicense;
            _userOperations.CreateHardwareFileDone = _userOperations_CreateHardwareFileDone;
            _userOperations.GetAvailableSalesDone = _userOperations_GetSaleAccessibilitiesDone;
            _selectSaleControl.AccessibilitySelected = _selectSaleControl_AccessibilitySelected;
            _userOperations.GetLicensesDone = _userOperations_GetLicensesDone;
            _userOperations.GetProxifierLicenseKeyDone = _userOperations_GetProxifierLicenseKey_Done;
        }

        private void LoadAuthInfo()
        {
            SubscribeEvents();

            string login = null;
            string password = null;

            // With stored credentials the demo control switches to login mode, with the stored
            // password marked as a hash. Without them it stays in registration mode. Locale is set
            // in both cases.
            if (_demoWithLicense)
            {
                if (UserAuthInfo.GetAuthInfoFromRegistry(CurrentProductDescription.Manufacturer, CurrentProductDescription.Locale, CurrentProductDescription.Name, ref login, ref password))
                {
                    _demoAuthorizationControl.Login = login;
                    _demoAuthorizationControl.Password = password;
                    _demoAuthorizationControl.IsHash = true;
                    _demoAuthorizationControl.IsLoginMode = true;
                }
                else
                {
                    _demoAuthorizationControl.IsLoginMode = false;
                }
                _demoAuthorizationControl.Locale = CurrentProductDescription.Locale;
            }
            else if (UserAuthInfo.GetAuthInfoFromRegistry(CurrentProductDescription.Manufacturer, CurrentProductDescription.Locale, CurrentProductDescription.Name, ref login, ref password))
            {
                _authorizationControl.Login = login;
                _authorizationControl.Password = password;
                _authorizationControl.IsHash = true;
                _authorizationControl.Locale = CurrentProductDescription.Locale;
            }

            // Reset hides the logo, shows the layout table and puts up the sign-in control that
            // matches the mode.
            Reset();
        }

        /// <summary>
        /// Writes the sale Id under HKCU\Software\Locale\Name\Version, opening the key writable or
        /// creating it if it is missing. Any exception is only logged, so the license request that
        /// follows still goes ahead.
        /// </summary>
        private void SaveSelectedSale(SaleDescription selectedSaleDescription)
        {
            try
            {
                string keyPath = string.Format(@"Software\{0}\{1}\{2}", CurrentProductDescription.Locale, CurrentProductDescription.Name, CurrentProductDescription.Version);
                using (RegistryKey productRegistryKey = Registry.CurrentUser.OpenSubKey(keyPath, true) ?? Registry.CurrentUser.CreateSubKey(keyPath))
                {
                    if (productRegistryKey != null)
                    {
                        productRegistryKey.SetValue("SaleId", selectedSaleDescription.Id);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteE("Cannot save selected sale: " + e);
            }
        }

        /// <summary>
        /// Runs on the thread started by _loggedInControl_ClickGetLicense. The file content comes
        /// back through the CreateHardwareFileDone callback.
        /// </summary>
        private void CreateHardwareFile()
        {
            // Reading HidGenPath writes the resource file; the finally block removes the folder
            // whether or not CreateHardwareFile throws.
            string fileName = HidGenPath;
            try
            {
                _userOperations.CreateHardwareFile(fileName);
            }
            finally
            {
                try
                {
                    // Removes the whole temporary folder that holds the file. A failed delete is
                    // logged and not rethrown.
                    var path = Path.GetDirectoryName(fileName);
                    if (path != null && Directory.Exists(path))
                    {
                        Directory.Delete(path, true);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Write(string.Format("File was not created: {0}", ex));
                }
            }
            // Reached only when CreateHardwareFile returns normally. If it throws, the exception
            // continues after the cleanup and this flag is not set.
            _loggedInControl.ClickGetLicenseDone = true;
        }

        /// <summary>
        /// Callback for AddDemoSaleForUser, which GetUserDone calls in demo mode. Success shows the
        /// logged-in view for the user, and failure shows the error and resets.
        /// </summary>
        private void _userOperations_AddDemoSaleDone(User user, bool addDemoResult, ErrCode errCode)
        {
            Invoke(new MethodInvoker(() =>
            {
                if (addDemoResult)
                {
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
    }
}
