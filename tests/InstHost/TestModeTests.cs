/*
 * Drives the install wizard and a reboot-needing requirement from inside the test process. The
 * command test builds the main form the way the program does and connects to the installer
 * service's named pipe. It then sends one text command per Send call and lets the form run with
 * Pump until the wizard or the service reaches the expected state. Answer's timer clicks message
 * boxes in place of a user, and Get reads private fields by reflection. The switches on Program
 * and AppSettings are process-wide, so each test sets them first, and the command test resets
 * TestSystem in finally.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraWizard;
using InstHost;
using InstHost.DiddenForm;
using InstInterface;
using InstInterface.Requirements;
using Microsoft.Win32;
using SupportLib.Services;
using Tests.Win32;
using Xunit;

namespace Tests.Host
{
	/// <summary>
	/// Test mode (-test): the installer service's pipe driving the wizard as Program builds it with
	/// -test -nosoft, and a requirement that asks for a reboot.
	/// </summary>
	public class TestModeTests
	{
		/// <summary>
		/// Writes the command as UTF-8 and returns what one Receive call brings back, at most 1024
		/// bytes. Receive blocks until the service replies, so each call is one request and one
		/// reply, and the short replies the tests expect are taken as whole from that single read.
		/// </summary>
		private static string Send(Socket socket, string line)
		{
			socket.Send(Encoding.UTF8.GetBytes(line));
			var buffer = new byte[1024];
			return Encoding.UTF8.GetString(buffer, 0, socket.Receive(buffer));
		}

		/// <summary>
		/// Polls the condition every 50 ms while the form handles its messages, for up to 30
		/// seconds. It then asserts once more, so a timeout fails the test instead of returning
		/// quietly.
		/// </summary>
		private static void Pump(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(30);
			while (!condition() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(50);
			}
			Assert.True(condition());
		}

		/// <summary>
		/// Answers every message box the program raises meanwhile with the given button.
		/// </summary>
		private static System.Windows.Forms.Timer Answer(DialogResult result, List<string> shown)
		{
			// A Windows Forms timer ticks on this thread, so it fires only while messages are
			// pumped, by Pump or by a dialog's own loop. Every 200 ms it records the caption of
			// each visible MessageBoxForm and sets its DialogResult, which closes a modal form.
			var timer = new System.Windows.Forms.Timer { Interval = 200 };
			timer.Tick += delegate
			{
				// ToList copies the matching forms first, so the loop does not walk OpenForms
				// while closing dialogs changes it.
				foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList())
				{
					shown.Add(dialog.Text);
					dialog.DialogResult = result;
				}
			};
			timer.Start();
			return timer;
		}

		private static T Get<T>(object owner, string name)
		{
			// Reads a private instance field by name; a wrong name makes GetField return null and
			// the call throw NullReferenceException.
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		[Fact]
		public void PipeCommandsDriveTheWizardCloseWaitsForThemAndFinishEndsIt()
		{
			// These process-wide switches are set before CreateMainForm, since the form is built
			// from them: test system on, no extra software, install rather than uninstall.
			Program.ExtInstallInstruction = false;
			Program.TestSystem = true;
			Program.NoAddSoftware = true;
			AppSettings.Instance.Uninstall = false;
			FormManager.RegisterSkins();
			// Init is called before NamedPipeTests.Connect so that the service's pipe exists when
			// the socket connects.
			InstallerService.Instance.Init();
			var form = (InstallerWizardForm)FormManager.CreateMainForm();
			form.Show();
			WizardControl wizard = Get<WizardControl>(form, "WizControl");
			Socket socket = NamedPipeTests.Connect();
			var shown = new List<string>();
			try
			{
				// Each GotoPage moves the wizard one page on; the first one goes from the welcome
				// page to the product list.
				Assert.Equal("OK", Send(socket, "GotoPage"));
				Pump(() => wizard.SelectedPage == Get<WizardPage>(form, "selProductsWizardPage"));
				// Close ends the finished command so the service takes the next one; it answers OK
				// when nothing is left running.
				Assert.Equal("OK", Send(socket, "Close"));

				// This thread runs the wizard and pumps no messages meanwhile, so the command is still running when Close comes.
				Assert.Equal("OK", Send(socket, "ChooseAllProducts"));
				Assert.Equal("Busy", Send(socket, "Close"));
				// Pump lets the form carry out ChooseAllProducts; the service's ExecutedCommand
				// returns to None once it is done, and Close is accepted again.
				Pump(() => InstallerService.Instance.ExecutedCommand == InstallerServiceCommand.None);
				Assert.Equal(ProductInstructionStatusEnum.Install, Assert.Single(Get<ProductListControl>(form, "productListControl").ProductsSelected).Status);
				Assert.Equal("OK", Send(socket, "Close"));

				// Terms, then the requirements page, whose check moves on to the folder page by itself.
				Assert.Equal("OK", Send(socket, "GotoPage"));
				Pump(() => wizard.SelectedPage == Get<WizardPage>(form, "termsOfServicesPage"));
				Assert.Equal("OK", Send(socket, "GotoPage"));
				Pump(() => wizard.SelectedPage == Get<WizardPage>(form, "choosePathPage"));
				// InsertPath carries its argument after the bar; once the command has run, the
				// chooser's path must equal that text exactly.
				Assert.Equal("OK", Send(socket, "InsertPath|/tmp/TestModeFolder"));
				Pump(() => InstallerService.Instance.ExecutedCommand == InstallerServiceCommand.None);
				Assert.Equal("/tmp/TestModeFolder", Get<ChoosePathControl>(form, "choosePathControl").ChosenPath);
				Assert.Equal("OK", Send(socket, "Close"));

				// Reboot returns with ExecutedCommand already None, and the wizard stays on the
				// folder page.
				Assert.Equal("OK", Send(socket, "Reboot|now"));
				Assert.Equal(InstallerServiceCommand.None, InstallerService.Instance.ExecutedCommand);
				Assert.Equal("OK", Send(socket, "Close"));
				Assert.Same(Get<WizardPage>(form, "choosePathPage"), wizard.SelectedPage);

				// Before the last page Finish asks to abort; Yes leads there, and a second Finish closes the form.
				using (Answer(DialogResult.Yes, shown))
				{
					Assert.Equal("OK", Send(socket, "Finish"));
					Pump(() => wizard.SelectedPage == Get<CompletionWizardPage>(form, "completionWizardPage1"));
					Assert.Single(shown);
					Assert.Equal("OK", Send(socket, "Finish"));
					Pump(() => form.IsDisposed);
				}
				Assert.Equal("OK", Send(socket, "Close"));
			}
			finally
			{
				// The server stops once this client hangs up.
				InstallerService.Instance.Close();
				socket.Close();
				Program.TestSystem = false;
				if (!form.IsDisposed)
				{
					// If the test fails before the second Finish, the form is still open; setting
					// _loadFailed lets Dispose close it without the close question, as
					// Wizard.Dispose in WizardFormTests does.
					typeof(InstallerWizardForm).GetField("_loadFailed", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, true);
					form.Dispose();
				}
			}
		}

		// A pipe that cannot be made (a folder holds its name) ends the service's thread instead of spinning.
		[Fact]
		public void PipeThreadEndsWhenThePipeCannotBeMade()
		{
			// A directory at the socket path makes the pipe impossible to create. After half a
			// second for Init to start, the process may use at most 0.5 s of CPU over the next 2
			// s, which a thread retrying without pause would exceed.
			const string socketPath = "/tmp/WSInstPipe";
			File.Delete(socketPath);
			Directory.CreateDirectory(socketPath);
			try
			{
				InstallerService.Instance.Init();
				Thread.Sleep(500);
				TimeSpan before = Process.GetCurrentProcess().TotalProcessorTime;
				Thread.Sleep(2000);
				Assert.InRange((Process.GetCurrentProcess().TotalProcessorTime - before).TotalSeconds, 0, 0.5);
			}
			finally
			{
				InstallerService.Instance.Close();
				Directory.Delete(socketPath);
			}
		}

		/// <summary>
		/// Reports itself unavailable as a warning with NeedReboot set, which is what makes
		/// RequirementsControl ask about restarting.
		/// </summary>
		private class RebootRequirement : ProductRequirement
		{
			public override string Name
			{
				get { return "Runtime installed"; }
			}

			public override void Define()
			{
				isAvailable = false;
				isWarning = true;
				WarningText = "Restart the computer.";
				NeedReboot = true;
			}
		}

		/// <summary>
		/// The product's only requirement is RebootRequirement, so the control checks just that
		/// one.
		/// </summary>
		private class RebootProduct : Tests.SupportLib.TestProduct
		{
			public RebootProduct() : base(Tests.SupportLib.StandIn.Product()) { }
			public override List<ProductRequirement> GetRequirements() { return new List<ProductRequirement> { new RebootRequirement() }; }
		}

		/// <summary>
		/// dup and dup2 from libc save descriptor 2 and point it at a file, so the shutdown line
		/// written to stderr can be read back.
		/// </summary>
		[DllImport("libc")]
		internal static extern int dup(int fd);

		[DllImport("libc")]
		internal static extern int dup2(int fd, int fd2);

		[Fact]
		public void RebootRequirementAsksAndYesCallsForTheShutdown()
		{
			string errFile = Path.GetTempFileName();
			var shown = new List<string>();
			// The parent key is created so the reboot record can go beneath it; finally deletes
			// the whole tree.
			Registry.CurrentUser.CreateSubKey(@"Software\InstHost").Close();
			var form = new Form();
			var requirements = new RequirementsControl { Soft = new List<IProductInstallInstruction> { new RebootProduct() } };
			form.Controls.Add(requirements);
			form.Show();
			// The original stderr descriptor is kept here and put back both inside the using and
			// in finally, so stderr is restored even when Pump's assert throws.
			int savedErr = dup(2);
			try
			{
				using (var err = new FileStream(errFile, FileMode.Create))
				using (Answer(DialogResult.Yes, shown))
				{
					// From here on, anything written to descriptor 2 goes to errFile.
					dup2((int)err.SafeFileHandle.DangerousGetHandle(), 2);
					requirements.Define();
					// Yes starts the reboot and ends the application, which closes the form.
					Pump(() => form.IsDisposed);
					dup2(savedErr, 2);
				}
				Assert.Single(shown);
				Assert.True(requirements.NeedReboot);
				// The shutdown request is read back from the redirected stderr, and a RebootTime
				// value under the Reboot subkey records the pending restart.
				Assert.Contains("InitiateSystemShutdown: reboot in 10 s", File.ReadAllText(errFile));
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\InstHost\Reboot"))
					Assert.NotNull(key.GetValue("RebootTime"));
			}
			finally
			{
				dup2(savedErr, 2);
				File.Delete(errFile);
				Registry.CurrentUser.DeleteSubKeyTree(@"Software\InstHost");
				form.Dispose();
			}
		}
	}
}
