using System;
using System.Linq;
using Global.SettingsManager;
using Products = Global.SettingsManager.Enums.Products;

namespace Launcher {
    /// <summary>
    /// Points the settings location at the trainer's profile folder, or at the path given by
    /// "-sp &lt;path&gt;".
    /// </summary>
    public static class AppInitializer {
        public static void Initialize() {
            var args = Environment.GetCommandLineArgs();
            if (args.Any(a => a.Equals("-sp", StringComparison.OrdinalIgnoreCase))) {
                SettingsLocationManager.InitFromCommandArguments(args);
            }
            else {
                SettingsLocationManager.Instance.Init(Products.GallaNo, 2);
            }
        }
    }
}
