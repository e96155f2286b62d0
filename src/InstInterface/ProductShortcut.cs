/*
 * Describes a shortcut by name, target, icon and destination. CreateShortcuts runs two actions in
 * order: creating the shortcuts, then registering the files that step lists. Each failure undoes
 * what has already been done.
 */
using System.Collections.Generic;
using InstInterface.InstallerActions;

namespace InstInterface
{
    public partial class ProductShortcut
    {
        private string name;
        private string targetPath;
        private string iconLocation;
        private ShortcutDestinationEnum destination;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string TargetPath
        {
            get { return targetPath; }
            set { targetPath = value; }
        }
        public string IconLocation
        {
            get { return iconLocation; }
            set { iconLocation = value; }
        }
        public ShortcutDestinationEnum Destination
        {
            get { return destination; }
            set { destination = value; }
        }

        public static void CreateShortcuts(IProductInstallInstruction instruction, IProductInstallInstructionProcessor processor, List<ProductShortcut> shortcuts)
        {
            CreateShortcutsAction createShortcutsAction = new CreateShortcutsAction()
            {
                Processor = processor,
                Product = instruction,
                ShortcutsForCreate = shortcuts
            };

            // FileList is read before the create action's Do runs, so registration works with
            // whatever list object the create action holds at this point.
            RegisterFilesAction registerFilesAction = new RegisterFilesAction()
            {
                Processor = processor,
                Product = instruction,
                FileList = createShortcutsAction.FileList
            };

            if (!createShortcutsAction.Do())
            {
                createShortcutsAction.Undo();
                return;
            }

            // On a registration failure, both actions are undone in reverse order. The method
            // returns nothing, so callers cannot tell whether it succeeded.
            if (!registerFilesAction.Do())
            {
                registerFilesAction.Undo();
                createShortcutsAction.Undo();
            }
        }

        public ProductShortcut()
        {
            YuaJxxAOgJB97oCCurs(this);
        }
    }
}
