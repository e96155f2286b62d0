using Microsoft.Win32;

namespace SupportLib
{
	/// <summary>
	/// Keeps the last accepted account of a product under HKCU, so the support page and the
	/// activation helper can sign in again without asking. The password is kept as its hash.
	/// </summary>
	public static class UserAuthInfo
	{
		private const string KeyFormat = @"Software\{0}\UserArea\{1}\{2}";

		public static bool GetAuthInfoFromRegistry(string manufacturer, string locale, string name, ref string login, ref string passwordHash)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(string.Format(KeyFormat, manufacturer, locale, name)))
			{
				if (key == null)
					return false;
				login = key.GetValue("Login") as string;
				passwordHash = key.GetValue("PasswordHash") as string;
				return login != null && passwordHash != null;
			}
		}

		public static void StoreAuthInfoToRegistry(string manufacturer, string locale, string name, string login, string passwordHash)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(string.Format(KeyFormat, manufacturer, locale, name)))
			{
				key.SetValue("Login", login);
				key.SetValue("PasswordHash", passwordHash);
			}
		}
	}
}
