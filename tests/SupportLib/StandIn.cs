using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using InstInterface;
using SupportLib;
using SupportLib.Services;
using UserAreaServer;
using Xunit;

namespace Tests.SupportLib
{
	/// <summary>
	/// One user-area stand-in for the whole run: UserAreaFunctions is a singleton that reads the
	/// server settings once, so the stand-in is started and the program's appSettings point at it
	/// before the first use.
	/// </summary>
	internal static class StandIn
	{
		public const string Login = "buyer@example.com";
		public const string Password = "s3cret";
		private static StandInServer server;

		public static void Ensure()
		{
			if (server != null)
				return;
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			server = new StandInServer(port, Login, Password);
			server.Start();

			// The program's appSettings as the running configuration holds them (Mono's ClientConfigurationSystem).
			object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			var config = (Configuration)system.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(system, null);
			Set(config, "UserAreaServer1", string.Format("http://127.0.0.1:{0}/ru/", port));
			Set(config, "UserAreaServer2", string.Format("http://127.0.0.1:{0}/en/", port));
			Set(config, "UserAreaServer3", string.Format("127.0.0.1:{0}/cn", port));
			Assert.Equal(string.Format("http://127.0.0.1:{0}/ru/", port), ConfigurationManager.AppSettings["UserAreaServer1"]);
			UserAreaFunctions.UserAreaLocalization.Localization = "en";
		}

		private static void Set(Configuration config, string key, string value)
		{
			config.AppSettings.Settings.Remove(key);
			config.AppSettings.Settings.Add(key, value);
		}

		/// <summary>
		/// The objects whose handlers the installer service's static command event still calls.
		/// </summary>
		public static IEnumerable<object> CommandTargets()
		{
			var onCommand = (Delegate)typeof(InstallerService).GetField("OnCommand", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			return onCommand == null ? new object[0] : onCommand.GetInvocationList().Select(handler => handler.Target);
		}

		public static ProductDescription Product()
		{
			// A fresh product name keeps accounts stored by other tests out of the sign-in page.
			return new ProductDescription { Manufacturer = "SupportLibTests", Locale = "en", Name = "P" + Guid.NewGuid().ToString("N"), Version = "1.0.0.0", TypeID = "type-1" };
		}
	}

	internal class TestProduct : ProductInstallInstructionBase
	{
		private readonly ProductDescription description;
		public TestProduct(ProductDescription description) { this.description = description; }
		public override ProductDescription ProductDescription { get { return description; } }
		public override string ProductAppDataPath { get { return ""; } }
		public override System.Collections.Generic.List<InstInterface.Requirements.ProductRequirement> GetRequirements() { return null; }
		protected override System.Collections.Generic.List<InstInterface.InstallerActions.InstallerAction> InstallActions() { return null; }
		protected override System.Collections.Generic.List<InstInterface.InstallerActions.InstallerAction> UninstallActions() { return null; }
		protected override System.Collections.Generic.List<InstInterface.InstallerActions.InstallerAction> UpdateActions() { return null; }
		protected override System.Collections.Generic.List<ProductShortcut> GetShortcuts() { return null; }
		public override RunAfterProcessDesc GetRunAfterProcess() { return null; }
	}

	/// <summary>
	/// A form on its own UI thread holding one control; the test thread drives it through Invoke.
	/// </summary>
	internal sealed class Ui : IDisposable
	{
		public Form Form;
		private readonly Thread thread;

		public Ui(Func<Control> create)
		{
			var ready = new ManualResetEvent(false);
			thread = new Thread(() =>
			{
				Form = new Form { Width = 600, Height = 400 };
				var control = create();
				control.Dock = DockStyle.Fill;
				Form.Controls.Add(control);
				Form.Shown += (s, e) => ready.Set();
				Application.Run(Form);
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(ready.WaitOne(20000), "form did not show");
		}

		public T Do<T>(Func<T> f)
		{
			return (T)Form.Invoke(f);
		}

		public void Do(Action a)
		{
			Form.Invoke(a);
		}

		/// <summary>Waits for a message box, closes it and returns its text.</summary>
		public string TakeMessage(int timeoutMs = 60000)
		{
			var field = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic).GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			string text = null;
			WaitFor(() => Do(() =>
			{
				foreach (Form open in Application.OpenForms)
					if (open.GetType().Name == "MessageBoxForm" && open.Visible)
					{
						text = (string)field.GetValue(open);
						open.BeginInvoke(new MethodInvoker(open.Close));
						return true;
					}
				return false;
			}), timeoutMs);
			return text;
		}

		public static void WaitFor(Func<bool> condition, int timeoutMs = 60000)
		{
			var until = DateTime.Now.AddMilliseconds(timeoutMs);
			while (!condition())
			{
				Assert.True(DateTime.Now < until, "timed out");
				Thread.Sleep(100);
			}
		}

		public static T Field<T>(object owner, string name)
		{
			var type = owner.GetType();
			FieldInfo field = null;
			for (; field == null && type != null; type = type.BaseType)
				field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
			return (T)field.GetValue(owner);
		}

		/// <summary>Runs on the UI thread before the form closes.</summary>
		public Action Closing;

		public void Dispose()
		{
			Do(() =>
			{
				if (Closing != null)
					Closing();
				Form.Close();
			});
			thread.Join(10000);
		}
	}
}
