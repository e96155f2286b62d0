using System;
using System.Reflection;
using System.Threading;
using DevExpress.XtraBars.Ribbon;
using Global.Ribbon;
using Global.SettingsManager.Gecko;
using Global.SpecialForms;
using Xunit;

namespace GlobalTests
{
    public class SpecialFormsTests
    {
        private static SplashForm FormOf(AsyncSplash splash)
        {
            return (SplashForm)typeof(AsyncSplash).GetField("_splashForm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(splash);
        }

        private static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(25);
            }
            Assert.True(condition());
        }

        // The splash runs its form on its own thread, takes a new message there and closes on Dispose.
        [Fact]
        public void AsyncSplash_ShowsTakesMessageAndCloses()
        {
            var splash = new AsyncSplash("Loading");
            var form = FormOf(splash);
            WaitFor(() => form.IsHandleCreated && form.Visible);
            Assert.Equal("Loading", splash.Message);

            splash.Message = "Step 2";
            Assert.Equal("Step 2", splash.Message);

            splash.Dispose();
            Assert.True(form.IsDisposed);
            Assert.Equal(string.Empty, splash.Message);
        }

        // The launcher disposes its splash right after creating it: the splash must still close.
        [Fact]
        public void AsyncSplash_DisposedAtOnceStillCloses()
        {
            AsyncSplash splash;
            SplashForm form;
            using (splash = new AsyncSplash("Loading"))
            {
                form = FormOf(splash);
            }
            WaitFor(() => form.IsDisposed);
            Assert.Null(FormOf(splash));
        }

        // The transparent ribbon builds its own view info, whose page header is the custom one.
        [Fact]
        public void TransparentRibbonControl_BuildsItsViewInfo()
        {
            RibbonControl ribbon = new TransparentRibbonControl();
            Assert.IsType<CustomRibbonPageHeaderViewInfo>(ribbon.ViewInfo.Header);
            Assert.Same(ribbon, ribbon.ViewInfo.Header.ViewInfo.Ribbon);
        }

        // The browser defaults; the hardware concurrency is this machine's processor count.
        [Fact]
        public void ZenvalorDefaultSettings_GivesDefaults()
        {
            Assert.Equal(Environment.ProcessorCount.ToString(), ZenvalorDefaultSettings.DefaultUserAgentHardwareConcurrency);
            Assert.Contains(ZenvalorDefaultSettings.DefaultUserAgentOsCpu, ZenvalorDefaultSettings.DefaultUserAgent);
        }
    }
}
