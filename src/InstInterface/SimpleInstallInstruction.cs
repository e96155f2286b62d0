/*
 * Supplies a fixed install, uninstall and shortcut plan that a derived class configures by setting
 * the protected fields. Installing registers the product, extracts the archive into a folder named
 * after the product under InstructionProcessor.InstallPath, and creates an uninstaller.
 * Uninstalling lists the installed files, removes them and unregisters the product. Shortcut paths
 * point into the same product folder the archive is extracted to, and updating has no steps.
 */
using InstInterface.InstallerActions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;

namespace InstInterface
{
    public abstract class SimpleInstallInstruction : ProductInstallInstructionBase
    {
        /// <summary>
        /// Values are bit flags: None is 0, Desctop 1, ProgramsMenu 2, and Both 3, the two
        /// combined.
        /// </summary>
        public enum NeededShortcutsEnum
        {
            None,
            Desctop = 0x1,
            ProgramsMenu = 0x2,
            Both = Desctop | ProgramsMenu
        }

        /// <summary>
        /// Set by derived classes before the action lists are built: SourceArchiveName becomes the
        /// archive to extract, and SelfDllName becomes the resource the uninstaller is created
        /// from.
        /// </summary>
        protected string SourceArchiveName;
        protected string SelfDllName;
        protected NeededShortcutsEnum NeededShortcuts;
        protected string ShortcutName;
        protected string ShortcutIconFile;
        /// <summary>
        /// Icon and target file names are relative to the product folder and are appended to it in
        /// GetShortcuts.
        /// </summary>
        protected string ShortcutTargetFile;

        protected override List<InstallerAction> InstallActions()
        {
            List<InstallerAction> actions = new List<InstallerAction>();

            RegisterProductAction firstAction = new RegisterProductAction();
            // StartPercent values 0, 10 and 90 give each step's starting point on the progress
            // scale, in list order.
            firstAction.StartPercent = 0;
            actions.Add(firstAction);

            ExtractFilesAction secondAction = new ExtractFilesAction();
            secondAction.StartPercent = 10;
            secondAction.NeedRegister = true;
            secondAction.ArchivePath = this.SourceArchiveName;
            // With InstallPath C:\Apps and product name Foo, the target is C:\Apps\Foo\ on
            // Windows, ending in a separator.
            secondAction.TargetDir = InstructionProcessor.InstallPath + Path.DirectorySeparatorChar + this.ProductDescription.Name +
                Path.DirectorySeparatorChar;
            actions.Add(secondAction);

            CreateUninstallerAction lastAction = new CreateUninstallerAction();
            lastAction.StartPercent = 90;
            lastAction.UninstallResourceName = this.SelfDllName;
            actions.Add(lastAction);

            return actions;
        }

        protected override List<InstallerAction> UninstallActions()
        {
            List<InstallerAction> actions = new List<InstallerAction>();

            GetFileListAction firstAction = new GetFileListAction();
            firstAction.StartPercent = 0;
            actions.Add(firstAction);

            RemoveFilesAction secondAction = new RemoveFilesAction();
            secondAction.StartPercent = 10;
            // The remove step is handed PathList from the get-file-list step while the list is
            // built, before either action has run.
            secondAction.PathList = firstAction.PathList;
            actions.Add(secondAction);

            UnregisterProductAction lastAction = new UnregisterProductAction();
            lastAction.StartPercent = 90;
            actions.Add(lastAction);

            return actions;
        }

        protected override List<ProductShortcut> GetShortcuts()
        {
            List<ProductShortcut> result = new List<ProductShortcut>();

            // These are equality tests rather than flag tests: Both adds two shortcuts and None
            // adds none. Each shortcut gets the same name, icon and target, differing only in
            // Destination.
            if (this.NeededShortcuts == NeededShortcutsEnum.Both ||
                this.NeededShortcuts == NeededShortcutsEnum.Desctop)
            {
                ProductShortcut desctopShortcut = new ProductShortcut();
                desctopShortcut.Destination = ShortcutDestinationEnum.Desctop;
                // A null or empty ShortcutName falls back to the product name.
                desctopShortcut.Name = String.IsNullOrEmpty(this.ShortcutName) ? this.ProductDescription.Name : this.ShortcutName;
                desctopShortcut.IconLocation = InstructionProcessor.InstallPath + Path.DirectorySeparatorChar + this.ProductDescription.Name
                    + Path.DirectorySeparatorChar + this.ShortcutIconFile;
                // Built the same way as the extract folder, so with InstallPath C:\Apps, product
                // Foo and target file foo.exe this becomes C:\Apps\Foo\foo.exe.
                desctopShortcut.TargetPath = InstructionProcessor.InstallPath + Path.DirectorySeparatorChar + this.ProductDescription.Name
                    + Path.DirectorySeparatorChar + this.ShortcutTargetFile;
                result.Add(desctopShortcut);
            }

            if (this.NeededShortcuts == NeededShortcutsEnum.Both ||
                this.NeededShortcuts == NeededShortcutsEnum.ProgramsMenu)
            {
                ProductShortcut programsMenuShortcut = new ProductShortcut();
                programsMenuShortcut.Destination = ShortcutDestinationEnum.ProgramsMenu;
                programsMenuShortcut.Name = String.IsNullOrEmpty(this.ShortcutName) ? this.ProductDescription.Name : this.ShortcutName;
                programsMenuShortcut.IconLocation = InstructionProcessor.InstallPath + Path.DirectorySeparatorChar + this.ProductDescription.Name
                    + Path.DirectorySeparatorChar + this.ShortcutIconFile;
                programsMenuShortcut.TargetPath = InstructionProcessor.InstallPath + Path.DirectorySeparatorChar + this.ProductDescription.Name
                    + Path.DirectorySeparatorChar + this.ShortcutTargetFile;
                result.Add(programsMenuShortcut);
            }

            return result;
        }

        protected override List<InstallerAction> UpdateActions()
        {
            // An empty list means an update runs no actions.
            return new List<InstallerAction>();
        }

        protected SimpleInstallInstruction()
        {
        }
    }
}
