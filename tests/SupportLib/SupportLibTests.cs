using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using InstUniPacker;
using Microsoft.Win32;
using SupportLib;
using SupportLib.SaleOperations;
using SupportLib.Services;
using Xunit;

namespace Tests.SupportLib
{
	public class SupportLibTests
	{
		private static void Click(object owner, string button)
		{
			Ui.Field<Button>(owner, button).PerformClick();
		}

		private static Ui OpenSupportPage(InstInterface.ProductDescription product, bool demo, out MainSupportControl support)
		{
			StandIn.Ensure();
			MainSupportControl created = null;
			var ui = new Ui(() => created = new MainSupportControl());
			support = created;
			ui.Do(() => created.Init(new TestProduct(product), demo));
			// The page's views outlive it while off screen; they are disposed so that only the next
			// page's views answer the installer service's (static) commands.
			ui.Closing = () =>
			{
				foreach (string view in new[] { "_authorizationControl", "_demoAuthorizationControl", "_loadingControl", "_loggedInControl", "_selectSaleControl" })
					Ui.Field<Control>(created, view).Dispose();
			};
			return ui;
		}

		private static bool Shows(Ui ui, MainSupportControl support, Control control)
		{
			return ui.Do(() => Ui.Field<Control>(support, "panelControls").Controls.Contains(control));
		}

		private static LoggedInControl SignIn(Ui ui, MainSupportControl support, string login, string password)
		{
			var auth = Ui.Field<AuthorizationControl>(support, "_authorizationControl");
			Ui.WaitFor(() => Shows(ui, support, auth));
			ui.Do(() =>
			{
				auth.Login = login;
				auth.Password = password;
				Click(auth, "BtnEnter");
			});
			return Ui.Field<LoggedInControl>(support, "_loggedInControl");
		}

		// The right password signs in and is kept; a wrong password or an empty login gets the server's error.
		// The sign-in view also answers the installer service's commands.
		[Fact]
		public void SignInKeepsTheAccountAndShowsTheServerErrorOtherwise()
		{
			var product = StandIn.Product();
			MainSupportControl support;
			using (var ui = OpenSupportPage(product, false, out support))
			{
				SignIn(ui, support, StandIn.Login, "wrong");
				Assert.Equal(ErrCode.NoSuchUser.ToMessage(), ui.TakeMessage());
				SignIn(ui, support, "", StandIn.Password);
				Assert.Equal(ErrCode.NoSuchUser.ToMessage(), ui.TakeMessage());

				// This time the installer service types and submits, as its pipe commands do.
				var auth = Ui.Field<AuthorizationControl>(support, "_authorizationControl");
				Ui.WaitFor(() => Shows(ui, support, auth));
				InstallerService.Instance.ExecuteCommand("InsertEmail", StandIn.Login.ToUpper());
				Ui.WaitFor(() => ui.Do(() => auth.Login) == StandIn.Login);
				InstallerService.Instance.ExecuteCommand("InsertPassword", StandIn.Password);
				Ui.WaitFor(() => ui.Do(() => auth.Password) == StandIn.Password);
				InstallerService.Instance.ExecuteCommand("Authorize");
				var loggedIn = Ui.Field<LoggedInControl>(support, "_loggedInControl");
				Ui.WaitFor(() => Shows(ui, support, loggedIn));
				Assert.Equal(StandIn.Login, loggedIn.LoggedUser.Login);
				string login = null, hash = null;
				Assert.True(UserAuthInfo.GetAuthInfoFromRegistry(product.Manufacturer, "en", product.Name, ref login, ref hash));
				Assert.Equal(StandIn.Login, login);
				Assert.Equal(Utils.HashString(StandIn.Password), hash);
			}
			// Disposed with the page, the sign-in view no longer answers the installer service's commands.
			Assert.DoesNotContain(Ui.Field<AuthorizationControl>(support, "_authorizationControl"), StandIn.CommandTargets());
		}

		// A new e-mail is registered as a demo user and kept; the demo sale is then refused as expired.
		[Fact]
		public void DemoRegistrationRegistersTheEmailAndReportsTheExpiredDemo()
		{
			var product = StandIn.Product();
			string email = "demo-" + Guid.NewGuid().ToString("N") + "@example.com";
			MainSupportControl support;
			using (var ui = OpenSupportPage(product, true, out support))
			{
				var demo = Ui.Field<DemoAuthorizationControl>(support, "_demoAuthorizationControl");
				Ui.WaitFor(() => Shows(ui, support, demo));
				Assert.False(demo.IsLoginMode);
				ui.Do(() =>
				{
					demo.Login = email;
					Click(demo, "BtnEnter");
				});
				Assert.Equal(ErrCode.DemoExpired.ToMessage(), ui.TakeMessage());

				string login = null, hash = null;
				Assert.True(UserAuthInfo.GetAuthInfoFromRegistry(product.Manufacturer, "en", product.Name, ref login, ref hash));
				Assert.Equal(email, login);
				ErrCode errCode;
				Assert.True(UserAreaFunctions.Instance.IsUserExists(email, hash, out errCode));
			}
		}

		// "Get licence" has the hardware tool (the waves.base resource) describe this machine; the stand-in
		// sells nothing, so the purchase list ends in "not bought" and no licence is handed on.
		[Fact]
		public void UnpaidPurchaseListIsShownAsNotBought()
		{
			var product = StandIn.Product();
			MainSupportControl support;
			using (var ui = OpenSupportPage(product, false, out support))
			{
				bool licenseReceived = false;
				support.LicenseReceived = () => licenseReceived = true;
				var loggedIn = SignIn(ui, support, StandIn.Login, StandIn.Password);
				Ui.WaitFor(() => Shows(ui, support, loggedIn));

				ui.Do(() => Click(loggedIn, "BtnGetLicense"));
				Assert.Equal(ErrCode.NoSuchProduct.ToMessage(), ui.TakeMessage());
				Ui.WaitFor(() => loggedIn.ClickGetLicenseDone);
				Ui.WaitFor(() => Shows(ui, support, loggedIn));
				Assert.Null(support.ProductLicense);
				Assert.False(licenseReceived);
			}
		}

		private static SaleHardwareAccessibility Plan(int hardwareLimit, int activatedLimit, int removals, HardwareDescription current, params HardwareDescription[] registered)
		{
			var sale = new SaleDescription { Id = "sale-" + hardwareLimit + activatedLimit + removals, ProductPackName = "Pack", HardwareLimit = hardwareLimit, ActivatedLimit = activatedLimit, CountOfAvailableRemovals = removals };
			sale.HardwareList.AddRange(registered);
			var accessibility = new SaleHardwareAccessibility { Sale = sale, Hardware = current, User = new User { Login = StandIn.Login, PasswordHash = Utils.HashString(StandIn.Password) } };
			accessibility.DefineOperations();
			return accessibility;
		}

		private static HardwareDescription Machine(string id, int day, bool activated)
		{
			return new HardwareDescription { Id = id, Name = id, UsageDate = new DateTime(2026, 1, day), IsActivated = activated };
		}

		private static List<Type> Operations(SaleHardwareAccessibility accessibility)
		{
			return Ui.Field<List<ISaleOperation>>(accessibility, "operations").ConvertAll(o => o.GetType());
		}

		// With sales made by the test, "select automatically" highlights the cheapest and Select hands it on.
		[Fact]
		public void SelectAutomaticallyPicksTheCheapestSale()
		{
			var here = Machine("here", 20, false);
			var add = Plan(2, 2, 0, here, Machine("a", 1, true));
			var activate = Plan(2, 2, 0, here, Machine("here", 2, false));
			var replace = Plan(1, 1, 1, here, Machine("b", 1, true));
			SelectSaleControl select = null;
			SaleHardwareAccessibility chosen = null;
			using (var ui = new Ui(() => select = new SelectSaleControl()))
			{
				ui.Do(() =>
				{
					select.AccessibilitySelected = a => chosen = a;
					select.Accessibilities = new List<SaleHardwareAccessibility> { add, replace, activate };
					Ui.Field<Button>(select, "btnAuto").BeginInvoke(new MethodInvoker(() => Click(select, "btnAuto")));
				});
				Assert.Equal(global::SupportLib.Localization.SelectSaleControl.AutoLicenseSwitchedOn, ui.TakeMessage());
				Assert.Same(activate, ui.Do(() => select.SelectedAccessibility));
				ui.Do(() => Click(select, "btnLeft"));
				Assert.Same(activate, chosen);
			}
			// Disposed with its form, the control no longer answers the installer service's commands.
			Assert.True(select.IsDisposed);
			Assert.DoesNotContain(select, StandIn.CommandTargets());
		}

		// The plan keeps within the sale's limits: the least recently used machine makes room, the oldest
		// activated one is deactivated unless it is the one removed, and a full sale without removals is refused.
		[Fact]
		public void DefineOperationsPlansWithinTheSaleLimits()
		{
			var here = Machine("here", 20, false);
			var full = Plan(3, 1, 1, here, Machine("new", 9, false), Machine("old", 3, false), Machine("act", 5, true));
			Assert.True(full.IsAvailable);
			Assert.Equal(new[] { typeof(RemoveHardwareSaleOperation), typeof(AddHardwareSaleOperation), typeof(DeactivateHardwareSaleOperation), typeof(ActivateHardwareSaleOperation) }, Operations(full));
			Assert.Equal("old", full.Sale.HardwareList[0].Id);
			Assert.Equal(170, full.Cost);

			var removedIsActive = Plan(1, 1, 1, here, Machine("act", 5, true));
			Assert.Equal(new[] { typeof(RemoveHardwareSaleOperation), typeof(AddHardwareSaleOperation), typeof(ActivateHardwareSaleOperation) }, Operations(removedIsActive));

			var noRemovals = Plan(1, 1, 0, here, Machine("act", 5, true));
			Assert.False(noRemovals.IsAvailable);
			Assert.Equal(ErrCode.CanNotDeleteHardware, noRemovals.ErrorCode);
			Assert.Equal(int.MaxValue, noRemovals.Cost);

			var alreadyActive = Plan(1, 1, 0, Machine("here", 1, false), Machine("here", 2, true));
			Assert.True(alreadyActive.IsAvailable);
			Assert.Empty(Operations(alreadyActive));
			Assert.Equal(0, alreadyActive.Cost);
		}

		// The licence request for a chosen sale is refused; no licence reaches the product, and the
		// chosen sale is kept where the activation helper reads it.
		[Fact]
		public void RefusedLicenceRequestHandsNoLicenceOn()
		{
			var product = StandIn.Product();
			MainSupportControl support;
			using (var ui = OpenSupportPage(product, false, out support))
			{
				bool licenseReceived = false;
				support.LicenseReceived = () => licenseReceived = true;
				var loggedIn = SignIn(ui, support, StandIn.Login, StandIn.Password);
				Ui.WaitFor(() => Shows(ui, support, loggedIn));

				var here = Machine("here", 2, true);
				var sale = Plan(1, 1, 0, here, here);
				var select = Ui.Field<SelectSaleControl>(support, "_selectSaleControl");
				ui.Do(() =>
				{
					select.Accessibilities = new List<SaleHardwareAccessibility> { sale };
					support.ShowControl(select, "");
					Click(select, "btnLeft");
				});
				Assert.Equal(ErrCode.NoSuchProduct.ToMessage(), ui.TakeMessage());
				Ui.WaitFor(() => Shows(ui, support, loggedIn));
				Assert.Null(support.ProductLicense);
				Assert.False(licenseReceived);
				using (var key = Registry.CurrentUser.OpenSubKey(string.Format(@"Software\en\{0}\1.0.0.0", product.Name)))
					Assert.Equal(sale.Sale.Id, key.GetValue("SaleId"));
			}
		}

		// A package made for a second recipient opens for both, is signed by the sender, and opens
		// for nobody else; a changed byte breaks the signature.
		[Fact]
		public void RsaUniPackerEncryptsForBothRecipientsAndSigns()
		{
			var sender = new RsaUniPacker((string)null).GenKeysPair().Split('|');
			var recipient = new RsaUniPacker((string)null).GenKeysPair().Split('|');
			byte[] package = new RsaUniPacker(sender[0], new List<string> { recipient[1] }).EncryptData("licence text");

			foreach (var key in new[] { sender[0], recipient[0] })
			{
				RsaUniPackerResult result = new RsaUniPacker(key).DecryptData(package);
				Assert.False(result.IsErrorDecryption);
				Assert.True(result.IsSigned);
				Assert.Equal("licence text", result.DecriptionResult);
			}
			Assert.True(new RsaUniPacker((string)null).DecryptData(package).IsErrorDecryption);
			package[package.Length - 1] ^= 1;
			Assert.False(new RsaUniPacker(recipient[0]).DecryptData(package).IsSigned);

			// Bytes come back as they were packed, without the rest of the read buffer.
			package = new RsaUniPacker(sender[0]).EncryptData(System.Text.Encoding.Unicode.GetBytes("licence text"));
			Assert.Equal("licence text", new RsaUniPacker(sender[0]).DecryptData2(package).DecriptionResult);
		}

		// The command-line activation helper signs in to the stand-in with the kept account, has the
		// hardware file made, and reports the stand-in's refusal.
		[Fact]
		public void ActivationHelperReportsTheRefusal()
		{
			StandIn.Ensure();
			string name = "P" + Guid.NewGuid().ToString("N");
			using (var key = Registry.CurrentUser.CreateSubKey(string.Format(@"Software\CyneRex\Software\en\{0}\1.0.0.0", name)))
			{
				key.SetValue("Product Guid", "type-1");
				key.SetValue("Build date", DateTime.Now.ToBinary().ToString());
				key.SetValue("Version", "1.0.0.0");
				key.SetValue("Locale", "en");
				key.SetValue("Product Installation Path", Path.GetTempPath());
			}
			using (var key = Registry.CurrentUser.CreateSubKey(string.Format(@"Software\en\{0}\1.0.0.0", name)))
				key.SetValue("SaleId", "sale-7");
			UserAuthInfo.StoreAuthInfoToRegistry(InstHost.Products.MultimediaPlatform, "en", name, StandIn.Login, Utils.HashString(StandIn.Password));

			// Under the test host Application.StartupPath is the SDK's folder; the tool lies beside the build.
			typeof(InstHost.HelperActions).GetField("HidGenPath").SetValue(null, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HIDGen.exe"));
			bool? result = null;
			var helper = new Thread(() => result = InstHost.HelperActions.ActivateHardwareAndReloadLicenses("en", name, "1.0.0.0"));
			helper.SetApartmentState(ApartmentState.STA);
			helper.Start();
			using (var ui = new Ui(() => new Label()))
				Assert.Equal("Не удалось распознать оборудование. " + ErrCode.NoSuchProduct.ToMessage(), ui.TakeMessage());
			Assert.True(helper.Join(30000));
			Assert.False(result);
			File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "24152"));
		}

		// The helper's last start is stored in the form it is read back in, so the two-minute guard sees it.
		[Fact]
		public void LastLicenseHelperStartReadsBackWhatWasStored()
		{
			string product = "P" + Guid.NewGuid().ToString("N");
			Registry.CurrentUser.CreateSubKey(string.Format(@"Software\SupportLibTests\Software\en\{0}\1.0", product)).Close();
			var start = new DateTime(2026, 3, 4, 5, 6, 7);
			Utils.SetLastLicenseHelperStart("SupportLibTests", "en", product, "1.0", start);
			Assert.Equal(start, Utils.GetLastLicenseHelperStart("SupportLibTests", "en", product, "1.0"));
		}
	}
}
