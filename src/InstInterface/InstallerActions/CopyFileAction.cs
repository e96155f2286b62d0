using System;
using System.IO;
using InstResources;

namespace InstInterface.InstallerActions
{
    public class CopyFileAction : InstallerAction
    {
        public override string Name
        {
            get { return "Copy File"; }
        }

        string filePath;

        public string FilePath {
            get { return filePath; }
            set { filePath = value; }
        }

        string copyFilePath;
        bool created;

        public string CopyFilePath {
            get { return copyFilePath; }
            set { copyFilePath = value; }
        }

        public override bool Do()
        {
            try
            {
                this.Processor.ReportProgress(Messages.CP_CopyingFiles, StartPercent, true);
                // Passing true replaces an existing target file. A missing target folder or source
                // file throws, which lands in the catch and makes Do return false. Undo deletes
                // the target only when it did not exist before.
                created = !File.Exists(CopyFilePath);
                File.Copy(FilePath, CopyFilePath, true);
                this.Processor.ReportProgress(Messages.CP_AllFilesCopied, EndPercent, true);
                return true;
            }
            catch (Exception e)
            {
                // The log gets the whole exception, while the installer error report gets only its
                // message.
                Logger.Write(
                    String.Format(Messages.E_ActionFailed, this.Name, e), Logger.MessageStatus.Error);
                if (this.Processor != null)
                    this.Processor.InstallProcessError(String.Format(Messages.E_ActionFailed, this.Name,
                        e.Message));
                return false;
            }
        }

        public override void Undo()
        {
            try
            {
                // Failures while deleting are swallowed so Undo never throws, and progress is
                // still reported afterwards.
                if (created) File.Delete(CopyFilePath);
            }
            catch (Exception)
            {
            }
            this.Processor.ReportProgress(Messages.CP_RemovingFiles, StartPercent, true);
        }
    }
}
