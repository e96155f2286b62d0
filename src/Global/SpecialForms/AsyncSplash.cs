/*
 * Shows a SplashForm on its own STA thread with its own message loop, so the splash keeps painting
 * while the calling thread is busy. The constructor blocks until the form has been shown or the
 * thread has failed. Message moves text changes onto the splash thread with Invoke, and Dispose
 * closes the form there, then disposes it. On a test system no thread starts and the form stays
 * null, so Message returns empty text and Dispose returns at once.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using NLog;

namespace Global.SpecialForms
{
    public class AsyncSplash : IDisposable
    {
        /// <summary>
        ///     Логгер
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        private SplashForm _splashForm;

        /// <summary>
        /// Marked volatile so the constructor's polling loop sees the write made on the splash
        /// thread.
        /// </summary>
        private volatile bool _isInitialized;

        private readonly object _syncObj = new object();

        /// <summary>
        ///     Конструктор
        /// </summary>
        public AsyncSplash(string text, bool centerScreen = true, System.Drawing.Point position = new System.Drawing.Point())
        {
            if (Variables.IsTestSystem)
                return;

            var thread = new Thread(() =>
            {
                try
                {

                    _splashForm = new SplashForm
                    {
                        Message = text,
                        Location = position,
                        StartPosition = centerScreen ? FormStartPosition.CenterScreen : FormStartPosition.Manual,
                    };

                    if (centerScreen)
                    {
                        try
                        {
                            // Centers the form in the working area of its screen. Math.Max keeps
                            // the top-left corner on screen when the form is larger: a 1920-wide
                            // area and a 2000-wide form give X = bounds.X instead of bounds.X -
                            // 40.
                            var bounds = Screen.FromControl(_splashForm).WorkingArea;
                            _splashForm.Location = new System.Drawing.Point
                            {
                                X = Math.Max(bounds.X, bounds.X + (bounds.Width - _splashForm.Width) / 2),
                                Y = Math.Max(bounds.Y, bounds.Y + (bounds.Height - _splashForm.Height) / 2),
                            };
                        }
                        catch (Exception e)
                        {
                            Log.DebugException("AsyncSplash unable to calculate location", e);
                        }
                    }

                    // Shown fires while Application.Run is still looping. The finally also sets
                    // the flag, so a failure before showing does not leave the constructor polling
                    // forever.
                    _splashForm.Shown += (sender, args) => _isInitialized = true;
                    Application.Run(_splashForm);
                }
                catch (Exception e)
                {
                    Log.DebugException("AsyncSplash unable to run", e);
                }
                finally
                {
                    _isInitialized = true;
                }
            })
            {
                Name = "Async Splash thread"
            };

            // WinForms UI needs an STA thread, and the apartment state has to be set before Start.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            // Polls every 15 ms until the splash is shown or its thread has ended.
            while (!_isInitialized)
            {
                Thread.Sleep(15);
            }
        }

        /// <summary>
        ///     Установить текст лэйбла
        /// </summary>
        public string Message
        {
            get
            {
                if (_splashForm == null)
                    return string.Empty;

                if (_splashForm.IsDisposed)
                    return string.Empty;

                return _splashForm.Message;
            }
            set
            {
                if (_splashForm == null)
                    return;

                if (_splashForm.IsDisposed)
                    return;

                // Invoke needs a window handle, so text set before the handle exists is dropped.
                if (!_splashForm.IsHandleCreated)
                    return;

                _splashForm.Invoke((Action) (() => _splashForm.Message = value));
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            if (_splashForm == null)
                return;

            lock (_syncObj)
            {
                try
                {
                    // Close runs on the splash thread and ends its Application.Run loop. Any
                    // failure is logged at debug level and not thrown.
                    _splashForm.Invoke((Action) _splashForm.Close);
                    _splashForm.Dispose();
                    _splashForm = null;
                }
                catch (Exception e)
                {
                    Log.DebugException("AsyncSplash unable to close", e);
                }
            }
        }
    }
}
