using System;
using Components = Global.SettingsManager.Enums.Components;
using Products = Global.SettingsManager.Enums.Products;
using SettingsType = Global.SettingsManager.Enums.SettingsType;

namespace Global.SettingsManager
{
	/// <summary>
	/// Содержит пути к различным настройкам.
	/// </summary>
	public class SettingsLocation
	{
		/// <summary>
		/// Путь к папке с данными профиля приложения.
		/// </summary>
		public static readonly string AppDataFolder = $"{Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)}\\CyneRex";

		/// <summary>
		/// Возвращает расположение папки настроек заданного продукта (в профиле).
		/// </summary>
		/// <param name="product">Продукт.</param>
		/// <returns>Расположение папки настроек.</returns>
		public static string GetSettingsLocation(Products product)
		{
			// The folder name is the enum member name, so renaming a member moves its settings
			// folder. For example, a member Foo gives "<AppData>\CyneRex\Foo".
			return $"{AppDataFolder}\\{product.ToString("G")}";
		}

		/// <summary>
		/// Возвращает расположение папки настроек заданного продукта и версии этого продукта(в профиле).
		/// </summary>
		/// <param name="product">Продукт.</param>
		/// <param name="majorVersion">Мажорная версия.</param>
		/// <returns>Расположение папки настроек.</returns>
		public static string GetSettingsLocation(Products product, int majorVersion)
		{
			// A negative major version maps to a "Debug" folder, e.g. -1 gives "...\Foo\Debug" and
			// 3 gives "...\Foo\3".
			return $"{AppDataFolder}\\{product.ToString("G")}\\{(majorVersion < 0 ? "Debug" : majorVersion.ToString())}";
		}

		/// <summary>
		/// Возвращает расположение папки настроек заданного продукта, его версии и копмонента (в профиле).
		/// </summary>
		public static string GetSettingsLocation(Products product, int majorVersion, Components component)
		{
			return $"{GetSettingsLocation(product, majorVersion)}\\{component.ToString("G")}";
		}

		/// <summary>
		/// Возвращает расположение папки настроек заданного продукта, его версии и копмонента (в профиле).
		/// </summary>
		public static string GetSettingsLocation(Products product, int majorVersion, Components component, string subComponent)
		{
			// subComponent is appended as given. A null or empty value leaves the path ending in a
			// backslash.
			return $"{GetSettingsLocation(product, majorVersion)}\\{component.ToString("G")}\\{subComponent}";
		}

		/// <summary>
		/// Возвращает расположение папки конфигов(в профиле).
		/// </summary>
		/// <returns>Расположение папки конфигов.</returns>
		public static string GetConfigsLocation()
		{
			// Builds the same root as AppDataFolder on each call and adds "Configs".
			return $"{Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)}\\CyneRex\\Configs";
		}

        /// <summary>
        /// Возвращает расположение папки с заданым типом настроек(в профиле).
        /// </summary>
        /// <param name="product">Продукт.</param>
        /// <param name="majorVersion">Мажорная версия.</param>
        /// <param name="type">Тип настроек.</param>
		public static string GetSettingsLocation(Products product, int majorVersion, SettingsType type)
		{
			// Uses the same enum-name rule as product, so renaming a SettingsType member moves its
			// folder.
			return $"{GetSettingsLocation(product, majorVersion)}\\{type.ToString("G")}";
		}
	}
}
