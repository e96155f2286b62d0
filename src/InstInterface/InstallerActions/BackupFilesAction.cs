/*
 * Backs up a list of files and directories into a mirror tree under a backup directory and can put
 * them back. Do walks the source list in order, copies each file (for a directory it only creates
 * the matching empty directory) and records each success in a shared history. Undo replays that
 * history to restore the files, so it only restores what a previous Do recorded.
 */
using System.IO;
using System.Collections.Generic;
using System;

namespace InstInterface.InstallerActions
{
    public class BackupFilesAction : InstallerAction
    {
        #region Поля

        /// <summary>
        /// Pairs of source and backup locations, filled by Do and read by Undo; entries stay after
        /// Undo runs.
        /// </summary>
        private readonly List<FileCopyHistory> backupHistory = new List<FileCopyHistory>();
        /// <summary>
        /// Only the backup-side locations, in the same order as the history, exposed through
        /// BackupPathList.
        /// </summary>
        private readonly List<FileSystemInfo> backupPathList = new List<FileSystemInfo>();
        /// <summary>
        /// Root that each source path is appended to after its first two characters are dropped, so
        /// it should not end with a separator.
        /// </summary>
        private string _BackupDirectory;

        /// <summary>
        /// Must be set before Do; if it is null, the first Count access throws inside the try and
        /// Do returns false.
        /// </summary>
        private List<FileSystemInfo> _SourcePathList;

        #endregion Поля

        #region Свойства

        public override string Name
        {
            get { return BackupFilesActionStringResource.Backup_Name; }
        }

        public string BackupDirectory { get { return _BackupDirectory; } set { _BackupDirectory = value; } }

        public List<FileSystemInfo> SourcePathList {get { return _SourcePathList; }
            set { _SourcePathList = value; } }

        public List<FileSystemInfo> BackupPathList
        {
            get { return backupPathList; }
        }

        #endregion Свойства

        #region Методы

        /// <summary>
        /// Returns false only when an exception escapes the per-file handling; entries recorded
        /// before that stay in the history so Undo can still restore them.
        /// </summary>
        public override bool Do()
        {
            string backupedFileDirectoryPath;

            Processor.ReportProgress(BackupFilesActionStringResource.Backup_Name,
                                     StartPercent, true);

            try
            {
                for (var i = 0; i < SourcePathList.Count; i++)
                {
                    if (SourcePathList[i] is DirectoryInfo)
                    {
                        if (!Directory.Exists(SourcePathList[i].FullName))
                        {
                            Logger.WriteW(string.Format(BackupFilesActionStringResource.Backup_MessageBackupFileNotExist, this.Name,
                                                        SourcePathList[i].FullName));

                            continue;
                        }

                        // Drops the drive prefix, e.g. "C:\App\Data" under root "D:\Bak" becomes
                        // "D:\Bak\App\Data"; this expects every source path to start with a
                        // two-character drive prefix.
                        backupedFileDirectoryPath = BackupDirectory + SourcePathList[i].FullName.Remove(0, 2);

                        if (!Directory.Exists(backupedFileDirectoryPath))
                        {
                            Directory.CreateDirectory(backupedFileDirectoryPath);
                        }

                        backupHistory.Add(new FileCopyHistory
                                              {
                                                  SourcePath = new DirectoryInfo(SourcePathList[i].FullName),
                                                  BackupPath = new DirectoryInfo(backupedFileDirectoryPath)
                                              });

                        backupPathList.Add(new DirectoryInfo(backupedFileDirectoryPath));
                    }
                    else
                    {
                        // Какие файлы нужно бэкапить
                        var sourcePath = SourcePathList[i].FullName;
                        // Same mapping as for directories, so files keep their relative layout
                        // under the backup root.
                        var backupPath = BackupDirectory + SourcePathList[i].FullName.Remove(0, 2);

                        var backupDirPath = Path.GetDirectoryName(backupPath);

                        if (!Directory.Exists(backupDirPath))
                        {
                            Directory.CreateDirectory(backupDirPath); // создается несколько раз, но это не нагружает систему, так как эта функция выполняется достаточно быстро
                        }

                        // A failed copy is only a warning: the file is skipped and left out of the
                        // history and backup list, so Undo never touches it.
                        try
                        {
                            File.Copy(sourcePath, backupPath, true); // сам бэкап
                        } catch (System.Exception ex)
                        {
                            Logger.WriteW(String.Format(BackupFilesActionStringResource.Backup_MessageBackupFileCannotCreate, this.Name, ex));
                            continue;
                        }

                        // Кинуть в историю
                        backupHistory.Add(new FileCopyHistory
                        {
                            SourcePath = new FileInfo(sourcePath),
                            BackupPath = new FileInfo(backupPath)
                        });

                        backupPathList.Add(new FileInfo(backupPath));

                        // Progress runs linearly over the list index, e.g. Start 10, End 50 and
                        // five entries give 10 + 40*2/4 = 30 at i = 2; Max keeps a one-entry list
                        // from dividing by zero, and only file entries report it.
                        Processor.ReportProgress(BackupFilesActionStringResource.Backup_ReportProgress_Process +
                                                 Path.GetFileName(SourcePathList[i].Name),
                                                 (int)(StartPercent +
                                                 (double)((EndPercent - StartPercent) * i) /
                                                 Math.Max(SourcePathList.Count - 1, 1)), false);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Reached when directory creation fails or the list is missing; the error is
                // logged and also passed to the processor.
                Logger.Write(BackupFilesActionStringResource.Backup_Message + this.Name + StringResource.Message_Status+ ex, Logger.MessageStatus.Error);
                Processor.InstallProcessError(BackupFilesActionStringResource.Backup_ErrorMessage + ex.Message);

                return false;
            }

            Processor.ReportProgress(BackupFilesActionStringResource.Backup_ReportProgress_End, EndPercent, true);
            return true;
        }

        /// <summary>
        /// Reports progress from EndPercent back to StartPercent, the reverse of Do.
        /// </summary>
        public override void Undo()
        {
            Processor.ReportProgress(BackupFilesActionStringResource.Backup_ReportProgress_StartUndo, EndPercent, true);

            try
            {
                // Any exception ends the loop, so later entries are not restored and the closing
                // progress report is skipped.
                foreach (FileCopyHistory fileCopyHistory in backupHistory)
                {
                    // Directory entries carry no content, so restoring one only recreates the
                    // source directory.
                    if (fileCopyHistory.BackupPath is DirectoryInfo)
                    {
                        Directory.CreateDirectory(fileCopyHistory.SourcePath.FullName);
                        continue;
                    }

                    String directory = Path.GetDirectoryName(fileCopyHistory.SourcePath.FullName);

                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);

                    }

                    // Move rather than copy, so the backup copies are used up; a file already
                    // present at the source path, such as one the install wrote, is replaced.
                    File.Delete(fileCopyHistory.SourcePath.FullName);
                    File.Move(fileCopyHistory.BackupPath.FullName, fileCopyHistory.SourcePath.FullName);
                }
            }
            catch (System.Exception ex)
            {
                Logger.Write(BackupFilesActionStringResource.Backup_Message + this.Name + StringResource.Message_Status + ex, Logger.MessageStatus.Error);
                return;
            }

            Processor.ReportProgress(BackupFilesActionStringResource.Backup_ReportProgress_EndUndo, StartPercent, true);
        }

        #endregion Методы

        /// <summary>
        /// Record of one backup; whether BackupPath is a DirectoryInfo or a FileInfo decides how
        /// Undo treats it.
        /// </summary>
        public class FileCopyHistory
        {
            private FileSystemInfo _BackupPath;
            private FileSystemInfo _SourcePath;

            public FileSystemInfo SourcePath
            {
                get { return _SourcePath; }
                set { _SourcePath = value; }
            }

            public FileSystemInfo BackupPath
            {
                get { return _BackupPath; }
                set { _BackupPath = value; }
            }
        }
    }
}
