using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using InstResources;

namespace InstInterface.InstallerActions
{
    /// <summary>
    /// Устанавливает файлы с лицензионным соглашением перед установкой
    /// </summary>
    public class SetLicensesAction : InstallerAction
    {
        /// <summary>
        /// Составное действие, содержащее в себе операции по установке лицензий
        /// </summary>
        private CompositeAction _CompositeAction = new CompositeAction();        

        /// <summary>
        /// Имя данного действия
        /// </summary>
        public override string Name
        {
            get { return "SetLicensesAction"; }
        }

        private List<ILicense> _Licenses;
        /// <summary>
        /// Лицензии, которые нужно установить в процессе установки, пустой список означает, что ни одной лицензии не будет установлено
        /// </summary>
        public List<ILicense> Licenses
        {
            get { return _Licenses; }
            set { _Licenses = value; }
        }

        private string _CustomInstallDir;
        /// <summary>
        /// Каталог установки, по-умолчанию - каталог установки продукта
        /// </summary>
        public string CustomInstallDir
        {
            get { return _CustomInstallDir; }
            set { _CustomInstallDir = value; }
        }

        private ProductDescription _CustomProduct;
        /// <summary>
        /// Лицензионное соглашение будет установлено от имени указанного приложения, по умолчанию используется основное приложение
        /// </summary>
        public ProductDescription CustomProduct
        {
            get { return _CustomProduct; }
            set { _CustomProduct = value; }
        }

        private string _CustomSaveDir;
        /// <summary>
        /// Каталог сохранения файлов, 
        /// если задан, то каталог установки будет игнорироваться при сохранении файлов
        /// </summary>
        public string CustomSaveDir
        {
            get { return _CustomSaveDir; }
            set { _CustomSaveDir = value; }
        }

        private string _LocalExtractDirectory = "license";
        /// <summary>
        /// Локальный каталог извлечения файлов лицензий архиве
        /// </summary>
        public string LocalExtractDirectory
        {
            get { return _LocalExtractDirectory; }
            set { _LocalExtractDirectory = value; }
        }

        /// <summary>
        /// Выполнение действия
        /// </summary>
        /// <returns></returns>
        public override bool Do()
        {
            List<string> files = new List<string>();
            //
            foreach (ILicense license in Licenses)
            {
                if (license == null)
                {
                    Logger.WriteE("Trying to write null to license");
                    continue;
                }
                //
                String savePath;
                if (String.IsNullOrEmpty(CustomSaveDir))
                {
                    string instDir = Processor == null ? CustomInstallDir : Processor.InstallPath;
                    ProductDescription description = Product == null ? CustomProduct : Product.ProductDescription;
                    // Processor and Product, when set, take priority over CustomInstallDir and
                    // CustomProduct; the chosen product description must not be null.
                    savePath = String.Format("{0}\\{4}\\{1}\\{2}_{3}.rtf", instDir, description.Locale, description.Name, description.Version, LocalExtractDirectory);
                }
                else
                    savePath = CustomSaveDir;
                //
                files.Add(savePath);
                // The licence folder is made here; SaveFileAction writes only into an existing one.
                Directory.CreateDirectory(Path.GetDirectoryName(savePath));
                _CompositeAction.Actions.Add(new SaveFileAction() { SavePath = savePath, FileContent = license.Content });
                // The archive is unpacked into its own folder.
                _CompositeAction.Actions.Add(new ExtractFilesAction() { TargetDir = Path.GetDirectoryName(savePath), ArchivePath = savePath, NeedRegister = true, FilesOnly = true });
                _CompositeAction.Actions.Add(new CustomAction() { CustomName = "DeleteLicenseArchive", DoFunc = (() =>
                {
                    // The pause holds up the whole sequence by a second before deletion starts.
                    Thread.Sleep(1000);
                    try
                    {
                        // Deletion runs on its own thread and all errors are swallowed, so this
                        // step always reports success even if the archive stays.
                        new Thread(() =>
                        {
                            try
                            {
                                // savePath is declared inside the loop, so each closure deletes
                                // its own licence's archive.
                                File.Delete(savePath);
                            }
                            catch { }
                        }).Start();
                    }
                    catch { }
                    return true;
                }) });
            }
            //
            _CompositeAction.Product = Product;
            _CompositeAction.Processor = Processor;
            _CompositeAction.StartPercent = StartPercent;
            _CompositeAction.EndPercent = EndPercent;
            // With an empty licence list the composite runs with no sub-actions.
            return _CompositeAction.Do();
        }

        /// <summary>
        /// Отменить
        /// </summary>
        public override void Undo()
        {
        }
    }
}
