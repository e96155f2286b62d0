using System.Drawing;

namespace Global.SpecialForms
{
    /// <summary>
    /// The async splash, plus the loading form that stays on the UI thread until the main form is
    /// shown.
    /// </summary>
    public class Splash : AsyncSplash
    {
        private static SplashForm _loadingForm;

        public Splash(string text, bool centerScreen = true, Point position = new Point())
            : base(text, centerScreen, position)
        {
        }

        /// <summary>
        /// Created on first use on the calling thread; a new one after the last was closed.
        /// </summary>
        public static SplashForm LoadingForm
        {
            get
            {
                if (_loadingForm == null || _loadingForm.IsDisposed)
                {
                    _loadingForm = new SplashForm();
                }
                return _loadingForm;
            }
        }
    }
}
