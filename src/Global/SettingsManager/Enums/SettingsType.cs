namespace Global.SettingsManager.Enums
{
    /// <summary>
    /// Типы настроек; имя даёт папку. ExternalAssemblies лежит у программы, остальные в профиле.
    /// </summary>
    public enum SettingsType
    {
        Settings,
        ExternalAssemblies
    }
}
