/*
 * Result codes for settings-file operations. Success comes first, so a default value means
 * Success.
 */
namespace Global.SettingsManager
{
    /// <summary>
    /// Коды ответа BaseSettings.
    /// </summary>
    public enum BaseSetingsFileManagerAnswer
    {
        Success,
        GeneralError,
        FileAlreadyExistsInTheList,
        FileDoesNotExists,
        FileDoesNotContainSettings
    }
}
