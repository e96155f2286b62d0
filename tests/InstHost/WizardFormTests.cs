/*
 * Exercises the install wizard built by FormManager.CreateMainForm, moving through it with its
 * real Next button and reading private fields by reflection. The nested Wizard class owns one
 * form. Its constructor sets the static Program and AppSettings switches and shows the form while
 * closing any dialogs. Next clicks and lets messages run once, WaitFor pumps until a condition
 * holds, and Dispose forces the form closed. Tests that need registry entries, files or running
 * processes create them first and remove them in finally, because the wizard reads the current
 * user's hive and the real file system.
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
using InstHost.DiddenForm;
using InstInterface;
using Microsoft.Win32;
using SupportLib.Services;
using Xunit;

namespace Tests.Host
{
	/// <summary>
	/// The installer's wizard as Program builds it with -nosoft, driven through its own Next button.
	/// </summary>
	public class WizardFormTests
	{
		/// <summary>
		/// Registry path of an earlier copy of the built-in product; each version is a subkey
		/// holding guid, build date, version, locale and install path values.
		/// </summary>
		private const string OldCopyKey = @"Software\CyneRex\Software\RU\GallaNo MCS";

		internal sealed class Wizard : IDisposable
		{
			/// <summary>
			/// Program's switches are process-wide, so each Wizard sets all of them again. Show
			/// runs inside DismissDialogs, so a message box raised while the form loads cannot
			/// block the test.
			/// </summary>
			public Wizard(bool ext = false, bool uninstall = false)
			{
				Program.ExtInstallInstruction = ext;
				Program.TestSystem = false;
				Program.NoAddSoftware = true;
				AppSettings.Instance.Uninstall = uninstall;
				FormManager.RegisterSkins();
				Form = (InstallerWizardForm)FormManager.CreateMainForm();
				DismissDialogs(Form.Show);
			}

			public InstallerWizardForm Form { get; private set; }

			public T Get<T>(string name)
			{
				// Looks fields up on InstallerWizardForm itself rather than on the runtime type,
				// so the private fields of that class are found.
				return (T)typeof(InstallerWizardForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);
			}

			public WizardControl Control
			{
				get { return Get<WizardControl>("WizControl"); }
			}

			public BaseWizardPage Page
			{
				get { return Control.SelectedPage; }
			}

			public Button NextButton
			{
				// Finds Next among the wizard control's child buttons by caption; Single throws if
				// no button, or more than one, shows NextText.
				get { return Control.Controls.OfType<Button>().Single(b => b.Text == Control.NextText); }
			}

			public void Next()
			{
				// PerformClick runs the click handler at once, and DoEvents then handles what it
				// queued before the test looks at the page.
				NextButton.PerformClick();
				Application.DoEvents();
			}

			public void WaitFor(Func<bool> condition)
			{
				DateTime end = DateTime.Now.AddSeconds(30);
				// Same 30-second poll as Pump in TestModeTests, failing the test if the condition
				// never holds.
				while (!condition() && DateTime.Now < end)
				{
					Application.DoEvents();
					Thread.Sleep(50);
				}
				Assert.True(condition());
			}

			/// <summary>
			/// Welcome, product list, then the terms page with "agree" ticked.
			/// </summary>
			public void ToAgreedTerms()
			{
				Next();
				Next();
				Agree(true);
			}

			/// <summary>
			/// Ticks or clears the terms page's "agree" box.
			/// </summary>
			public void Agree(bool agree)
			{
				TermsOfServicesControl terms = Get<TermsOfServicesControl>("termsOfServicesControl");
				((CheckEdit)typeof(TermsOfServicesControl).GetField("checkEditIsAgree", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(terms)).Checked = agree;
				Application.DoEvents();
			}

			/// <summary>
			/// Closes every message box the form raises during the action, counting them.
			/// </summary>
			public int DismissDialogs(Action action)
			{
				// The timer ticks only while the action pumps messages, which a modal dialog's own
				// loop does. Each tick closes every modal form other than the wizard and counts
				// it; for example, an empty folder path on the folder page gives a count of 1.
				// Disposing the timer at the end of using stops further ticks.
				int count = 0;
				using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
				{
					timer.Tick += delegate
					{
						foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != Form && f.Modal).ToList())
						{
							count++;
							dialog.Close();
						}
					};
					timer.Start();
					action();
				}
				return count;
			}

			public void Dispose()
			{
				// The form asks before closing on any page but the last; the failed-load flag lets it go.
				typeof(InstallerWizardForm).GetField("_loadFailed", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Form, true);
				Form.Dispose();
			}
		}

		[Fact]
		public void OpensOnTheWelcomePageNamingTheBuiltInProduct()
		{
			using (var ui = new Wizard())
			{
				Assert.Same(ui.Get<WelcomeWizardPage>("welcomePage1"), ui.Page);
				Assert.Contains("GallaNo MCS", ui.Get<WelcomeWizardPage>("welcomePage1").IntroductionText);
				Assert.True(ui.NextButton.Enabled);
			}
		}

		[Fact]
		public void ProductListOffersTheInstallEntryAndNextWithThatChoice()
		{
			using (var ui = new Wizard())
			{
				ui.Next();
				Assert.Same(ui.Get<WizardPage>("selProductsWizardPage"), ui.Page);
				ProductListControl list = ui.Get<ProductListControl>("productListControl");
				// With no older copy registered, the single entry is a fresh install that updates
				// nothing.
				IProductInstallInstruction chosen = Assert.Single(list.ProductsSelected);
				Assert.Equal(ProductInstructionStatusEnum.Install, chosen.Status);
				Assert.Null(chosen.UpdatedProduct);
				Assert.True(ui.Page.AllowNext);
				Assert.True(ui.NextButton.Enabled);
			}
		}

		[Fact]
		public void ProductListOffersAnUpdateOfAnOlderRegisteredCopy()
		{
			// Registers an older copy under the current user before the wizard is built; finally
			// removes the whole product key.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(OldCopyKey + @"\2.7.0.0"))
			{
				key.SetValue("Product Guid", "b7ec6d35-81de-414b-b4db-de0bcdcc3a7f");
				// Build date is stored as the DateTime's binary form written as text.
				key.SetValue("Build date", new DateTime(2016, 1, 1).ToBinary().ToString());
				key.SetValue("Version", "2.7.0.0");
				key.SetValue("Locale", "RU");
				key.SetValue("Product Installation Path", Path.Combine(Path.GetTempPath(), "OldGallaNo"));
			}
			try
			{
				using (var ui = new Wizard())
				{
					ui.Next();
					IProductInstallInstruction chosen = Assert.Single(ui.Get<ProductListControl>("productListControl").ProductsSelected);
					Assert.Equal(ProductInstructionStatusEnum.Update, chosen.Status);
					Assert.Equal("2.7.0.0", chosen.UpdatedProduct.Version);
					Assert.True(ui.Page.AllowNext);
					// Back to the welcome page and in again twice: the list is built afresh and still offers that one copy.
					for (int i = 0; i < 2; i++)
					{
						// Setting SelectedPage jumps back to the welcome page without the Back
						// button, and Next then enters the product list again.
						ui.Control.SelectedPage = ui.Get<WelcomeWizardPage>("welcomePage1");
						ui.Next();
					}
					Assert.Equal("2.7.0.0", ui.Get<ProductListControl>("productListControl").OldInstallerStyleUpdateVersion);
				}
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(OldCopyKey);
			}
		}

		[Fact]
		public void DeveloperModeSearchComparesVersionsAndSetsTheUninstallOfAnOlderBuild()
		{
			// The same version registered with another locale text and an earlier build date.
			const string key = @"Software\CyneRex\Software\RU\DevModeProduct";
			// The entry sits under the RU locale folder but says Locale EN, with an install path
			// ending in EN\DevModeProduct.
			using (RegistryKey registered = Registry.CurrentUser.CreateSubKey(key + @"\1.0.0.0"))
			{
				registered.SetValue("Product Guid", "guid-DevModeProduct");
				registered.SetValue("Build date", new DateTime(2016, 1, 1).ToBinary().ToString());
				registered.SetValue("Version", "1.0.0.0");
				registered.SetValue("Locale", "EN");
				registered.SetValue("Product Installation Path", @"C:\Apps\EN\DevModeProduct");
			}
			// DeveloperMode is a global option, so finally switches it off again for other tests.
			DSGlobals.Options.DeveloperMode = true;
			try
			{
				using (var ui = new Wizard())
				{
					// _productInstruction is cleared so the value read afterwards can only come
					// from Search.
					typeof(InstallerWizardForm).GetField("_productInstruction", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ui.Form, null);
					// Search scans this test assembly for types named by namespace and interface,
					// which finds DeveloperModeProduct below and compares it with the registered
					// copy. The result is Uninstall, and the expected ChosenPath is the registered
					// path with its last two folders gone: C:\Apps\EN\DevModeProduct gives
					// C:\Apps.
					typeof(InstallerWizardForm).GetMethod("Search", BindingFlags.Instance | BindingFlags.NonPublic)
						.Invoke(ui.Form, new object[] { typeof(DeveloperModeProduct).Assembly, "InstInterface", "IProductInstallInstruction" });
					Assert.Equal(ProductInstructionStatusEnum.Uninstall, ui.Get<IProductInstallInstruction>("_productInstruction").Status);
					Assert.Equal(@"C:\Apps", ui.Form.ChosenPath);
				}
			}
			finally
			{
				DSGlobals.Options.DeveloperMode = false;
				Registry.CurrentUser.DeleteSubKeyTree(key);
			}
		}

		[Fact]
		public void ClosedWizardsControlsNoLongerTakeTheServicesCommands()
		{
			Control[] controls;
			// The controls are gathered inside using and checked after Dispose; none may remain
			// among StandIn.CommandTargets, so a closed wizard takes no more service commands.
			using (var ui = new Wizard())
				controls = new Control[] { ui.Form, ui.Get<ProductListControl>("productListControl"), ui.Get<ChoosePathControl>("choosePathControl"), ui.Get<TestInstalledSoftwareControl>("testInstalledSoftwareControl"), ui.Get<RunAfterControl>("runAfterControl") };
			foreach (Control control in controls)
				Assert.DoesNotContain(control, Tests.SupportLib.StandIn.CommandTargets());
		}

		[Fact]
		public void TermsPageKeepsNextOffUntilAgreeIsTicked()
		{
			using (var ui = new Wizard())
			{
				ui.Next();
				ui.Next();
				Assert.Same(ui.Get<WizardPage>("termsOfServicesPage"), ui.Page);
				Assert.False(ui.NextButton.Enabled);
				ui.Agree(true);
				Assert.True(ui.NextButton.Enabled);
				ui.Agree(false);
				Assert.False(ui.NextButton.Enabled);
			}
		}

		[Fact]
		public void RequirementsAllPresentWithNoSoftLeadOnToTheChoosePathPage()
		{
			using (var ui = new Wizard())
			{
				ui.ToAgreedTerms();
				ui.Next();
				// After the terms, Next shows the requirements page; with every requirement met
				// its check moves on by itself, so the test waits for the folder page instead of
				// clicking.
				RequirementsControl requirements = ui.Get<RequirementsControl>("requirementsControl");
				ui.WaitFor(() => ui.Page == ui.Get<WizardPage>("choosePathPage"));
				IProductInstallInstruction product = ui.Get<IProductInstallInstruction>("_productInstruction");
				Assert.Equal(product.GetRequirements().Count, requirements.Requirements.Count);
				// Each requirement the product declares was checked and found available; a failing
				// one is named in the assertion message.
				Assert.All(requirements.Requirements, r => Assert.True(r.IsAvailable, r.Name));
			}
		}

		[Fact]
		public void RequirementsCheckEndsQuietlyWhenItsControlIsClosedMeanwhile()
		{
			// The control is never placed on a form; reading Handle creates its window.
			RequirementsControl requirements = new RequirementsControl();
			// Shown, so it has its window.
			Assert.NotEqual(IntPtr.Zero, requirements.Handle);
			// The check as Define starts it, on its own thread; it waits a second before it reports.
			Exception error = null;
			// AnalyseProcess runs on a worker thread while the control is disposed under it.
			// Reflection wraps any exception in TargetInvocationException, so the inner one is
			// kept, and it must be null.
			Thread check = new Thread(() =>
			{
				try { typeof(RequirementsControl).GetMethod("AnalyseProcess", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(requirements, null); }
				catch (TargetInvocationException e) { error = e.InnerException; }
			});
			check.Start();
			requirements.Dispose();
			check.Join();
			Assert.Null(error);
		}

		[Fact]
		public void RequirementsPageKeepsNextOffWhileTheProgramRuns()
		{
			// A process under the product's program name makes the running-process requirement missing.
			string dir = Path.Combine(Path.GetTempPath(), "WizardFormTests");
			Directory.CreateDirectory(dir);
			string program = Path.Combine(dir, "GallaNoMCS");
			// A copy of /bin/sleep under the product's program name counts as the program running;
			// chmod makes the copy executable, and it runs for 60 seconds.
			File.Copy("/bin/sleep", program, true);
			Process.Start("chmod", "+x " + program).WaitForExit();
			using (Process running = Process.Start(program, "60"))
			{
				try
				{
					using (var ui = new Wizard())
					{
						ui.ToAgreedTerms();
						ui.Next();
						WizardPage requirementsPage = ui.Get<WizardPage>("requirementsPage");
						RequirementsControl requirements = ui.Get<RequirementsControl>("requirementsControl");
						// AllowBack turning true is taken as the check having finished; the page
						// must still be the requirements page, with a missing item and Next off.
						ui.WaitFor(() => requirementsPage.AllowBack);
						Assert.Same(requirementsPage, ui.Page);
						Assert.True(requirements.ContainsMissing);
						Assert.False(ui.NextButton.Enabled);
					}
				}
				finally
				{
					// Kill in finally ends the sleeper even when an assertion fails, before its
					// copy is deleted.
					running.Kill();
					File.Delete(program);
				}
			}
		}

		[Fact]
		public void ChoosePathPageRefusesAnEmptyOrUnwritableFolderAndTakesAWritableOne()
		{
			string folder = Path.Combine(Path.GetTempPath(), "WizardFormTests", "Install");
			// The target folder is removed first, so the install starts without it.
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
			using (var ui = new Wizard())
			{
				ui.ToAgreedTerms();
				ui.Next();
				WizardPage choosePath = ui.Get<WizardPage>("choosePathPage");
				ui.WaitFor(() => ui.Page == choosePath);
				ChoosePathControl chooser = ui.Get<ChoosePathControl>("choosePathControl");
				// An empty path and one under /proc, where no folder can be created, each raise
				// exactly one message box. Each keeps the folder page and leaves the form's
				// ChosenPath null.
				foreach (string refused in new[] { "", "/proc/no/such/folder" })
				{
					chooser.ChosenPath = refused;
					Assert.Equal(1, ui.DismissDialogs(ui.Next));
					Assert.Same(choosePath, ui.Page);
					Assert.Null(ui.Form.ChosenPath);
				}
				try
				{
					// A writable folder raises no dialog, becomes ChosenPath and moves on to the
					// files page; the test then waits for the wizard to leave that page.
					chooser.ChosenPath = folder;
					Assert.Equal(0, ui.DismissDialogs(ui.Next));
					Assert.Equal(folder, ui.Form.ChosenPath);
					WizardPage filesPage = ui.Get<WizardPage>("productsDownloadPage");
					Assert.Same(filesPage, ui.Page);
					ui.WaitFor(() => ui.Page != filesPage);
				}
				finally
				{
					// What the install registered and wrote.
					Registry.CurrentUser.DeleteSubKeyTree(@"Software\CyneRex", false);
					// Passing false makes DeleteSubKeyTree skip a key that is not there instead of
					// throwing.
					Registry.CurrentUser.DeleteSubKeyTree(ProductProfile.UninstallerRoot + @"\GallaNo MCS_RU_2.8.1.0", false);
					Directory.Delete(folder, true);
				}
			}
		}
	}
}

namespace InstInterface
{
	/// <summary>
	/// A product for the form's Search, which takes only types in the interface's own namespace.
	/// </summary>
	public class DeveloperModeProduct : Tests.Installer.TestProduct
	{
		/// <summary>
		/// The arguments match the key path and version registered by the developer-mode test, so
		/// Search finds that copy.
		/// </summary>
		public DeveloperModeProduct() : base("CyneRex", "DevModeProduct", "1.0.0.0", null)
		{
		}
	}
}
