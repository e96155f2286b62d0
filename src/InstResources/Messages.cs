/*
 * Keeps the copy actions' texts and one installer error text as constants; the ones with
 * placeholders are filled in by string.Format.
 */
namespace InstResources
{
    /// <summary>
    /// Тексты сообщений действий копирования
    /// </summary>
    public static class Messages
    {
        public const string CP_CopyingFiles = "Копирование файлов...";
        public const string CP_AllFilesCopied = "Все файлы скопированы";
        public const string CP_RemovingFiles = "Удаление скопированных файлов...";
        public const string CP_CopyingFolder = "Копирование папки {0} в {1}";
        /// <summary>
        /// {0} goes inside the quotes, followed by {1}.
        /// </summary>
        public const string E_ActionFailed = "Ошибка в действии '{0}': {1}";
    }

    /// <summary>
    /// Тексты установщика
    /// </summary>
    public static class Resources
    {
        public const string 错误_删除文件时失败_ = "错误：删除文件时失败：{0}";
    }
}
