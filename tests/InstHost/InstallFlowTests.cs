/*
 * Drives the installer wizard end to end through the WizardFormTests.Wizard helper and checks the
 * results on disk under a temporary root and in the current user's registry. Each test calls Clean
 * before it starts and again in finally, so the product key, the uninstaller entry and the install
 * tree are gone both before and after the test. InstallInto walks the pages up to the folder
 * choice. The tests then cover a fresh install, an install whose instructions come from their own
 * assembly, an update over an older registered copy, a relaunch of the installed uninstaller, a
 * cancel in the middle of an install, and the test page. Controls, fields and methods the form
 * keeps private are reached by reflection.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using InstHost;
using InstInterface;
using Microsoft.Win32;
using Xunit;
using Wizard = Tests.Host.WizardFormTests.Wizard;

namespace Tests.Host
{
	/// <summary>
	/// Install, update and uninstall run through the wizard from Program's own form, checked on disk and in the registry.
	/// </summary>
	public class InstallFlowTests
	{
		/// <summary>
		/// The chosen install folder. Product files and the uninstaller both land under it, so
		/// deleting it removes everything the install wrote to disk.
		/// </summary>
		private static readonly string Folder = Path.Combine(Path.GetTempPath(), "InstallFlowTests");
		/// <summary>
		/// Product files go under an Exdat segment, then locale, product name and version.
		/// </summary>
		private static readonly string ProductDir = Path.Combine(Folder, "Exdat", "RU", "GallaNo MCS", "2.8.1.0");
		/// <summary>
		/// The uninstaller sits beside the Exdat tree, under locale, product name and version with
		/// no Exdat segment.
		/// </summary>
		private static readonly string UninstallDir = Path.Combine(Folder, "RU", "GallaNo MCS", "2.8.1.0");
		/// <summary>
		/// The current-user key for this version. It holds the version value and a "disc" subkey
		/// whose value names are the installed file paths.
		/// </summary>
		private const string ProductKey = @"Software\CyneRex\Software\RU\GallaNo MCS\2.8.1.0";

		/// <summary>
		/// From the welcome page through the chosen folder into the files page (or up to the folder page).
		/// </summary>
		private static void InstallInto(Wizard ui, bool start = true)
		{
			ui.ToAgreedTerms();
			ui.Next();
			// The page change is waited for, not assumed, before the folder control is set.
			ui.WaitFor(() => ui.Page == ui.Get<WizardPage>("choosePathPage"));
			ui.Get<ChoosePathControl>("choosePathControl").ChosenPath = Folder;
			// With start false the wizard stays on the folder page, so the cancel test can start
			// the install itself.
			if (start)
				ui.Next();
		}

		private static void Clean()
		{
			// Passing false makes DeleteSubKeyTree skip a missing key instead of throwing, so
			// Clean also works when nothing is installed.
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\CyneRex", false);
			Registry.CurrentUser.DeleteSubKeyTree(ProductProfile.UninstallerRoot + @"\GallaNo MCS_RU_2.8.1.0", false);
			if (Directory.Exists(Folder))
				Directory.Delete(Folder, true);
		}

		[Fact]
		public void FreshInstallExtractsRegistersMakesTheTickedShortcutsReportsAndRunsTheProgramAfter()
		{
			Clean();
			// The WSH stand-in writes where the hidden path pieces (their ids) put the links.
			string desktopLink = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "4972GallaNo MCS RU 2.8.1.013094";
			// The menu paths are built by plain concatenation onto the special folder, like the
			// desktop link. The finally deletes the link first, so the non-recursive
			// Directory.Delete meets an empty folder.
			string menuFolder = Environment.GetFolderPath(Environment.SpecialFolder.Programs) + "4972CyneRex4972GallaNo MCS4972";
			string menuLink = menuFolder + "4972GallaNo MCS RU 2.8.1.013094";
			string errFile = Path.GetTempFileName();
			// Keeps the value dup returns for descriptor 2, so standard error can be put back
			// after being pointed at errFile.
			int savedErr = TestModeTests.dup(2);
			try
			{
				using (var ui = new Wizard())
				{
					InstallInto(ui);
					ui.WaitFor(() => ui.Page == ui.Get<WizardPage>("createShortcutsPage"));
					Assert.True(File.Exists(Path.Combine(ProductDir, "Progs", "GallaNoMCS.exe")));
					Assert.True(File.Exists(Path.Combine(UninstallDir, "UninstProduct.exe")));
					// Only the Uninstall.config written beside the uninstaller says true. The
					// running installer's own setting stays false.
					Assert.True(AppSettings.Instance.Uninstall == false && File.ReadAllText(Path.Combine(UninstallDir, "Uninstall.config")).Contains("<Uninstall>true</Uninstall>"));
					using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ProductKey))
					{
						Assert.Equal("2.8.1.0", key.GetValue(ProductProfile.VersionKey));
						// Each installed file is recorded as a value name under "disc", the same
						// shape the update test builds by hand.
						Assert.Contains(Path.Combine(ProductDir, "Progs", "GallaNoMCS.exe"), key.OpenSubKey("disc").GetValueNames());
					}
					using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ProductProfile.UninstallerRoot + @"\GallaNo MCS_RU_2.8.1.0"))
						Assert.EndsWith(@"UninstProduct.exe"" -U", (string)key.GetValue("UninstallString"));

					// Diagnostic's shortcut is unticked.
					CheckedListBoxControl shortcuts = (CheckedListBoxControl)typeof(ShortcutsControl).GetField("listShortcuts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ui.Get<ShortcutsControl>("shortcutsControl"));
					shortcuts.Items[2].CheckState = CheckState.Unchecked;
					ui.Next();
					Assert.True(File.Exists(desktopLink));
					Assert.True(File.Exists(menuLink));
					// The unticked entry leaves no link in the menu folder, while the ticked ones
					// were written.
					Assert.False(File.Exists(menuFolder + "4972Diagnostic13094"));

					// Creating shortcuts moves to the run-after page with no wait.
					Assert.Same(ui.Get<WizardPage>("runAfterPage"), ui.Page);
					ui.Next();
					Assert.Same(ui.Get<CompletionWizardPage>("completionWizardPage1"), ui.Page);
					ListBox report = (ListBox)typeof(FinalReportControl).GetField("imageListBoxControl1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ui.Get<FinalReportControl>("finalReportControl"));
					// Assert.Single fails if the report holds anything other than one line for the
					// one product.
					Assert.Equal("GallaNo MCS: RU v:2.8.1.0: Installed.", Assert.Single(report.Items.Cast<object>()).ToString());
					// The started program inherits this standard error.
					using (var err = new FileStream(errFile, FileMode.Create))
						TestModeTests.dup2((int)err.SafeFileHandle.DangerousGetHandle(), 2);
				}
				// The form's release starts the installed launcher, which loads its libraries and ends at its licence check.
				for (int i = 0; i < 300 && !File.ReadAllText(errFile).Contains("Exception"); i++)
					Thread.Sleep(100);
				// The poll above gives the launcher at most 300 × 100 ms, about 30 s, to write an
				// exception. Standard error is restored right after, and the finally restores it
				// again for runs that fail earlier.
				TestModeTests.dup2(savedErr, 2);
				Assert.Contains("LicenseException", File.ReadAllText(errFile));
				// No FileNotFoundException shows that every library the launcher loads before its
				// licence check was installed beside it.
				Assert.DoesNotContain("FileNotFoundException", File.ReadAllText(errFile));
			}
			finally
			{
				TestModeTests.dup2(savedErr, 2);
				File.Delete(errFile);
				File.Delete(desktopLink);
				File.Delete(menuLink);
				if (Directory.Exists(menuFolder))
					Directory.Delete(menuFolder);
				Clean();
			}
		}

		[Fact]
		public void ExtInstallTakesTheInstructionsFromTheirAssembly()
		{
			Clean();
			try
			{
				using (var ui = new Wizard(true))
				{
					InstallInto(ui);
					ui.WaitFor(() => ui.Page == ui.Get<WizardPage>("createShortcutsPage"));
					// The current product's instructions type comes from the
					// ProductInstructions.3011 assembly, not from InstHost.
					Assert.Equal("ProductInstructions.3011", ui.Get<IProductInstallInstruction>("_currentProduct").GetType().Assembly.GetName().Name);
					Assert.True(File.Exists(Path.Combine(ProductDir, "Progs", "GallaNoMCS.exe")));
				}
			}
			finally
			{
				Clean();
			}
		}

		[Fact]
		public void UpdateInstallsThisVersionOverTheOlderCopyAndRemovesIt()
		{
			Clean();
			// 2.7.0.0 as this installer leaves it: registered with its uninstaller and file list.
			string oldDir = Path.Combine(Folder, "Exdat", "RU", "GallaNo MCS", "2.7.0.0");
			string oldProgram = Path.Combine(oldDir, "Progs", "GallaNoMCS.exe");
			string oldSettings = Path.Combine(oldDir, "Progs", "RC2", "settings.xml");
			Directory.CreateDirectory(Path.GetDirectoryName(oldSettings));
			File.WriteAllText(oldProgram, "old");
			File.WriteAllText(oldSettings, "kept");
			const string oldKey = @"Software\CyneRex\Software\RU\GallaNo MCS\2.7.0.0";
			// The values mirror what an install writes to its product key, so the wizard takes
			// this key as an installed older copy.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(oldKey))
			{
				key.SetValue("Product Guid", "b7ec6d35-81de-414b-b4db-de0bcdcc3a7f");
				key.SetValue("Build date", new DateTime(2016, 1, 1).ToBinary().ToString());
				key.SetValue("Version", "2.7.0.0");
				key.SetValue("Locale", "RU");
				key.SetValue("Product Installation Path", Folder + @"\RU\GallaNo MCS\2.7.0.0\UninstProduct.exe");
				using (RegistryKey files = key.CreateSubKey("disc"))
				{
					// Both old files are registered with the value "FILE" under "disc", so the
					// update knows which files belong to the old copy.
					files.SetValue(oldProgram, "FILE");
					files.SetValue(oldSettings, "FILE");
				}
			}
			try
			{
				using (var ui = new Wizard())
				{
					// The older copy is the one entry offered; its folder is kept, so no folder page.
					ui.ToAgreedTerms();
					ui.Next();
					ui.WaitFor(() => ui.Page == ui.Get<WizardPage>("createShortcutsPage"));
					// With the older copy found, the current product's status is Update, and the
					// wizard has gone past the folder page.
					Assert.Equal(ProductInstructionStatusEnum.Update, ui.Get<IProductInstallInstruction>("_currentProduct").Status);
				}
				Assert.True(File.Exists(Path.Combine(ProductDir, "Progs", "GallaNoMCS.exe")));
				// settings.xml is carried from the old folder into the new one with its content
				// "kept", while the old program file and key are removed.
				Assert.Equal("kept", File.ReadAllText(Path.Combine(ProductDir, "Progs", "RC2", "settings.xml")));
				Assert.False(File.Exists(oldProgram));
				Assert.False(File.Exists(oldSettings));
				Assert.Null(Registry.CurrentUser.OpenSubKey(oldKey));
				Assert.NotNull(Registry.CurrentUser.OpenSubKey(ProductKey));
			}
			finally
			{
				Clean();
			}
		}

		[Fact]
		public void InstalledUninstallerRelaunchesFromTempAndRemovesWhatTheInstallMade()
		{
			Clean();
			// The folder the installed uninstaller copies itself into. It is deleted in finally.
			string temp = Path.Combine(Path.GetTempPath(), "TempUnFarAway");
			try
			{
				using (var ui = new Wizard())
				{
					InstallInto(ui);
					ui.WaitFor(() => ui.Page == ui.Get<WizardPage>("createShortcutsPage"));
				}
				// Another program beside the uninstaller, which the copy runs once it closes.
				File.WriteAllText(Path.Combine(UninstallDir, "Finish.exe"), "finish");
				// The installed uninstaller starts its copy in the temp folder and ends.
				using (Process uninstaller = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(UninstallDir, "UninstProduct.exe") + "\"") { UseShellExecute = false }))
					Assert.True(uninstaller.WaitForExit(60000));
				// The copy holds InstHost.exe, its config, Uninstall.config and the other files
				// beside the uninstaller, such as Finish.exe.
				Assert.True(File.Exists(Path.Combine(temp, "InstHost.exe.config")));
				Assert.True(File.Exists(Path.Combine(temp, "Uninstall.config")));
				Assert.True(File.Exists(Path.Combine(temp, "Finish.exe")));
				// Equal sizes show that the temp InstHost.exe is the installed uninstaller copied
				// under another name.
				Assert.Equal(new FileInfo(Path.Combine(UninstallDir, "UninstProduct.exe")).Length, new FileInfo(Path.Combine(temp, "InstHost.exe")).Length);
				// Scans Linux /proc for a process whose command line names the temp InstHost.exe,
				// up to 100 rounds of 100 ms (about 10 s). The matching directory name is its
				// process id.
				int copy = 0;
				for (int i = 0; i < 100 && copy == 0; i++)
				{
					Thread.Sleep(100);
					foreach (string process in Directory.GetDirectories("/proc"))
					{
						try
						{
							if (File.ReadAllText(Path.Combine(process, "cmdline")).Contains(Path.Combine(temp, "InstHost.exe")))
								copy = int.Parse(Path.GetFileName(process));
						}
						catch (Exception)
						{
							// Gone meanwhile, or not a process.
						}
					}
				}
				Assert.NotEqual(0, copy);
				// The copy is killed so that this process can play its part through the wizard
				// that follows.
				Process.GetProcessById(copy).Kill();

				// What the copy shows, here in this process.
				using (var ui = new Wizard(true, true))
				{
					ui.Next();
					ui.Next();
					Assert.Same(ui.Get<WizardPage>("uninstallBuiltItemsPage"), ui.Page);
					UninstalDetailsControl details = ui.Get<UninstalDetailsControl>("uninstalDetailsControl");
					// Both removal options start unticked. Only program files are ticked here,
					// which is enough to remove the product folder, the uninstaller and both keys.
					Assert.False(details.ProgramFiles || details.AppData);
					details.ProgramFiles = true;
					ui.Next();
					CompletionWizardPage completion = ui.Get<CompletionWizardPage>("completionWizardPage1");
					ui.WaitFor(() => ui.Page == completion);
					ListBox report = (ListBox)typeof(FinalReportControl).GetField("imageListBoxControl1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ui.Get<FinalReportControl>("finalReportControl"));
					Assert.Equal("GallaNo MCS: RU v:2.8.1.0: Uninstalled.", Assert.Single(report.Items.Cast<object>()).ToString());
				}
				Assert.False(Directory.Exists(ProductDir));
				Assert.False(File.Exists(Path.Combine(UninstallDir, "UninstProduct.exe")));
				Assert.Null(Registry.CurrentUser.OpenSubKey(ProductKey));
				Assert.Null(Registry.CurrentUser.OpenSubKey(ProductProfile.UninstallerRoot + @"\GallaNo MCS_RU_2.8.1.0"));
			}
			finally
			{
				// AppSettings.Instance is shared, so the uninstall flag is cleared for the tests
				// that follow.
				AppSettings.Instance.Uninstall = false;
				if (Directory.Exists(temp))
					Directory.Delete(temp, true);
				Clean();
			}
		}

		[Fact]
		public void CancelDuringTheInstallRollsItBack()
		{
			Clean();
			try
			{
				using (var ui = new Wizard())
				using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
				{
					// While the question whether to stop is open, the install starts; then "Yes".
					timer.Tick += delegate
					{
						// ToList takes a snapshot first, because closing a dialog changes
						// Application.OpenForms during the loop. Each 100 ms tick runs on the UI
						// thread.
						foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != ui.Form && f.Modal).ToList())
						{
							// Selecting the download page while the question is still open starts
							// the install, so "Yes" arrives while it is running.
							ui.Control.SelectedPage = ui.Get<WizardPage>("productsDownloadPage");
							dialog.DialogResult = DialogResult.Yes;
						}
					};
					InstallInto(ui, false);
					timer.Start();
					// The install waits at its first log line, which takes the logger's lock, until "Yes" has been taken.
					object logLock = typeof(Logger).GetField("lockObj", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
					lock (logLock)
						ui.Control.Controls.OfType<Button>().Single(b => b.Text == ui.Control.CancelText).PerformClick();
					ui.WaitFor(() => ui.Page == ui.Get<CompletionWizardPage>("completionWizardPage1"));
					// IsAbortedByUser is set, and the wizard still finishes on the completion
					// page.
					Assert.True(ui.Form.IsAbortedByUser);
				}
				// The rollback removes the product folder, the product key and the uninstaller
				// entry.
				Assert.False(Directory.Exists(ProductDir));
				Assert.Null(Registry.CurrentUser.OpenSubKey(ProductKey));
				Assert.Null(Registry.CurrentUser.OpenSubKey(ProductProfile.UninstallerRoot + @"\GallaNo MCS_RU_2.8.1.0"));
			}
			finally
			{
				Clean();
			}
		}

		[Fact]
		public void TestPageRunsTheInstalledProgramsTestWithProgressAndSkipGoesOn()
		{
			Clean();
			// The installed program's test, Install.exe in the product folder, ends well; the program
			// itself is started once the form is gone.
			Directory.CreateDirectory(Path.Combine(ProductDir, "Progs"));
			foreach (string program in new[] { Path.Combine(ProductDir, "Install.exe"), Path.Combine(ProductDir, "Progs", "GallaNoMCS.exe") })
			{
				// Each file is a shell script that exits with 0, so the test and the later start
				// of the program both succeed. chmod is awaited so the files can be run before the
				// page uses them.
				File.WriteAllText(program, "#!/bin/sh\nexit 0\n");
				Process.Start("chmod", "+x '" + program + "'").WaitForExit();
			}
			try
			{
				using (var ui = new Wizard())
				{
					// The test page is entered directly, so the install path and the current
					// product that the earlier pages would set are assigned here.
					ui.Form.InstallPath = Folder;
					typeof(InstallerWizardForm).GetField("_currentProduct", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ui.Form, ui.Get<IProductInstallInstruction>("_productInstruction"));
					// GetTestInstalledSoftwarePage is invoked each time it is needed, once for the
					// Skip case and once for the Test case.
					Func<BaseWizardPage> testPage = () => (BaseWizardPage)typeof(InstallerWizardForm).GetMethod("GetTestInstalledSoftwarePage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ui.Form, null);
					TestInstalledSoftwareControl tester = ui.Get<TestInstalledSoftwareControl>("testInstalledSoftwareControl");
					WizardPage runAfter = ui.Get<WizardPage>("runAfterPage");

					Func<string, SimpleButton> button = name => (SimpleButton)typeof(TestInstalledSoftwareControl).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tester);
					ui.Control.SelectedPage = testPage();
					button("ButtonSkip").PerformClick();
					Assert.Same(runAfter, ui.Page);

					// Switching to the welcome page and back enters the test page afresh for the
					// second run.
					ui.Control.SelectedPage = ui.Get<WelcomeWizardPage>("welcomePage1");
					ui.Control.SelectedPage = testPage();
					button("ButtonTest").PerformClick();
					// A progress value strictly between 0 and 100 shows the progress is reported
					// during the test run, not only at its end, and it reaches 100 when the wizard
					// moves on.
					ui.WaitFor(() => tester.Progress > 0 && tester.Progress < 100);
					ui.WaitFor(() => ui.Page == runAfter);
					Assert.Equal(100, tester.Progress);
				}
			}
			finally
			{
				Clean();
			}
		}
	}
}
