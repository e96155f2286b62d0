namespace Global.SettingsManager
{
    /// <summary>
    ///     Параметры группы 
    /// </summary>
    public class SettingsDataGroup
    {
        /// <summary>
        ///     Название группы настроек
        /// </summary>
        public string GroupName { get; protected set; }

        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="groupName">Название группы настроек</param>
        public SettingsDataGroup(string groupName)
        {
            // The group name is fixed for the life of the object. Every read and write below is
            // scoped to it.
            GroupName = groupName;
        }

        /// <summary>
        ///     Читает параметы
        /// </summary>
        /// <param name="subGroupName">Название подгруппы настроек</param>
        /// <param name="settingsName">Название параметра</param>
        /// <param name="defaultValue">Значение по умолчанию</param>
        public T ReadSettings<T>(string subGroupName, string settingsName, object defaultValue)
        {
            // If the setting is missing and defaultValue is not null, the default is stored, saved
            // and returned.
            return GlobalSettings.Settings.ReadSetting<T>(GroupName, subGroupName, settingsName, defaultValue);
        }

        /// <summary>
        ///     Записывает параметы
        /// </summary>
        /// <param name="subGroupName">Название подгруппы настроек</param>
        /// <param name="settingsName">Название параметра</param>
        /// <param name="val">Значение</param>
        public void WriteSettings(string subGroupName, string settingsName, object val)
        {
            // Each call saves the whole settings file, so a loop of ten writes saves ten times.
            GlobalSettings.Settings.WriteSetting(GroupName, subGroupName, settingsName, val);
            GlobalSettings.Save();
        }

        /// <summary>
        /// Loads the editor from the setting now and writes edits back later. See
        /// SettingsDataStructure.Bind for when each editor type saves.
        /// </summary>
        public void Bind<T>(DevExpress.XtraEditors.BaseEdit control, string subGroup, string name, object defaultValue = null)
        {
            GlobalSettings.Settings.Bind<T>(control, GroupName, subGroup, name, defaultValue);
        }
    }
}
