namespace Global.SettingsManager.Enums
{
    /// <summary>
    /// Компоненты продукта; имя даёт подпапку настроек.
    /// </summary>
    public enum Components
    {
        GallaNoTrainer
    }
}
