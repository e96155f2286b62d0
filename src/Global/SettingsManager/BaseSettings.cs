using System;
using System.Collections.Generic;
using System.IO;
using CyneRex.LogLibrary;
using Newtonsoft.Json;

namespace Global.SettingsManager
{
	/// <summary>
	/// Keeps one SettingsDataStructure per file. The path string exactly as passed is the key, so
	/// the same file under two spellings of its path is loaded twice.
	/// </summary>
	public class BaseSettings
	{
		private readonly Dictionary<string, SettingsDataStructure> _settingsStructures;

        /// <summary>
        /// Базовый конструктор класса.
        /// </summary>
        public BaseSettings()
		{
			_settingsStructures = new Dictionary<string, SettingsDataStructure>();
		}

        /// <summary>
        /// Добавляет все файы с настройками из указанной директории.
        /// </summary>
        /// <param name="directoryName">Имя директории</param>
        /// <returns>Код ответа.</returns>
		public BaseSetingsFileManagerAnswer AddSettingsDirectory(string directoryName)
		{
			try
			{
				var directoryInfo = new DirectoryInfo(directoryName);
				// Only the top directory is scanned. The answer of each AddSettingsFile call is
				// ignored, so a duplicate or unreadable file does not turn the result into an
				// error.
				foreach (var fileInfo in directoryInfo.GetFiles("*.settings"))
				{
					AddSettingsFile(fileInfo.FullName);
				}

				return BaseSetingsFileManagerAnswer.Success;
			}
			catch (Exception err)
			{
                // Errors from opening or listing the directory land here. They are reported and
                // GeneralError is returned.
                InternalError.PutError(InternalErrorStruct.ErrorType.NonSpecific, "Добавление директории с настройками",
                    err.Message, "SettingsManager");
			}

			return BaseSetingsFileManagerAnswer.GeneralError;
		}

        /// <summary>
        /// Добавляет указанный файл с настройками.
        /// </summary>
        /// <param name="fileName">Имя файла.</param>
        /// <returns>Код ответа</returns>
        public BaseSetingsFileManagerAnswer AddSettingsFile(string fileName)
		{
			// The duplicate check comes before the disk check, so a file already added answers
			// FileAlreadyExistsInTheList even if it has since been deleted.
			if (_settingsStructures.ContainsKey(fileName))
			{
				return BaseSetingsFileManagerAnswer.FileAlreadyExistsInTheList;
			}

			if (!File.Exists(fileName))
			{
				return BaseSetingsFileManagerAnswer.FileDoesNotExists;
			}

			var dataStructure = new SettingsDataStructure();
			// A file that fails to load is not kept, so a later call may try it again.
			if (!dataStructure.LoadFromFile(fileName))
			{
				return BaseSetingsFileManagerAnswer.FileDoesNotContainSettings;
			}

			_settingsStructures.Add(fileName, dataStructure);
			return BaseSetingsFileManagerAnswer.Success;
		}

        /// <summary>
        /// Удаляет файл с настройками.
        /// </summary>
        /// <param name="fileName">Имя файла.</param>
        /// <returns>Код ответа</returns>
        public BaseSetingsFileManagerAnswer RemoveSettingsFile(string fileName)
		{
			if (!_settingsStructures.ContainsKey(fileName))
			{
				return BaseSetingsFileManagerAnswer.FileDoesNotExists;
			}

			_settingsStructures.Remove(fileName);
			return BaseSetingsFileManagerAnswer.Success;
		}

        /// <summary>
        /// Возвращает структуру данных файла с настройками.
        /// </summary>
        /// <param name="fileName">Имя файла настроек.</param>
        /// <returns> SettingsDataStructure.</returns>
        public SettingsDataStructure GetSettingsStructure(string fileName)
		{
			if (!_settingsStructures.ContainsKey(fileName))
			{
				// Returns null, not an exception, for a file never added or already removed.
				return null;
			}

			return _settingsStructures[fileName];
		}
	}
}
