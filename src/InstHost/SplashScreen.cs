/*
 * Shows one shared static splash window while a SplashScreen instance lives: the constructor sets
 * its message and shows it, and Dispose hides it for reuse.
 */
using System;
using System.Windows.Forms;
using InstHost.Forms;

namespace InstHost
{
    internal partial class SplashScreen : IDisposable
    {
        private static readonly SplashForm splashForm;
        public static SplashForm SplashForm
        {
            get { return splashForm; }
        }

        static SplashScreen()
        {
            splashForm = new SplashForm();
        }

        public SplashScreen(string message)
        {
            IScnVgVVMxfJBF0awo6(this);
            SplashForm.Message = message;
            SplashForm.Show();
            // Processes queued window messages so the splash paints before the constructor
            // returns.
            Application.DoEvents();
        }

        public void Dispose()
        {
            SplashForm.Hide();
        }
    }
}
