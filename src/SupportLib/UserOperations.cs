/*
 * Wraps the shared UserAreaFunctions instance to run user-area server requests, and reports each
 * result through a settable callback rather than a return value. Init must be called first,
 * because every server method uses the field it sets. Users are identified by login and password
 * hash. GetUser and RegisterDemoUser both report through GetUserDone, with a null user on failure.
 * CreateHardwareFile runs an external generator and hands back its output as Base64;
 * GetAvailableSales sends that to the server to pair sales with hardware, and one available pair
 * then goes to GetLicenses.
 */
using InstInterface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using System.IO;

namespace SupportLib
{
	public class UserOperations
	{
		#region Private members
		/// <summary>
		/// Set only by Init; while it is null, Initialized is false and the server methods cannot
		/// run.
		/// </summary>
		private UserAreaFunctions userAreaFunctions;
		#endregion

		#region Events
		public DotNet4Replacement.Action<User, ErrCode> GetUserDone { get; set; }
		public DotNet4Replacement.Action<User, bool, ErrCode> AddDemoSaleDone { get; set; }
		public System.Action<string> CreateHardwareFileDone { get; set; }
		public DotNet4Replacement.Action<List<SaleHardwareAccessibility>, ErrCode> GetAvailableSalesDone { get; set; }
		public DotNet4Replacement.Action<License, ErrCode> GetLicensesDone { get; set; }
		public System.Action<string> GetProxifierLicenseKeyDone { get; set; }
		#endregion

		#region Properties
		public bool Initialized { get { return userAreaFunctions != null && userAreaFunctions.Initialized; } }
		#endregion

		/// <summary>
		/// Returns the text stored for a numeric id; every literal in this class, including file
		/// masks, log prefixes and messages, comes through here.
		/// </summary>
		private static string GetString(int id)
		{
			return Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(id);
		}

		#region Interaction with server
		public void Init()
		{
			userAreaFunctions = UserAreaFunctions.Instance;
			// Sets NameOfUsing on the singleton itself, so it applies to every user of
			// UserAreaFunctions.Instance.
			UserAreaFunctions.Instance.NameOfUsing = GetString(23944);
		}

		public void GetUser(string login, string passwordHash)
		{
			ErrCode errCode; User user = null;

			// errCode is filled in whether or not the user exists, and it reaches the callback
			// either way.
			if (userAreaFunctions.IsUserExists(login, passwordHash, out errCode))
			{
				user = new User { Login = login };
				user.PasswordHash = passwordHash;
			}

			// When the check fails, the callback receives a null user together with the error
			// code.
			if (GetUserDone != null) 
				GetUserDone(user, errCode);
		}

		public void RegisterDemoUser(string email, string locale)
		{
			User user = null; ErrCode ec;
			// The demo password is built from the email, the locale and a fixed suffix, so the
			// same email and locale always give the same hash.
			string pass = email + locale + GetString(23966);
			string hashpass = Utils.HashString(pass);

			// The server's return value replaces hashpass, and only when ec is None is it hashed
			// again and kept as the user's PasswordHash.
			hashpass = userAreaFunctions.RegisterDemoUser(email, locale, hashpass, out ec);
			if (ec == ErrCode.None)
			{
				user = new User { Login = email };
				user.PasswordHash = Utils.HashString(hashpass);
			}

			if (GetUserDone != null)
				GetUserDone(user, ec);
		}

		public void AddDemoSaleForUser(User user, string locale, string productTypeId)
		{
			ErrCode errCode;
			bool result = userAreaFunctions.AddDemoSale(user.Login, user.PasswordHash, locale, productTypeId, out errCode);
			AddDemoSaleDone(user, result, errCode);
		}

		public void CreateHardwareFile(string hidgenPath)
		{
			string base64HidFile = "";
			try
			{
				string hidFilesFolder = Path.GetDirectoryName(hidgenPath);
				//Удаляем все hid-файлы из папки hidgen, если есть таковые
				List<string> files = new List<string>(Directory.GetFiles(hidFilesFolder, GetString(24152)));
				foreach (string hidFile in files) File.Delete(hidFile);

				//Запускаем hidgen и ждем, когда появится таки hid-файл
				ProcessStartInfo startInfo = new ProcessStartInfo(hidgenPath);
				startInfo.WorkingDirectory = hidFilesFolder;
				startInfo.WindowStyle = ProcessWindowStyle.Hidden;
				// The process is not waited on; its completion is detected by its output file
				// appearing.
				Process.Start(startInfo);
				Logger.Write(GetString(24186) + hidgenPath);
				Logger.Write(GetString(24216) + hidFilesFolder);
				string hidFilePath = "";
				// Checks once a second, up to 300 times (about five minutes), and takes the first
				// matching file.
				for (int i = 0; i < 300; i++)
				{
					Thread.Sleep(1000);
					List<string> foundFiles = new List<string>(Directory.GetFiles(hidFilesFolder, GetString(24152)));
					if (foundFiles.Count > 0)
					{
						hidFilePath = foundFiles[0]; break;
					}
				}
				if (hidFilePath == "") throw new Exception(GetString(24292));

				//Преобразуем hid-файл в строку
				base64HidFile = Convert.ToBase64String(File.ReadAllBytes(hidFilePath));
			}
			catch (Exception ex)
			{
				// Any failure is logged and base64HidFile stays empty, so the callback receives ""
				// instead of an exception.
				Logger.WriteE(GetString(24352) + ex);
			}
			if (CreateHardwareFileDone != null)
				CreateHardwareFileDone(base64HidFile);
		}

		/// <summary>
		/// Retrieves user sales and for every sale retrieves corresponding hardware. 
		/// Hardware description will be returned if we can send it to server (if HID computed)
		/// </summary>
		public void GetAvailableSales(User user, ProductDescription product, string base64HidFile)
		{
			ErrCode errCode = ErrCode.None;
			List<SaleHardwareAccessibility> saleHardwareAccessibilities = new List<SaleHardwareAccessibility>();
			try
			{
				List<SaleDescription> sales = userAreaFunctions.GetSalesForUser(user.Login, user.PasswordHash, product, out errCode);
				// Returning here still runs the finally block, so the callback fires with an empty
				// list and the server's error code.
				if (errCode != ErrCode.None)
					return;

				var result = new Dictionary<SaleDescription, HardwareDescription>();
				foreach (var sale in sales)
				{
					// The first sale whose hardware lookup fails ends the method and discards
					// every pair collected so far.
					HardwareDescription hardware = userAreaFunctions.GetHardware(user.Login, user.PasswordHash, sale, base64HidFile, out errCode);
					if (errCode != ErrCode.None)
						return;

					result.Add(sale, hardware);
				}

				var items = new List<SaleHardwareAccessibility>();
				foreach (var sale in result)
				{
					var item = new SaleHardwareAccessibility();
					item.User = user;
					item.Sale = sale.Key;
					item.Hardware = sale.Value;
					items.Add(item);
				}
				// DefineOperations must run on every item before the filter, because IsAvailable
				// is read afterwards.
				items.ForEach(item => item.DefineOperations());

				saleHardwareAccessibilities = items.FindAll(item => item.IsAvailable);
			}
			finally
			{
				if (GetAvailableSalesDone != null)
				{
					GetAvailableSalesDone(saleHardwareAccessibilities, errCode);
				}
			}
		}

		public void GetLicenses(User user, ProductDescription product, SaleHardwareAccessibility accessibility)
		{
			ErrCode errCode = ErrCode.None; License license = null;

			try
			{
				// The pair's operations must succeed before a license is requested; on failure,
				// the pair's own ErrorCode is reported with a null license.
				if (!accessibility.ExecuteOperations())
				{
					errCode = accessibility.ErrorCode;
					return;
				}
				accessibility.ProductVersion = product.Version;
				// The cast yields null if the result is not a License, and the pair's ErrorCode is
				// then reported.
				license = accessibility.GetLicensesForThisAccessibility() as License;
				if (license == null)
					errCode = accessibility.ErrorCode;
			}
			finally
			{
				if (GetLicensesDone != null) GetLicensesDone(license, errCode);
			}
		}

		public void GetProxifierLicenseKey(User user, SaleDescription sale)
		{
			// No error code is produced here; the callback receives whatever the server call
			// returns.
			string licenseKey = userAreaFunctions.GetProxifierLicenseKey(user.Login, user.PasswordHash, sale);

			if (GetProxifierLicenseKeyDone != null)
				GetProxifierLicenseKeyDone(licenseKey);
		}
		#endregion
	}
}
