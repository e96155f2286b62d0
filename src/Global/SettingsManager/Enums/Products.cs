namespace Global.SettingsManager.Enums
{
    /// <summary>
    /// Продукты; имя даёт папку настроек в профиле.
    /// </summary>
    public enum Products
    {
        GallaNo
    }
}
