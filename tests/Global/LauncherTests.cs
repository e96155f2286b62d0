/*
 * Checks the launcher's startup on both sides of its licence check. The first test calls the
 * non-public static Main by reflection, so its LicenseException arrives wrapped in a
 * TargetInvocationException, and it clears the test-system flag that Main sets. The second repeats
 * the later startup steps by hand and runs the main form until it closes itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Global;
using Global.SpecialForms;
using GallaNo_2_Trainer;
using InstUniPacker;
using Launcher;
using Xunit;

namespace GlobalTests
{
    public class LauncherTests
    {
        // The licence check stays in force: Main stops at it, after taking the test-system argument.
        [Fact]
        public void Main_EndsAtTheLicenceCheck()
        {
            var main = typeof(AppInitializer).Assembly.GetType("Launcher.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                // Main takes one string-array parameter, so the array is wrapped in an object
                // array for Invoke.
                var error = Assert.Throws<TargetInvocationException>(() => main.Invoke(null, new object[] { new[] { "18582" } }));
                Assert.IsType<LicenseException>(error.InnerException);
                Assert.True(Variables.IsTestSystem);
            }
            finally
            {
                // Variables.IsTestSystem is static, so it is reset in finally to keep the flag
                // from leaking into later tests even when an assertion fails.
                Variables.IsTestSystem = false;
            }
        }

        // What Program does after the licence check, in its order; the main form closes the loading form when shown.
        [Fact]
        public void AfterTheLicenceCheck_MainFormComesUpAndClosesLoadingForm()
        {
            AppInitializer.Initialize();
            DevExpress.UserSkins.OfficeSkins.Register();
            Assert.Contains("<RSAKeyValue>", new RsaUniPacker((string)null).GenKeysPair());
            GlobalSettings.Init();
            using (new Splash("18712", true, default(Point)))
            {
            }
            Splash.LoadingForm.Message = "18762";
            ((Control)Splash.LoadingForm).Show();
            Application.DoEvents();
            var loadingForm = Splash.LoadingForm;
            Assert.True(loadingForm.Visible);

            var mainForm = new NewMainForm();
            Assert.IsType<MyWizardControl>(mainForm.Controls[0].Controls[0]);
            // BeginInvoke queues Close to run after the Shown handler returns, so the form is
            // really shown and Application.Run returns once it closes.
            mainForm.Shown += (s, e) => mainForm.BeginInvoke((Action)mainForm.Close);
            Application.Run(mainForm);

            Assert.True(loadingForm.IsDisposed);
        }
    }
}
