using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Threading;
using InstInterface.InstallerActions;
using System.Diagnostics;
using InstInterface.Requirements;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace InstInterface
{
    /// <summary>
    /// Базовый класс инструкции установки продукта
    /// </summary>
    public abstract class ProductInstallInstructionBase : IProductInstallInstruction, IComparable
    {
        #region Commons

        /// <summary>
        /// продуктовое описание
        /// </summary>
        public abstract ProductDescription ProductDescription { get; }

        #endregion

        #region Common's private props

        /// <summary>
        /// Путь к данным поддуктов в AppData
        /// </summary>
        public abstract string ProductAppDataPath { get; }

        #endregion

        #region Common's private fields

        /// <summary>
        /// номер действия
        /// </summary>
        protected int actionNumber;

        /// <summary>
        /// Количество процентов
        /// </summary>
        protected int percens;

        /// <summary>
        /// Кастомные параметры
        /// </summary>
        protected Dictionary<string, string> customParams;
        #endregion

        #region Private props
        private IProductInstallInstructionProcessor instructionProcessor;

        /// <summary>
        /// Позволяет получить или установить обработчик инструкции установки
        /// </summary>
        [XmlIgnore]
        public IProductInstallInstructionProcessor InstructionProcessor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return instructionProcessor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { instructionProcessor = value; }
        }
        #endregion

        #region Common private methods

        /// <summary>
        /// Возвращает список требований для продукта
        /// </summary>
        /// <returns>список требований для продукта</returns>
        public abstract List<ProductRequirement> GetRequirements();

        #endregion

        #region Product's Installer Action methods

        /// <summary>
        /// формируем список деяний для установки продукта
        /// </summary>
        /// <returns>список деяний для установки продукта</returns>
        protected abstract List<InstallerAction> InstallActions();

        /// <summary>
        /// формируем список деяний для удаления продукта
        /// </summary>
        /// <returns>список деяний для удаления продукта</returns>
        protected abstract List<InstallerAction> UninstallActions();

        /// <summary>
        /// формируем список деяний для обновления продукта
        /// </summary>
        /// <returns>список деяний для обновления продукта</returns>
        protected abstract List<InstallerAction> UpdateActions();

        #endregion

        #region Shortcut's methods
        /// <summary>
        /// Массив ярлыков
        /// </summary>
        protected  List<ProductShortcut> shortcuts;

        /// <summary>
        /// Возвращает массив ярлыков устанавливаемого продукта
        /// </summary>
        /// <returns>массив ярлыков устанавливаемого продукта</returns>
        protected abstract List<ProductShortcut> GetShortcuts();

        /// <summary>
        /// Получает коллекцию ярлыков
        /// </summary>
        [XmlIgnore]
        public List<ProductShortcut> ProductShortcuts
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return shortcuts; }
        }
        #endregion

        #region RunAfter methods
        /// <summary>
        /// Получает продукт, который необходимо запустить после установки
        /// </summary>
        /// <returns>продукт, который необходимо запустить после установки</returns>
        public abstract RunAfterProcessDesc GetRunAfterProcess();

        /// <summary>
        /// Продукт, который необходимо запустить после установки
        /// </summary>
        [XmlIgnore]
        public RunAfterProcessDesc RunAfter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return GetRunAfterProcess(); }
        }
        #endregion

        #region Liceses

        /// <summary>
        /// Коллекция лицензий
        /// </summary>
        protected List<ILicense> licenses;

        /// <summary>
        /// Получает коллекцию лицензий
        /// </summary>
        [XmlIgnore]
        public List<ILicense> Licenses
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return licenses; }
        }

        #endregion
      
        /// <summary>
        /// Ctor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ProductInstallInstructionBase()
        {
            // All collections are created here so derived constructors and InitActions can add to
            // them without null checks.
            actions = new List<InstallerAction>();
            customParams = new Dictionary<string, string>();
            shortcuts = new List<ProductShortcut>(); 
            licenses = new List<ILicense>();
        }

        /// <summary>
        /// Поключает или отключает у компонента удаление продукта из Program Files
        /// </summary>
        private bool uninstallIsDeleteFromProgramFiles;

        /// <summary>
        /// Получает или устанавливает есть ли удаление из Program Files
        /// </summary>
        public bool UninstallIsDeleteFromProgramFiles
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return uninstallIsDeleteFromProgramFiles; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { uninstallIsDeleteFromProgramFiles = value; }
        }

        /// <summary>
        /// Включает или выключает у компонента удаление продукта из AppData
        /// </summary>
        private bool uninstallIsDeleteFromAppData;

        /// <summary>
        /// Получает или устанавливает есть ли удаление из AppData
        /// </summary>
        public bool UninstallIsDeleteFromAppData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return uninstallIsDeleteFromAppData; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { uninstallIsDeleteFromAppData = value; }
        }
        
        #region Update fields

        /// <summary>
        /// Определяет путь установки продукта
        /// </summary>
        public string InstallProductPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ProductDescription description = ProductDescription;
                // Format is InstallPath\Exdat\Locale\Name\Version; InstructionProcessor must be
                // set before this is read.
                return string.Format(@"{0}\Exdat\{1}\{2}\{3}",
                                     InstructionProcessor.InstallPath, description.Locale,
                                     description.Name, description.Version);
            }
        }

        #region description from new updater
        /// <summary>
        /// Получает или устанавливает продукт для обновления
        /// </summary>
        [XmlIgnore]
        public ProductDescription UpdatedProduct
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return updatedProduct; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { updatedProduct = value; }
        }
        private ProductDescription updatedProduct;
        #endregion
        #endregion

        #region Import old app settings fields

        /// <summary>
        /// Включает или выключает у компонента возможность импортировать настройки старой версии
        /// </summary>
        private bool importOldSettings;

        /// <summary>
        /// Получает или устанавливает нужен ли импорт настроек
        /// </summary>
        [XmlIgnore]
        public bool ImportOldSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return importOldSettings; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { importOldSettings = value; }
        }

        /// <summary>
        /// True, если ставится только старая версия
        /// </summary>
        private bool onlyUpdateOldVersion;

        /// <summary>
        /// True, если ставится только старая версия
        /// </summary>
        [XmlIgnore]
        public bool OnlyUpdateOldVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return onlyUpdateOldVersion; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { onlyUpdateOldVersion = value; }
        }
        #endregion
        #region Interface's methods operations

        /// <summary>
        /// Добавляет кастомный параметр
        /// </summary>
        /// <param name="name">имя</param>
        /// <param name="value">значение</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddCustomParam(string name, string value)
        {
            // Null or empty names are ignored silently; an existing name is overwritten, so the
            // last value wins.
            if (string.IsNullOrEmpty(name)) return;
            if (customParams.ContainsKey(name))
            {
                customParams[name] = value;
                return;
            }
            customParams.Add(name, value);
        }


        /// <summary>
        /// Извлекает значение кастомного параметра
        /// </summary>
        /// <param name="name">имя кастомного параметра</param>
        /// <returns>значение кастомного параметра</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetCustomParam(string name)
        {
            // Returns null both for an unknown name and for a name stored with a null value.
            if (string.IsNullOrEmpty(name)) return null;
            if (!customParams.ContainsKey(name)) return null;
            return customParams[name];
        }


        /// <summary>
        /// Команды для выполнения перед установкой
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void DoCustomOperations(){}
        #endregion
        #region Methods for base64 to image operations

        /// <summary>
        /// Преобразует base64 в изображение
        /// </summary>
        /// <param name="base64String">base64 строка</param>
        /// <returns>изображение</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Image Base64ToImage(string base64String)
        {
            byte[] imageBytes = Convert.FromBase64String(base64String);

            // The stream wraps the decoded bytes, and Write overwrites them with the same data,
            // leaving the position at the end.
            MemoryStream stream = new MemoryStream(imageBytes, 0, imageBytes.Length);
            try
            {
                stream.Write(imageBytes, 0, imageBytes.Length);
                // Image.FromStream expects the stream to stay open for the life of the image, so
                // a copy that needs no stream is returned and the stream is disposed.
                using (Image image = Image.FromStream(stream, true))
                    return new Bitmap(image);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }
        #endregion

        #region Action methods
        /// <summary>
        /// Инициализирует список действий
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void InitActions()
        {
            // Actions are cleared on every run, but shortcuts are only appended, so calling this
            // twice for Install or Update duplicates the shortcut list.
            actions.Clear();
            if (Status == ProductInstructionStatusEnum.Install)
            {
                actions.AddRange(InstallActions());
                shortcuts.AddRange(GetShortcuts());
            }
            else if (Status == ProductInstructionStatusEnum.Uninstall)
            {
                actions.AddRange(UninstallActions());
            }
            else if (Status == ProductInstructionStatusEnum.Update)
            {
                // For Update, InstallPath must be derived from the installed copy before
                // UpdateActions is built, since InstallProductPath and the actions read it.
                if (UpdatedProduct.OldInstallStyle)
                {
                    // Only the literal "<PRODUCT_BUILD>" marker is removed; the format string has
                    // no placeholder, so the Name argument is never inserted.
                    InstructionProcessor.InstallPath = UpdatedProduct.InstallDir.Replace(string.Format(@"<PRODUCT_BUILD>", UpdatedProduct.Name), string.Empty);
                }
                else
                {
                    string[] pathParts = UpdatedProduct.InstallDir.Split(new[] { @"\" }, StringSplitOptions.RemoveEmptyEntries);
                    // Drops the last four path segments, which for the new layout lie below
                    // InstallPath. For example, the registered uninstaller
                    // "C:\P\ru\Prod\1.0\UninstProduct.exe" gives "C:\P", so at least five segments
                    // must be present or the count goes negative and Join throws.
                    InstructionProcessor.InstallPath = string.Join(@"\", pathParts, 0, pathParts.Length - 4);
                }
                actions.AddRange(UpdateActions());
                shortcuts.AddRange(GetShortcuts());
            }
        }

        /// <summary>
        /// коллекция действий
        /// </summary>
        protected List<InstallerAction> actions;

        /// <summary>
        /// Выполняет обработку действий
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void DoActions()
        {
            InstructionProcessor.ReportProgress("Подготовка к установке...", 0, true);
            InitActions();
            actionNumber = 0;
            while (actionNumber < actions.Count)
            {
                actions[actionNumber].Processor = InstructionProcessor;
                actions[actionNumber].Product = this;
                // An action ends where the next one begins, so the shown progress never steps
                // backward; the last action always ends at 100. For example, with actions starting
                // at 0, 40 and 70, their end percents are 40, 70 and 100.
                actions[actionNumber].EndPercent = actionNumber < actions.Count - 1 ? actions[actionNumber + 1].StartPercent : 100;
                try
                {
                    Logger.Write(string.Format(@"InstInterface.Begin action {0}", actions[actionNumber].Name));
                    bool done = actions[actionNumber].Do();
                    Logger.Write(string.Format(@"InstInterface.End action {0}, result: {1}", actions[actionNumber].Name, done));
                    if (!done)
                    {
                        if (InstructionProcessor.IsAbortedByUser)
                        {
                            InstructionProcessor.InstallProcessError("Установка прервана пользователем");
                        }
                        else
                        {
                            InstructionProcessor.InstallProcessError(string.Format("Во время установки произошла ошибка: выполнение процедуры '{0}' завершилось ошибкой.", actions[actionNumber].Name));
                        }
                        // No rollback is started here; the processor is told of the error and is
                        // expected to call RollbackActions.
                        return;
                    }
                }
                catch (Exception ex)
                {
                    InstructionProcessor.InstallProcessError(@"Во время установки произошла ошибка: " + ex.Message);
                    // Exceptions from an action end the run the same way as a false result, with
                    // the message passed to the processor.
                    return;
                }
                actionNumber++;
            }

            // Uninstall runs its folder removal synchronously and without the time limit that
            // applies to PostActions.
            if (Status == ProductInstructionStatusEnum.Uninstall)
            {
                UninstallPostActions();
            }
            else
            {
                InstructionProcessor.ReportProgress("Успешно завершено \n", 100, true);
                try
                {
                    Thread postActions = new Thread(PostActions);
                    int secondsWaited = 0;
                    postActions.Start();
                    // The loop polls once a second until the post-processing thread has ended,
                    // whether it is running or blocked in a wait.
                    while (postActions.IsAlive)
                    {
                        Thread.Sleep(1000); //ждем минуту
                        secondsWaited++;
                        // About 61 seconds pass before the abort, since the counter is checked
                        // after each one-second sleep.
                        if (secondsWaited > 60)
                        {
                            postActions.Abort();
                            InstructionProcessor.ReportProgress("Пост-обработка прервана по истечении времени ожидания", 100, true);
                            break;
                        }
                    }
                }
                catch (Exception exception)
                {
                    InstructionProcessor.ReportProgress("Возникли ошибки при выполнении пост-обработки: " + exception.Message, 100, true);
                }
                // This line is reported after a timeout or an error as well, because nothing
                // returns early above it.
                InstructionProcessor.ReportProgress("Выполнена пост-обработка" + "\n", 100, true);
            }
            InstructionProcessor.ReportProgress("Осталось дождаться окончания записи файлов на диск и установка будет завершена", 100, true);
            // A one-second pause before signalling completion, after the last progress message.
            Thread.Sleep(1000);
            InstructionProcessor.InstallProcessDone(true);
        }

        /// <summary>
        /// Откатывает действия
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RollbackActions()
        {
            // Rollback starts at the failed action itself, because actionNumber is not advanced
            // past a failing action; its Undo must therefore cope with partial work. After a full
            // success actionNumber equals actions.Count and indexing it throws, which the catch
            // below only logs.
            for (int index = actionNumber; index >= 0; index--)
            {
                try
                {
                    Logger.Write(string.Format(@"InstInterface.Begin rollback of: {0}", actions[index].Name));
                    actions[index].Undo();
                }
                catch (Exception ex)
                {
                    // One failing Undo is logged and does not stop the remaining earlier actions
                    // from being rolled back.
                    Logger.Write(@"InstInterface.Processed exception: " + ex, Logger.MessageStatus.Warning);
                }
            }
            InstructionProcessor.ReportProgress("Установка отменена", 0, true);
            System.Threading.Thread.Sleep(1000);
            InstructionProcessor.InstallProcessDone(false);
        }
        #endregion

        #region Post actions methods

        /// <summary>
        /// Выполняет действия после окончания установки продукта
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void PostActions()
        {
        }

        /// <summary>
        /// Выполняет "пост-обработку" при удалении продукта
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UninstallPostActions()
        {
            Logger.Write(@"InstInterface.Uninstalling from Program Files is " + UninstallIsDeleteFromProgramFiles);
            if (UninstallIsDeleteFromProgramFiles)
            {
                try
                {
                    // Uses ChosenPath rather than InstallPath, so this removes the same folder as
                    // InstallProductPath only when both point to the same root.
                    Directory.Delete(string.Format(@"{0}\Exdat\{1}\{2}\{3}", InstructionProcessor.ChosenPath, ProductDescription.Locale,
                                                   ProductDescription.Name, ProductDescription.Version), true);
                    Logger.Write(@"InstInterface.Product is uninstalled from install path");
                }
                catch (Exception e)
                {
                    Logger.Write(@"InstInterface.Cannot delete path with product " + e,
                                 Logger.MessageStatus.Warning);
                }
            }
            Logger.Write(@"InstInterface.Uninstalling from AppData is " + UninstallIsDeleteFromAppData);
            if (UninstallIsDeleteFromAppData)
            {
                try
                {
                    Logger.Write(@"InstInterface.Appdata path to delete " + ProductAppDataPath);
                    string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    // An empty product path is skipped so Combine cannot return the AppData root
                    // itself and delete all of it.
                    if (!string.IsNullOrEmpty(ProductAppDataPath))
                    {
                        Directory.Delete(Path.Combine(appData, ProductAppDataPath), true);
                        Logger.Write(@"InstInterface.Product appdata is uninstalled");
                    }
                }
                catch (Exception ex)
                {
                    Logger.Write(@"InstInterface.Cannot delete appdata folder " + ex, Logger.MessageStatus.Warning);
                }
            }
        }
        #endregion
        #region IComparable Members

        /// <summary>
        /// Сравнивает описания
        /// </summary>
        /// <param name="obj">объект</param>
        /// <returns>рузультат сравнения</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(Object obj)
        {
            IProductInstallInstruction other = obj as IProductInstallInstruction;
            // Any object that is not an instruction, including null, sorts after this one.
            if (other == null) return -1;
            // Ordering uses only TypeID, so instructions for different products with the same
            // TypeID compare as equal.
            return ProductDescription.TypeID.CompareTo(other.ProductDescription.TypeID);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Возвращает текущий статус
        /// </summary>
        [XmlIgnore]
        public ProductInstructionStatusEnum Status { [MethodImpl(MethodImplOptions.NoInlining)]
        get; [MethodImpl(MethodImplOptions.NoInlining)]
        set; }

        /// <summary>
        /// Лицензию проверяют только у коммерческих продуктов
        /// </summary>
        public bool NeedCheckLicense
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ProductDescription.ProductType == ProductTypeEnum.Commercial; }
        }

        /// <summary>
        /// Формат установки; пустая строка - стандартный
        /// </summary>
        public virtual string Format
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return string.Empty; }
        }

        /// <summary>
        /// Заголовок продукта для страниц мастера
        /// </summary>
        public string Title
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ProductDescription.Name; }
        }
        #endregion
    }
}
