/*
 * Runs a product instruction end to end inside a Sandbox. Each test builds a TestProduct whose
 * archive and uninstaller resource the sandbox writes, sets its Status and calls DoActions. It
 * then checks files under the sandbox root and keys under HKCU. The Install helper is shared by
 * the install, uninstall and update tests, so the later runs start from a real installed state.
 * xUnit creates a new instance for each test and disposes it afterwards, so every test gets a
 * sandbox of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using InstHost;
using InstInterface;
using InstInterface.InstallerActions;
using Microsoft.Win32;
using Xunit;

namespace Tests.Installer
{
	/// <summary>
	/// An instruction's install, rollback, uninstall and update runs on this machine's temp folder
	/// and Mono's registry.
	/// </summary>
	public class InstallRunTests : IDisposable
	{
		/// <summary>
		/// Created once per test instance, so each test has its own manufacturer name and temp
		/// root, and their registry keys stay apart.
		/// </summary>
		private readonly Sandbox box = new Sandbox();

		public void Dispose()
		{
			box.Dispose();
		}

		private string Profile(string version)
		{
			// This is where the instruction's profile is expected under HKCU: the sandbox's
			// manufacturer, the locale RU and the product App. For version 1.0 the path ends in
			// \Software\RU\App\1.0.
			return @"Software\" + box.Manufacturer + @"\Software\RU\App\" + version;
		}

		private static string UninstallEntry(string version)
		{
			// The entry is named Name_Locale_Version. Sandbox.Product records the same pattern so
			// that Dispose can delete it.
			return ProductProfile.UninstallerRoot + @"\App_RU_" + version;
		}

		private TestProduct Install(string version, RecordingProcessor processor, bool versionFolder = false)
		{
			TestProduct product = box.Product("App", version, processor);
			// With versionFolder set, the second base action, cast as the ExtractFilesAction,
			// unpacks into InstallProductPath instead of prog/App. The update test relies on this
			// to keep 1.0 and 2.0 in separate version folders.
			if (versionFolder)
				product.EditInstall = list => { ((ExtractFilesAction)list[1]).TargetDir = product.InstallProductPath; return list; };
			product.Status = ProductInstructionStatusEnum.Install;
			product.DoActions();
			return product;
		}

		[Fact]
		public void Install_run_registers_extracts_and_builds_the_uninstaller()
		{
			// Must come before the install, because the run builds UninstProduct.exe from the
			// "uninstall" zip this puts in place.
			box.UseUninstallerResource();
			RecordingProcessor processor = new RecordingProcessor();
			TestProduct product = Install("1.0", processor);

			Assert.Empty(processor.Errors);
			Assert.True(processor.Done);
			// Only the first and last progress reports are pinned: the run must start at 0 and end
			// at 100.
			Assert.Equal(0, processor.Percents[0]);
			Assert.Equal(100, processor.Percents[processor.Percents.Count - 1]);
			// The archive's app.exe holds "exe " plus the version, so this proves the 1.0 archive
			// was extracted to the default prog/App.
			Assert.Equal("exe 1.0", File.ReadAllText(box.In("prog/App/app.exe")));
			Assert.True(File.Exists(box.In("prog/App/data/readme.txt")));
			string uninstaller;
			using (RegistryKey profile = Sandbox.Key(Profile("1.0")))
			{
				Assert.Equal("guid-App", profile.GetValue(ProductProfile.ProductCodeKey));
				Assert.Equal("1.0", profile.GetValue(ProductProfile.VersionKey));
				uninstaller = (string)profile.GetValue(ProductProfile.UninstallerPathKey);
			}
			// The registered uninstaller is the one CreateUninstallerAction built.
			Assert.True(File.Exists(uninstaller));
			// FullName normalizes the registered path before it is compared with the sandbox path.
			Assert.Equal(box.In("prog/RU/App/1.0/UninstProduct.exe"), new FileInfo(uninstaller).FullName);
			using (RegistryKey entry = Sandbox.Key(UninstallEntry("1.0")))
				Assert.Equal("\"" + uninstaller + "\" -U", entry.GetValue("UninstallString"));
			Assert.True(File.Exists(box.In("prog/RU/App/1.0/Core/Uninstall.dll")));
			using (FileStream config = File.OpenRead(box.In("prog/RU/App/1.0/Uninstall.config")))
			{
				// Uninstall.config is AppSettings serialized as XML, and it must mark an uninstall
				// run with App preselected.
				AppSettings settings = (AppSettings)new XmlSerializer(typeof(AppSettings)).Deserialize(config);
				Assert.True(settings.Uninstall);
				Assert.Equal("App", settings.DefaultSelected);
			}
			// Two shortcuts, matching NeededShortcutsEnum.Both set in TestProduct.
			Assert.Equal(2, product.ProductShortcuts.Count);
		}

		[Fact]
		public void Failing_action_leads_to_the_rollback_of_what_ran()
		{
			RecordingProcessor processor = new RecordingProcessor();
			TestProduct product = box.Product("App", "1.0", processor);
			// Inserted at index 2, after the extraction at index 1, so app.exe already exists when
			// the failure hits and the rollback has something to undo.
			product.EditInstall = list => { list.Insert(2, new DebugErrorAction { StartPercent = 50 }); return list; };
			product.Status = ProductInstructionStatusEnum.Install;
			product.DoActions();

			// A failed run reports its error but never completion, so Done stays null. The last
			// error names the failing action.
			Assert.Null(processor.Done);
			Assert.Contains("DebugErrorAction", processor.Errors[processor.Errors.Count - 1]);
			Assert.True(File.Exists(box.In("prog/App/app.exe")));

			// The processor answers the error by rolling back.
			product.RollbackActions();
			// Rollback reports completion as false. It removes the folder, profile and uninstall
			// entry the earlier actions made, and Key returns null for the removed keys.
			Assert.False(processor.Done);
			Assert.False(Directory.Exists(box.In("prog/App")));
			Assert.Null(Sandbox.Key(Profile("1.0")));
			Assert.Null(Sandbox.Key(UninstallEntry("1.0")));
		}

		[Fact]
		public void Uninstall_run_removes_what_the_install_recorded()
		{
			box.UseUninstallerResource();
			RecordingProcessor processor = new RecordingProcessor();
			TestProduct product = Install("1.0", processor);
			string appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), product.ProductAppDataPath);
			// Created by hand so the run can show that UninstallIsDeleteFromAppData deletes it.
			Directory.CreateDirectory(appData);

			// Reset so the asserts below see the uninstall run's own result, not the install's
			// true.
			processor.Done = null;
			product.Status = ProductInstructionStatusEnum.Uninstall;
			product.UninstallIsDeleteFromAppData = true;
			product.DoActions();

			Assert.Empty(processor.Errors);
			Assert.True(processor.Done);
			Assert.False(Directory.Exists(box.In("prog/App")));
			Assert.False(Directory.Exists(box.In("prog/RU/App/1.0")));
			Assert.Null(Sandbox.Key(Profile("1.0")));
			Assert.Null(Sandbox.Key(UninstallEntry("1.0")));
			Assert.False(Directory.Exists(appData));
		}

		[Fact]
		public void Update_run_installs_the_new_copy_then_removes_the_old()
		{
			box.UseUninstallerResource();
			// Installed into its version folder so that the old copy can be removed without
			// touching 2.0.
			Install("1.0", new RecordingProcessor(), true);
			string oldUninstaller;
			using (RegistryKey profile = Sandbox.Key(Profile("1.0")))
				oldUninstaller = (string)profile.GetValue(ProductProfile.UninstallerPathKey);
			// Describes the installed 1.0. InstallDir takes the registered uninstaller path, and
			// RegistryPath is the same key Profile("1.0") opens.
			ProductDescription old = new ProductDescription
			{
				Manufacturer = box.Manufacturer, Name = "App", Locale = "RU", Version = "1.0", InstallDir = oldUninstaller,
				RegistryPath = @"Software\" + box.Manufacturer + @"\Software\RU\App\1.0"
			};

			RecordingProcessor processor = new RecordingProcessor();
			TestProduct update = box.Product("App", "2.0", processor);
			// Cleared so the final assert shows that the update run itself sets InstallPath back
			// to root/prog.
			processor.InstallPath = null;
			update.UpdatedProduct = old;
			update.EditInstall = list => { ((ExtractFilesAction)list[1]).TargetDir = update.InstallProductPath; return list; };
			// As the product instructions build it: the install, then the removal of the old copy.
			update.Update = () =>
			{
				List<InstallerAction> result = update.NewInstallActions();
				// Integer halving squeezes the install into the lower half of the progress range:
				// 100 becomes 50, and an odd 95 becomes 47. This leaves 50 onward for removing the
				// old copy.
				result.ForEach(a => a.StartPercent /= 2);
				GetFileListAction fileList = new GetFileListAction { StartPercent = 50, RegistryPath = old.RegistryPath };
				result.Add(fileList);
				// RemoveFilesAction takes fileList.PathList when the list is built, before
				// GetFileListAction runs. It follows that action at 55 percent.
				result.Add(new RemoveFilesAction { StartPercent = 55, PathList = fileList.PathList });
				// Only 1.0's profile and uninstall entry may go; the last asserts require 2.0's to
				// remain.
				result.Add(new UnregisterProductAction { StartPercent = 95, Updated = old });
				return result;
			};
			update.Status = ProductInstructionStatusEnum.Update;
			update.DoActions();

			Assert.Empty(processor.Errors);
			Assert.True(processor.Done);
			Assert.Equal(box.In("prog"), processor.InstallPath);
			Assert.Equal("exe 2.0", File.ReadAllText(box.In("prog/Exdat/RU/App/2.0/app.exe")));
			Assert.False(Directory.Exists(box.In("prog/Exdat/RU/App/1.0")));
			Assert.Null(Sandbox.Key(Profile("1.0")));
			Assert.Null(Sandbox.Key(UninstallEntry("1.0")));
			Assert.NotNull(Sandbox.Key(Profile("2.0")));
			Assert.NotNull(Sandbox.Key(UninstallEntry("2.0")));
		}
	}
}
