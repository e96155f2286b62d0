/*
 * Exercises settings storage in a temporary folder made for each test instance and deleted on
 * Dispose. SettingsDataStructure values are saved as JSON and reloaded, and legacy files are made
 * by binary-serializing a structure's DataSource table. The other tests drive GlobalSettings
 * through the location manager, feed BaseSettings files and folders, and check location paths and
 * the command-line option. SettingsLocationManager.Instance and GlobalSettings are shared state,
 * so the tests that use them first point the manager at this instance's folder.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Global;
using Global.SettingsManager;
using Xunit;
using Components = Global.SettingsManager.Enums.Components;
using Products = Global.SettingsManager.Enums.Products;
using SettingsType = Global.SettingsManager.Enums.SettingsType;

namespace GlobalTests
{
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own GUID-named folder and no
        /// files are shared between tests.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "GlobalTests." + Guid.NewGuid().ToString("N"));

        public SettingsTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // Deletes recursively because the tests leave settings files, JSON companions and a
            // Settings subfolder inside.
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Produces a file in the legacy format: one Main/Sub/Count row, with the table named
        /// "Settings", serialized by BinaryFormatter with no JSON file beside it. Returns the full
        /// path.
        /// </summary>
        private string WriteLegacyFile(string name, int count)
        {
            var file = Path.Combine(_dir, name);
            var old = new SettingsDataStructure();
            old.WriteSetting("Main", "Sub", "Count", count);
            old.DataSource.TableName = "Settings";
            using (var stream = File.Create(file))
            {
                new BinaryFormatter().Serialize(stream, old.DataSource);
            }
            return file;
        }

        // Each kind of value goes to JSON and back; a legacy binary file is read when no JSON stands beside it.
        [Fact]
        public void SettingsDataStructure_SavesJsonReloadsAndReadsLegacy()
        {
            var file = Path.Combine(_dir, "a.settings");
            var date = new DateTime(2020, 5, 17, 8, 30, 0);
            var settings = new SettingsDataStructure();
            settings.WriteSetting("Main", "Sub", "Flag", true);
            settings.WriteSetting("Main", "Sub", "Count", 3);
            // A second write to the same key replaces the value instead of adding a row. Five
            // writes therefore leave four rows, which is the count asserted after reloading.
            settings.WriteSetting("Main", "Sub", "Count", 7);
            settings.WriteSetting("Main", "Sub", "Name", "abc");
            settings.WriteSetting("Main", "Other", "Date", date);
            Assert.True(settings.SaveToFile(file));

            var loaded = new SettingsDataStructure();
            Assert.True(loaded.LoadFromFile(file));
            Assert.Equal(4, loaded.DataSource.Rows.Count);
            Assert.True(loaded.ReadSetting<bool>("Main", "Sub", "Flag"));
            Assert.Equal(7, loaded.ReadSetting<int>("Main", "Sub", "Count"));
            Assert.Equal("abc", loaded.ReadSetting<string>("Main", "Sub", "Name"));
            Assert.Equal(date, loaded.ReadSetting<DateTime>("Main", "Other", "Date"));
            // The non-generic overload with its extra arguments also returns the stored DateTime
            // unchanged after the JSON round trip.
            Assert.Equal(date, loaded.ReadSetting("Main", "Other", "Date", true, null));

            var legacy = new SettingsDataStructure();
            // The legacy file has no JSON companion, so the binary table is what LoadFromFile
            // reads.
            Assert.True(legacy.LoadFromFile(WriteLegacyFile("legacy.settings", 9)));
            Assert.Equal(9, legacy.ReadSetting<int>("Main", "Sub", "Count"));
        }

        // A missing setting read with a default stores the default in the file it was loaded from, also after a read without one, which gives null.
        [Fact]
        public void SettingsDataStructure_MissingSettingTakesDefaultAndSavesIt()
        {
            var file = WriteLegacyFile("b.settings", 1);
            var settings = new SettingsDataStructure();
            settings.LoadFromFile(file);
            // A read with no default returns null and stores nothing, yet it does not stop the
            // later reads with defaults from saving.
            Assert.Null(settings.ReadSetting("Main", "Sub", "Absent"));
            Assert.Equal(4, settings.ReadSetting<int>("Main", "Sub", "Absent", 4));
            // Each read with a default writes that default back to the file the structure was
            // loaded from. Here "Absent" gets 4 and "Limit" gets 5.
            Assert.Equal(5, settings.ReadSetting<int>("Main", "Sub", "Limit", 5));

            // A fresh structure on the same path shows the two saved defaults next to the original
            // Count of 1.
            var reloaded = new SettingsDataStructure();
            Assert.True(reloaded.LoadFromFile(file));
            Assert.Equal(5, reloaded.ReadSetting<int>("Main", "Sub", "Limit"));
            Assert.Equal(1, reloaded.ReadSetting<int>("Main", "Sub", "Count"));
            Assert.Equal(4, reloaded.ReadSetting<int>("Main", "Sub", "Absent"));
        }

        // Groups and sub-groups write through GlobalSettings, which saves to and loads from the settings location.
        [Fact]
        public void SettingsGroups_ForwardToGlobalSettings()
        {
            // Pointing the singleton at this test's folder before Init keeps the files
            // GlobalSettings writes inside the folder that Dispose deletes.
            SettingsLocationManager.Instance.Init(_dir);
            GlobalSettings.Init();
            new SettingsDataGroup("Trainer").WriteSettings("Window", "Width", 640);
            // Writing through a group saves at once, and the JSON file sits at
            // GlobalSettings.FileName with ".json" appended.
            Assert.True(File.Exists(GlobalSettings.FileName + ".json"));

            // Running Init again before reading means the value of 640 has to come back through a
            // reload.
            GlobalSettings.Init();
            Assert.Equal(640, new SettingsDataSubGroup("Trainer", "Window").ReadSettings<int>("Width", 0));
            // The sub-group ("Trainer", "Window") and the group "Trainer" with sub-key "Window"
            // reach the same stored value.
            Assert.Equal(640, new SettingsDataGroup("Trainer").ReadSettings<int>("Window", "Width", 0));
        }

        // A folder of settings files and single files, with each answer code.
        [Fact]
        public void BaseSettings_AddsFolderAndFilesWithEachAnswer()
        {
            var good = WriteLegacyFile("good.settings", 2);
            var bad = Path.Combine(_dir, "bad.settings");
            File.WriteAllText(bad, "no settings");
            var baseSettings = new BaseSettings();

            // Adding the folder returns Success even though it also holds a file with no settings.
            // That file is then absent from the list, so GetSettingsStructure gives null for it.
            Assert.Equal(BaseSetingsFileManagerAnswer.Success, baseSettings.AddSettingsDirectory(_dir));
            Assert.Equal(2, baseSettings.GetSettingsStructure(good).ReadSetting<int>("Main", "Sub", "Count"));
            Assert.Null(baseSettings.GetSettingsStructure(bad));
            Assert.Equal(BaseSetingsFileManagerAnswer.FileAlreadyExistsInTheList, baseSettings.AddSettingsFile(good));
            Assert.Equal(BaseSetingsFileManagerAnswer.FileDoesNotContainSettings, baseSettings.AddSettingsFile(bad));
            Assert.Equal(BaseSetingsFileManagerAnswer.FileDoesNotExists, baseSettings.AddSettingsFile(Path.Combine(_dir, "none.settings")));
            // A missing folder returns GeneralError, while a missing single file returns
            // FileDoesNotExists.
            Assert.Equal(BaseSetingsFileManagerAnswer.GeneralError, baseSettings.AddSettingsDirectory(Path.Combine(_dir, "none")));
            Assert.Equal(BaseSetingsFileManagerAnswer.Success, baseSettings.RemoveSettingsFile(good));
            // A second removal of the same file reports it as not present.
            Assert.Equal(BaseSetingsFileManagerAnswer.FileDoesNotExists, baseSettings.RemoveSettingsFile(good));
        }

        // The profile paths, and "-sp <path>" taken out of the arguments.
        [Fact]
        public void SettingsLocations_GivePathsAndTakeSpArgument()
        {
            // The location ends with the product, its version number and the component as path
            // segments.
            Assert.EndsWith("\\CyneRex\\GallaNo\\2\\GallaNoTrainer", SettingsLocation.GetSettingsLocation(Products.GallaNo, 2, Components.GallaNoTrainer));
            // A version of -1 gives a Debug segment in place of the version, and no component
            // segment follows.
            Assert.EndsWith("\\CyneRex\\GallaNo\\Debug", SettingsLocation.GetSettingsLocation(Products.GallaNo, -1));

            // "-SP" matches the option regardless of case. The option and the path after it are
            // removed, and the remaining arguments keep their order.
            Assert.Equal(new[] { "a", "b" }, SettingsLocationManager.InitFromCommandArguments(new[] { "a", "-SP", _dir, "b" }));
            Assert.Equal(_dir, SettingsLocationManager.Instance.BaseLocation);
            // The Settings location is the base path plus "Settings" with a trailing backslash,
            // and the folder is created on demand.
            Assert.Equal(Path.Combine(_dir, "Settings") + "\\", SettingsLocationManager.Instance.GetLocation(SettingsType.Settings));
            Assert.True(Directory.Exists(Path.Combine(_dir, "Settings")));
            // External assemblies are looked up under the application's startup path, not under
            // the -sp base.
            Assert.StartsWith(Application.StartupPath, SettingsLocationManager.Instance.GetLocation(SettingsType.ExternalAssemblies));
            // An option given last, with no path after it, throws a plain Exception.
            Assert.Throws<Exception>(() => SettingsLocationManager.InitFromCommandArguments(new[] { "a", "-sp" }));
        }
    }
}
