/*
 * Starts the Windows Forms application. The static constructor prepares the bootstrap helpers and
 * the logger before Main runs. Main checks the arguments for a test-mode flag, validates the
 * license, sets up skins, exception handlers and culture, and stores a generated key pair. It then
 * starts a worker thread, loads settings, shows splash screens and hands control to the main
 * form's message loop.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

using NLog;
using Global;
using Global.SpecialForms;
using InstUniPacker;

#region Launcher
namespace Launcher {
    /// <summary>
    /// LicenseManager.Validate in Main uses this provider and throws LicenseException if no license
    /// is granted, so startup stops there.
    /// </summary>
    [LicenseProvider(typeof(LicenseHost))]
    internal static class Program {
        private static readonly Logger Log;

        /// <summary>
        /// Holds an empty string from the static constructor until Main replaces it with the result
        /// of GenKeysPair, which is why it is typed as object.
        /// </summary>
        private static object keysPair;

        [STAThread]
        private static void Main(string[] args) {
            Bootstrap2.Initialize();
            // Only the first matching argument matters, because the loop breaks on it.
            for (int i = 0; i < args.Length; i++) {
                if (args[i] == Bootstrapper.GetString(18582)) {
                    Global.Variables.IsTestSystem = true;
                    Process.GetCurrentProcess().StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    break;
                }
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            LicenseManager.Validate(typeof(Program));
            AppInitializer.Initialize();
            DevExpress.UserSkins.OfficeSkins.Register();
            // Exceptions thrown before this point are not routed to these handlers.
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            Application.ThreadException += OnThreadException;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(Bootstrapper.GetString(18608));
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Bootstrapper.GetString(18622));
            keysPair = new RsaUniPacker(null).GenKeysPair();
            // A new Thread is a foreground thread by default, so it can keep the process alive
            // after the main form closes.
            new Thread(WarmUp).Start();
            Log.Trace(Bootstrapper.GetString(18630));
            GlobalSettings.Init();
            // The splash is disposed when the using block ends, before the loading form is shown.
            using (new Splash(Bootstrapper.GetString(18712), true, default(Point))) {
                ShowSplash(true);
            }
            Splash.LoadingForm.Message = Bootstrapper.GetString(18762);
            Splash.LoadingForm.Show();
            // Lets the loading form paint before the main form is constructed and the thread is
            // blocked.
            Application.DoEvents();
            Application.Run(new GallaNo_2_Trainer.NewMainForm());
        }

        private static void OnThreadException(object sender, ThreadExceptionEventArgs e) {
            Log.ErrorException("Unhandled exception on the UI thread", e.Exception);
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e) {
        }

        private static void ShowSplash(bool visible) {
        }

        private static void WarmUp() {
        }

        /// <summary>
        /// Runs before Main, so Log is ready by its first use at the trace call.
        /// </summary>
        static Program() {
            Bootstrap2.Initialize();
            Bootstrapper.Initialize();
            Log = LogManager.GetCurrentClassLogger();
            keysPair = string.Empty;
        }
    }
}
#endregion
