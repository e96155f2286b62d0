/*
 * Builds and runs the steps that place an uninstaller under a per-product folder of the install
 * path. Each Do call refills one reused composite with four steps: extract the uninstall archive
 * resource there with registration requested, save an AppSettings file marked for uninstall with
 * this product preselected, copy between UninstProduct.exe and Core\Uninstall.dll, then register
 * the settings file and that DLL. The composite is given this action's product, processor and
 * percent range. Undo hands off to the composite, so it reverts whatever the latest Do built.
 */
using System;
using System.IO;
using InstResources;
using InstHost;
using System.Collections.Generic;
using DotNet4Replacement;

namespace InstInterface.InstallerActions
{
    public class CreateUninstallerAction : InstallerAction
    {
        public override string Name
        {
            get { return "正在生成卸载文件"; }
        }
        /// <summary>
        /// Kept as a field so Undo can reach the same step list that Do filled.
        /// </summary>
        private readonly CompositeAction uninstallAction;
        public CreateUninstallerAction()
        {
            uninstallAction = new CompositeAction();
        }

        public string UninstallResourceName { get; set; }
        public string UninstallDllName { get; set; }

        public override bool Do()
        {
            // Example: install path C:\Prog, locale zh-CN, name Foo, version 1.0 gives
            // C:\Prog\zh-CN\Foo\1.0.
            var uninstallDir = string.Format(@"{0}\{1}\{2}\{3}",
                Processor.InstallPath,
                Product.ProductDescription.Locale,
                Product.ProductDescription.Name,
                Product.ProductDescription.Version);
            var extractAction = new ExtractFilesAction
            {
                ArchiveResource = UninstallResourceName,
                NeedRegister = true,
                TargetDir = uninstallDir,
            };
            var uninsSettingsPath = uninstallDir + @"\" + AppSettings.FileName;
            var settingsAction = new CustomAction
            {
                CustomName = "生成卸载设置",
                StartPercent = 80,
                DoFunc = ()=>
                {
                    var settings = new AppSettings
                    {
                        Uninstall = true,
                        DefaultSelected = Product.ProductDescription.Name,
                    };
                    // A failed save is raised as an exception rather than returned as false.
                    if (!settings.Save(uninsSettingsPath))
                        throw new Exception(string.Format(Resources.错误_删除文件时失败_, uninsSettingsPath));
                    return true;
                },
                UndoFunc = () => { try { File.Delete(uninsSettingsPath); } catch {} },
            };
            var copyAction = new CopyFileAction
            {
                FilePath = uninstallDir + @"\UninstProduct.exe",
                CopyFilePath = uninstallDir + @"\Core\Uninstall.dll",
            };
            var registerAction = new RegisterFilesAction
            {
                StartPercent = 90,
                FileList = new List<FileSystemInfo>
                {
                    new FileInfo(uninsSettingsPath),
                    new FileInfo(uninstallDir + @"\Core\Uninstall.dll"),
                },
            };
            uninstallAction.Product = Product;
            uninstallAction.Processor = Processor;
            uninstallAction.StartPercent = StartPercent;
            uninstallAction.EndPercent = EndPercent;
            // Clearing is needed because the composite is reused; without it a second Do would run
            // the earlier steps again.
            uninstallAction.Actions.Clear();
            uninstallAction.Actions.Add(extractAction);
            uninstallAction.Actions.Add(settingsAction);
            uninstallAction.Actions.Add(copyAction);
            uninstallAction.Actions.Add(registerAction);
            return uninstallAction.Do();
        }

        public override void Undo()
        {
            uninstallAction.Undo();
        }
    }
}
