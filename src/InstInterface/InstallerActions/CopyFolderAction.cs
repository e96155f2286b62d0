/*
 * Copies a source folder into a target folder as one installer step, walking subfolders
 * breadth-first through a queue and applying the same name filters and overwrite rule at every
 * level. Do fills the copied list that Undo later walks, so Undo depends on an earlier Do.
 * Progress goes to Processor at StartPercent and EndPercent. Failures in Do are logged, passed to
 * Processor.InstallProcessError and turned into a false result, while Undo only logs them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using InstResources;

namespace InstInterface.InstallerActions
{
    /// <summary>
    /// Copies the files of FolderPath into CopyFolderPath, and by default its subfolders at every
    /// depth. Only files this action created are recorded, so Undo can remove them.
    /// </summary>
    public class CopyFolderAction : InstallerAction
    {
        /// <summary>
        /// Holds full target paths, and is assigned only when Do finds the source folder.
        /// </summary>
        private List<string> copied;

        string folderPath;

        public string FolderPath
        {
            get { return folderPath; }
            set { folderPath = value; }
        }

        string copyFolderPath;

        public string CopyFolderPath
        {
            get { return copyFolderPath; }
            set { copyFolderPath = value; }
        }

        /// <summary>
        /// A null or empty list sets no limit. Entries are compared with the bare file name through
        /// List.Contains, so matching is exact and case-sensitive.
        /// </summary>
        List<string> whiteList;

        public List<string> WhiteList
        {
            get { return whiteList; }
            set { whiteList = value; }
        }

        /// <summary>
        /// Checked after WhiteList, so a name listed in both is skipped.
        /// </summary>
        List<string> blackList;

        public List<string> BlackList
        {
            get { return blackList; }
            set { blackList = value; }
        }

        /// <summary>
        /// When false, any file already at the target is left untouched and not copied over.
        /// </summary>
        bool overwrite = false;

        public bool Overwrite
        {
            get { return overwrite; }
            set { overwrite = value; }
        }

        /// <summary>
        /// When true, only the top-level files are copied and no subfolders are created.
        /// </summary>
        bool notCopySubDirectories = false;

        public bool NotCopySubDirectories
        {
            get { return notCopySubDirectories; }
            set { notCopySubDirectories = value; }
        }

        public override string Name
        {
            get { return "Copy Folder"; }
        }

        public override bool Do()
        {
            try
            {
                // A missing source is not a failure: a warning is logged, end progress is still
                // reported and Do returns true.
                if (Directory.Exists(FolderPath))
                {
                    String[] allfiles;
                    int i = 0;

                    this.Processor.ReportProgress(
                      String.Format(Messages.CP_CopyingFolder, FolderPath, CopyFolderPath), StartPercent, true);

                    if (!Directory.Exists(CopyFolderPath))
                        Directory.CreateDirectory(CopyFolderPath);

                    // The list is rebuilt on each Do. Files that were skipped and targets that
                    // already existed, kept or replaced as Overwrite says, are never recorded, so
                    // Undo leaves them alone.
                    copied = new List<string>();

                    allfiles = Directory.GetFiles(FolderPath);

                    for (i = 0; i < allfiles.Length; i++)
                    {
                        string currentFile = allfiles[i];
                        String sourceFileName = Path.GetFileName(currentFile);

                        // Example: with WhiteList {"a.dll"} and source files a.dll and b.txt, only
                        // a.dll reaches the target.
                        if (WhiteList != null && WhiteList.Count > 0 && !WhiteList.Contains(sourceFileName))
                            continue;

                        if (BlackList != null && BlackList.Count > 0 && BlackList.Contains(sourceFileName))
                            continue;

                        String targetFilePath = Path.Combine(CopyFolderPath, sourceFileName);

                        if (File.Exists(targetFilePath) && (!overwrite))
                            continue;

                        // Skips a listed file that is no longer present when its turn comes.
                        if (!File.Exists(currentFile))
                            continue;

                        // The existence check has to come before File.Copy, because after the copy
                        // the target always exists and every file would look newly created.
                        if (!File.Exists(targetFilePath)) copied.Add(targetFilePath);
                        File.Copy(currentFile, targetFilePath, true);
                    }

                    if (!NotCopySubDirectories)
                    {
                        // Each dequeued folder adds its own children to the queue, so folders at
                        // every depth are visited without recursion.
                        Queue<string> subdirs = new Queue<string>(
                            Directory.GetDirectories(FolderPath));

                        while (subdirs.Count > 0)
                        {
                            string sub = subdirs.Dequeue();
                            String[] innerDirs = Directory.GetDirectories(sub);

                            for (i = 0; i < innerDirs.Length; i++)
                            {
                                subdirs.Enqueue(innerDirs[i]);
                            }

                            string relativePath;
                            // Example: with FolderPath "C:\src" (6 characters), sub "C:\src\a\b"
                            // gives Substring(7) = "a\b". With "C:\src\" (7 characters) the same
                            // Substring(7) results, so both forms give the same relative path.
                            if (FolderPath.EndsWith("\\"))
                                relativePath = sub.Substring(FolderPath.Length);
                            else
                                relativePath = sub.Substring(FolderPath.Length + 1);

                            string destFolder = Path.Combine(CopyFolderPath, relativePath);

                            // The folder is created even when no file in it passes the filters, so
                            // the source tree is mirrored with empty folders too. These folders
                            // are not recorded in copied.
                            if (!Directory.Exists(destFolder))
                                Directory.CreateDirectory(destFolder);

                            allfiles = Directory.GetFiles(sub);

                            for (i = 0; i < allfiles.Length; i++)
                            {
                                string currentFile = allfiles[i];
                                String sourceFileName = Path.GetFileName(currentFile);

                                if (WhiteList != null && WhiteList.Count > 0 && !WhiteList.Contains(sourceFileName))
                                    continue;

                                if (BlackList != null && BlackList.Count > 0 && BlackList.Contains(sourceFileName))
                                    continue;

                                String targetFilePath = Path.Combine(destFolder, sourceFileName);

                                if (File.Exists(targetFilePath) && (!overwrite))
                                    continue;

                                if (!File.Exists(currentFile))
                                    continue;

                                if (!File.Exists(targetFilePath)) copied.Add(targetFilePath);
                                File.Copy(currentFile, targetFilePath, true);
                            }
                        }
                    }
                }
                else
                {
                    Logger.Write(
                        String.Format("{0}: folder {1} not found", this.Name, FolderPath), Logger.MessageStatus.Warning);
                }

                this.Processor.ReportProgress(
                  String.Format(Messages.CP_CopyingFolder, FolderPath, CopyFolderPath), EndPercent, true);

                return true;
            }
            catch (Exception e)
            {
                // Files copied before the exception stay on disk and remain in copied, so Undo can
                // still remove them.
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
                foreach (string copiedFile in copied)
                {
                    // A file that cannot be deleted is logged, and the rest are still removed.
                    try
                    {
                        if (File.Exists(copiedFile)) File.Delete(copiedFile);
                    }
                    catch (Exception e)
                    {
                        Logger.Write(String.Format(Messages.E_ActionFailed, this.Name, e), Logger.MessageStatus.Error);
                    }
                }
                // The target folder is removed only when nothing is left in it, so any subfolder
                // created by Do or any file already present keeps it in place.
                if (Directory.Exists(CopyFolderPath) &&
                    Directory.GetFiles(CopyFolderPath).Length == 0 &&
                    Directory.GetDirectories(CopyFolderPath).Length == 0)
                {
                    Directory.Delete(CopyFolderPath);
                }
            }
            catch (Exception e)
            {
                Logger.Write(String.Format(Messages.E_ActionFailed, this.Name, e), Logger.MessageStatus.Error);
            }
            // Both catches swallow exceptions, so this progress report runs even after a logged
            // failure.
            this.Processor.ReportProgress(Messages.CP_RemovingFiles, StartPercent, true);
        }
    }
}
