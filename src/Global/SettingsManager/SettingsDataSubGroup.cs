namespace Global.SettingsManager
{
    /// <summary>
    ///     Параметры подгруппы
    /// </summary>
    public class SettingsDataSubGroup
    {
        /// <summary>
        ///     Название группы настроек
        /// </summary>
        public string GroupName { get; protected set; }

        /// <summary>
        ///     Название подгруппы настроек
        /// </summary>
        public string SubGroupName { get; protected set; }

        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="groupName">Название группы настроек</param>
        /// <param name="subGroupName">Название подгруппы настроек</param>
        public SettingsDataSubGroup(string groupName, string subGroupName)
        {
            // Both names are fixed for the life of the object, so callers pass only the setting
            // name.
            GroupName = groupName;
            SubGroupName = subGroupName;
        }

        /// <summary>
        ///     Читает параметы
        /// </summary>
        /// <param name="settingsName">Название параметра</param>
        /// <param name="defaultValue">Значение по умолчанию</param>
        public T ReadSettings<T>(string settingsName, object defaultValue)
        {
            // If the setting is missing and defaultValue is not null, the default is stored, saved
            // and returned.
            return GlobalSettings.Settings.ReadSetting<T>(GroupName, SubGroupName, settingsName, defaultValue);
        }

        /// <summary>
        ///     Записывает параметы
        /// </summary>
        /// <param name="settingsName">Название параметра</param>
        /// <param name="val">Значение</param>
        public void WriteSettings(string settingsName, object val)
        {
            // Each call saves the whole settings file right after the write.
            GlobalSettings.Settings.WriteSetting(GroupName, SubGroupName, settingsName, val);
            GlobalSettings.Save();
        }

        public void Bind<T>(DevExpress.XtraEditors.BaseEdit control, string name, object defaultValue = null)
        {
            // Binding behaviour, including when each editor type saves, follows
            // SettingsDataStructure.Bind.
            GlobalSettings.Settings.Bind<T>(control, GroupName, SubGroupName, name, defaultValue);
        }
    }
}
