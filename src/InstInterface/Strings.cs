/*
 * Holds the installer's fixed texts and path templates as constants in four static classes spread
 * over four namespaces. Callers reach each one by namespace plus class name;
 * InstInterface.InstResources.Strings is a separate class from anything in the InstResources
 * namespace.
 */
namespace InstInterface
{
    /// <summary>
    /// Тексты требований и сообщений
    /// </summary>
    public static class StringResource
    {
        /// <summary>
        /// Starts with a comma and a space so it can be appended after a name, with the status
        /// value following it.
        /// </summary>
        public const string Message_Status = ", статус: ";
        public const string WMI = "Windows Management Instrumentation";
        public const string WindowsXPRequirement_Name = "Windows XP";
        /// <summary>
        /// Ends with a space so the component name can follow directly; ProductRequirement_ResultIs
        /// then adds the result.
        /// </summary>
        public const string ProductRequirement_CheckComponent = "Проверка компонента ";
        public const string ProductRequirement_ResultIs = ", результат: ";
        public const string PlatformRequirement_XPWarningText = "Программа не поддерживает Windows XP.";
        /// <summary>
        /// Takes the minimum version as {0}.
        /// </summary>
        public const string PlatformRequirement_MinVersionWarningText = "Требуется версия Windows не ниже {0}.";
    }
}

namespace InstInterface.InstallerActions
{
    /// <summary>
    /// Тексты действия резервного копирования
    /// </summary>
    public static class BackupFilesActionStringResource
    {
        public const string Backup_Name = "Резервное копирование файлов";
        public const string Backup_Message = "Действие ";
        public const string Backup_ErrorMessage = "Ошибка резервного копирования: ";
        /// <summary>
        /// This message and the next one each use {0} and then {1}; string.Format called with fewer
        /// than two arguments throws a FormatException.
        /// </summary>
        public const string Backup_MessageBackupFileNotExist = "{0}: папка {1} не существует";
        public const string Backup_MessageBackupFileCannotCreate = "{0}: не удалось создать резервную копию: {1}";
        public const string Backup_ReportProgress_Process = "Резервное копирование ";
        public const string Backup_ReportProgress_End = "Резервное копирование завершено";
        public const string Backup_ReportProgress_StartUndo = "Восстановление файлов из резервной копии...";
        public const string Backup_ReportProgress_EndUndo = "Файлы восстановлены";
    }
}

namespace InstInterface.InstResources
{
    /// <summary>
    /// Тексты удаления файлов
    /// </summary>
    public static class Strings
    {
        public const string RemovingFileMessage = "Удаление ";
        public const string FilesRemovedMessage = "Файлы удалены";
    }
}

namespace InstInterface.Properties
{
    /// <summary>
    /// Тексты и шаблоны путей действий, запускающих программы
    /// </summary>
    public static class Resources
    {
        public const string KillProcesses = "Завершение процессов";
        public const string StoppingProcesses = "Остановка запущенных процессов...";
        public const string KillingProcess = "Завершение процесса ";
        public const string InstallerError = "Ошибка установщика в ";
        public const string ProcessKillerError = "Ошибка завершения процессов: ";
        public const string InstallerReturnedWrongCode = "Программа установки вернула код ошибки";
        public const string InstallationError = "Ошибка установки: ";
        public const string CantDeleteDirectory = "Не удалось удалить папку ";
        public const string ProgramInstallationFinished = "Установка программы завершена";
        /// <summary>
        /// No separator is placed between {0} and the folder name, so {0} must end in a backslash:
        /// "C:\Temp\" gives C:\Temp\InstallProgram, while "C:\Temp" gives C:\TempInstallProgram.
        /// </summary>
        public const string WorkDirectoryPattern = @"{0}InstallProgram";
        /// <summary>
        /// Joins the two parts with one backslash: C:\Apps and setup.exe give C:\Apps\setup.exe; a
        /// {0} that already ends in a backslash gives a doubled one.
        /// </summary>
        public const string PathPattern = @"{0}\{1}";
    }
}
