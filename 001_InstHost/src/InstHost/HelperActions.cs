using System;
using InstInterface;
using InstInterface.InstallerActions;
using SupportLib;
using System.Collections.Generic;
using System.Linq;
using InstGlobal;
using InstGlobal.SpecialForms;
using System.Management;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using Microsoft.Win32;

namespace InstHost
{
	public class HelperActions
	{
		private const string UnassignedHardwareId = "UNASSIGNED_HARDWARE_ID";

		[MethodImpl(MethodImplOptions.NoInlining)]
		static HelperActions()
		{
			// Both paths come from replacing every "InstInterface" in the startup path. For
			// example, C:\P\InstInterface becomes C:\P\MCSClient\MCSClient.
			ProductDir = Application.StartupPath.Replace("InstInterface", @"MCSClient\MCSClient");
			HidGenPath = string.Format(@"{0}\HIDGen.dll", Application.StartupPath.Replace("InstInterface", @"MCSClient\MCSClient"));
		}

		public static readonly string ProductDir;

		public static readonly string HidGenPath;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HelperActions()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool ActivateHardwareAndReloadLicenses(string locale, string productName, string version)
		{
			try
			{
				ProductDescription product;
				SupportLib.UserAreaFunctions.UserAreaLocalization.Localization = locale;
				List<ProductDescription> installedProducts;
				// A failed registration lookup and a successful lookup that returns no product are
				// treated the same way.
				bool flag = !Utils.CheckProductRegistration(ProductCode.MonsterMANAGER, locale, productName, version, out product, out installedProducts) || product == null;
				if (flag)
				{
					XtraMessageBox.Show(string.Format("Не найдена установленная копия программы [{0} {1} {2}]", productName, locale, version), "Внимание");
					bool result = false;
					return result;
				}

				DateTime now = DateTime.Now;
				DateTime lastHelperStarts = Utils.GetLastLicenseHelperStart(ProductCode.MonsterMANAGER, locale, productName, version);
				TimeSpan resetTimeForHasp = new TimeSpan(0, 2, 0);
				// Runs are throttled to one per two minutes. If the stored start time is later
				// than now, for example after the clock was moved back, the check is skipped and
				// the run goes ahead.
				bool flag2 = now >= lastHelperStarts && now - lastHelperStarts <= resetTimeForHasp;
				if (flag2)
				{
					Logger.WriteW(string.Format("Процедура активации бессрочной лицензии для данного продукта может быть запущена не ранее {0}", (lastHelperStarts + resetTimeForHasp).ToLongTimeString()));
					Logger.Write("Поиск лицензии на ключ защиты");
					bool result = false;
					return result;
				}

				// The start time is stamped before any work is done, so a run that fails or is
				// cancelled later still blocks a retry for the next two minutes.
				Utils.SetLastLicenseHelperStart(ProductCode.MonsterMANAGER, locale, productName, version, now);
				string saleid = "";

				try
				{
					string registryKey = string.Format(@"{0}_{1}_{2}\Branding", locale, productName, version);
					RegistryKey brandingKey = Registry.CurrentUser.OpenSubKey(registryKey);
					try
					{
						bool flag3 = brandingKey != null;
						if (flag3)
						{
							saleid = (string)brandingKey.GetValue("saleid");
						}
						else
						{
							throw new Exception(string.Format("Не найдена установленная копия программы [{0} {1} {2}]", productName, locale, version));
						}
					}
					finally
					{
						if (brandingKey != null) ((IDisposable)brandingKey).Dispose();
					}

				}

				catch (Exception ex)
				{
					// Any failure while reading the branding key leaves saleid empty. The empty-id
					// check below then turns it into a "not registered" message.
					Logger.WriteW("Не удалось преобразовать id акта " + ex.Message);
				}

				bool flag4 = string.IsNullOrEmpty(saleid);
				if (flag4)
				{
					XtraMessageBox.Show("Продукт не зарегистрирован. В случае, если эта проблема сохраняется, обратитесь техническую поддержку.", "Внимание");
					bool result = false;
					return result;
				}
				UserAreaFunctions userArea;
				Splash authInfoSpcForm = new Splash("Авторизация...");
				try
				{
					userArea = UserAreaFunctions.Instance;
				}
				finally
				{
					if (authInfoSpcForm != null) ((IDisposable)authInfoSpcForm).Dispose();
				}
				userArea.NameOfUsing = "MCS";
				string userName;
				string passwordHash;
				ErrCode errCode;
				// Keeps asking for credentials until the stored login and password hash are both
				// present and accepted by the server. Cancelling the dialog ends the whole method
				// with false.
				while (!UserAuthInfo.GetAuthInfoFromRegistry(ProductCode.MonsterMANAGER, product.Locale, product.Name, out userName, out passwordHash) || string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(passwordHash) || !userArea.IsUserExists(userName, passwordHash, out errCode))
				{
					bool flag5 = new UserAuth.GetAuthCredentials(product.Locale, product.Name).ShowDialog() != DialogResult.OK;
					if (flag5)
					{
						bool result = false;
						return result;
					}

				}

				bool result2 = false;
				UserOperations operations = new UserOperations();
				operations.CreateHardwareFileDone = delegate(string fileContent)
				{
					Splash splashForm;
					SaleDescription savedSale;
					HardwareDescription hardware;
					// An empty fingerprint stops the callback before any server call is made.
					bool flag7 = string.IsNullOrEmpty(fileContent);
					if (flag7)
					{
						XtraMessageBox.Show("Не удалось собрать данные об аппаратном обеспечении компьютера, повторите попытку позже.", "Внимание");
						return;
					}

					SaleDescription sale = new SaleDescription();
					sale.Id = saleid;
					savedSale = sale;
					splashForm = new Splash("Сбор данных об аппаратном обеспечении компьютера...");
					try
					{
						hardware = userArea.GetHardware(userName, passwordHash, savedSale, fileContent, out errCode);
					}
					finally
					{
						if (splashForm != null) ((IDisposable)splashForm).Dispose();
					}
					bool flag10 = errCode == ErrCode.Success;
					if (!flag10)
					{
						XtraMessageBox.Show(string.Format("Не удалось произвести определение данных об аппаратном обеспечении компьютера. Обратитесь в техническую поддержку.", errCode.ToMessage()), "Внимание");
						return;
					}

					// This sentinel id means the fingerprint matches none of this sale's hardware.
					// The activation path runs instead of a licence download.
					bool flag11 = hardware.Id == UnassignedHardwareId;
					if (flag11)
					{
						Logger.Write("Компьютер не соответствует оборудованию, с которого производилась загрузка лицензий");
						// After activation this callback returns without downloading again.
						// Activation saves its own licence.
						if (!ActivateHardware(userArea, userName, passwordHash, product, fileContent, out errCode))
						{
							XtraMessageBox.Show(string.Format("Не удалось динамически получить данные об аппаратном обеспечении компьютера. Ошибка: {0} \n Обратитесь в техническую поддержку.", errCode.ToMessage()), "Внимание");
						}
						return;
					}

					InstInterface.License license;
					splashForm = new Splash("Сбор данных об аппаратном обеспечении компьютера...");
					try
					{
						license = userArea.DownloadLiscenseFiles(userName, passwordHash, product.Version, savedSale, hardware, out errCode);
					}
					finally
					{
						if (splashForm != null) ((IDisposable)splashForm).Dispose();
					}
					bool flag6 = errCode == ErrCode.Success;
					bool flag8 = license == null;
					if (!flag6 || flag8)
					{
						// A successful call that returns no licence gets a separate message from a
						// server error.
						string reason = flag6 ? "Не найдено активной лицензии для данного продукта. Обратитесь в техническую поддержку." : errCode.ToMessage();
						XtraMessageBox.Show(string.Format("Не удалось получить лицензию: {0}", reason), "Внимание");
						return;
					}

					SetLicensesAction sla = new SetLicensesAction();
					sla.CustomSaveDir = ProductDir + @"\Licenses";
					sla.Licenses = new List<ILicense>
					{
						license
					};
					bool flag9 = !sla.Do();
					if (flag9)
					{
						XtraMessageBox.Show("Не удалось загрузить лицензию, обратитесь в техническую поддержку.", "Внимание");
					}
					else
					{
						result2 = true;
					}
				};
				// result2 is only set to true inside the CreateHardwareFileDone callback, after
				// the licence has been saved. If the callback has not run by the time
				// CreateHardwareFile returns, this method reports false.
				Splash splashForm2 = new Splash("Сбор данных об аппаратном обеспечении компьютера...");
				try
				{
					operations.CreateHardwareFile(HidGenPath);
				}
				finally
				{
					if (splashForm2 != null) ((IDisposable)splashForm2).Dispose();
				}
				bool result3 = result2;
				return result3;
			}

			catch (Exception ex2)
			{
				XtraMessageBox.Show(string.Format("Не определено приложение.Обратитесь в техническую поддержку а ответ получайте по почте. Ошибка: {0}", ex2.Message), "Внимание");
			}

			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool ActivateHardware(UserAreaFunctions userArea, string login, string password, ProductDescription product, string fileContent, out ErrCode errCode)
		{
			User user = new User();
			user.Login = login;
			user.PasswordHash = password;

			// The caller's errCode is overwritten here. Every early return leaves in it the code
			// of the step that failed.
			List<SaleDescription> sales = userArea.GetSalesForUser(user.Login, user.PasswordHash, product, out errCode);
			bool flag = errCode != ErrCode.Success;
			if (flag)
			{
				return false;
			}

			// Add throws if two sales compare equal. That exception reaches the caller's outer
			// catch.
			Dictionary<SaleDescription, HardwareDescription> salesAndHardwareDescriptions = new Dictionary<SaleDescription, HardwareDescription>();
			foreach (SaleDescription sale in sales)
			{
				// One failed hardware lookup aborts activation for all of the user's sales.
				HardwareDescription hardwareDescription = userArea.GetHardware(user.Login, user.PasswordHash, sale, fileContent, out errCode);
				bool flag3 = errCode != ErrCode.Success;
				if (flag3)
				{
					return false;
				}

				salesAndHardwareDescriptions.Add(sale, hardwareDescription);
			}

			List<SaleHardwareAccessibility> actionsCategoryForProduct = new List<SaleHardwareAccessibility>();
			foreach (KeyValuePair<SaleDescription, HardwareDescription> pair in salesAndHardwareDescriptions)
			{
				SaleHardwareAccessibility accessibility = new SaleHardwareAccessibility { User = user };
				accessibility.Sale = pair.Key;
				accessibility.Hardware = pair.Value;
				actionsCategoryForProduct.Add(accessibility);
			}

			Logger.Write("Получены данные об оборудовании по продажам пользователя");
			actionsCategoryForProduct.ForEach(delegate(SaleHardwareAccessibility item)
			{
				item.DefineOperations();
			});
			// If no category is available, the code CannotActivateThisHardware is reported rather
			// than a server code.
			List<SaleHardwareAccessibility> executableItems = actionsCategoryForProduct.FindAll((SaleHardwareAccessibility item) => item.IsAvailable);
			bool flag4 = executableItems.Count == 0;
			if (flag4)
			{
				Logger.Write("Не найдено доступных категорий лицензий для активации");
				errCode = ErrCode.CannotActivateThisHardware;
				return false;
			}

			// Sorts cheapest first, so First() below picks the lowest-cost category that is
			// available.
			executableItems.Sort(delegate(SaleHardwareAccessibility item1, SaleHardwareAccessibility item2)
			{
				return item1.Cost - item2.Cost;
			});
			SaleHardwareAccessibility actionsCategory = executableItems.First();
			Logger.Write("Выбрана следующая категория лицензий");
			bool flag7 = !actionsCategory.ExecuteOperations();
			if (flag7)
			{
				errCode = actionsCategory.ErrorCode;
				return false;
			}

			// The version is set after the operations run and before the licences are requested
			// for this category.
			actionsCategory.ProductVersion = product.Version;
			Logger.Write("Загружено подходящих лицензий");
			// The cast assumes the category returns an InstInterface.License, and throws for any
			// other ILicense.
			InstInterface.License license = (InstInterface.License)actionsCategory.GetLicensesForThisAccessibility();
			bool flag8 = license == null;
			if (flag8)
			{
				errCode = actionsCategory.ErrorCode;
				return false;
			}

			Logger.Write("Попытка сохранить лицензию(после активации)");
			SetLicensesAction setLicenses = new SetLicensesAction();
			setLicenses.CustomSaveDir = ProductDir + @"\Licenses";
			setLicenses.Licenses = new List<ILicense> { license };
			bool flag9 = setLicenses.Do();
			if (flag9)
			{
				return true;
			}

			XtraMessageBox.Show("Не удалось загрузить лицензию, обратитесь в техническую поддержку.", "Внимание");
			return false;
		}
	}
}
