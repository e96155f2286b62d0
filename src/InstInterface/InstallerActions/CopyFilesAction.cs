/*
 * Copies an installer's files from a source folder into a target folder, can record what it wrote
 * in the current user's registry, and can roll the copy back. Do first creates the folders listed
 * in RelativePathList, then copies the files in that list, then copies each FileWithRename entry
 * under its new name. Each folder it creates and each file it writes is added to PathList, and
 * that shared list drives both the optional registry record and Undo. Undo removes those registry
 * values if the copy finished, deletes the recorded files, then deletes the recorded folders from
 * the deepest up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace InstInterface.InstallerActions
{
    public class CopyFilesAction : InstallerAction
    {
        #region Attributes

        /// <summary>
        /// Last progress value Do reported; Undo takes it as the top of its countdown so rollback
        /// starts from where copying stopped.
        /// </summary>
        private int _percent;
        /// <summary>
        /// Set only when every copy step in Do finishes without an exception; Undo removes the
        /// registry values only in that case.
        /// </summary>
        private bool _isComplete;
        /// <summary>
        /// Folders created and files written by Do, in the order they were made; the list is never
        /// reassigned, only added to.
        /// </summary>
        private readonly List<FileSystemInfo> _pathList = new List<FileSystemInfo>();
        private string _sourceDir;
        private List<FileSystemInfo> _relativePathList;
        /// <summary>
        /// Entries whose source file may already be gone. Do matches them against a missing source
        /// by file name alone, not by relative path.
        /// </summary>
        private List<FileSystemInfo> _relativeMissList;
        private List<FileWithRename> _withRenameList;
        private String _targetDir;
        private bool _needRegister;

        #endregion

        #region Properties

        public override string Name => "CopyFilesAction";

        public string SourceDir
        {
            get => _sourceDir;
            set => _sourceDir = value;
        }

        public List<FileSystemInfo> RelativePathList
        {
            get => _relativePathList;
            set => _relativePathList = value;
        }
        public List<FileSystemInfo> RelativeMissList
        {
            get => _relativeMissList;
            set => _relativeMissList = value;
        }
        public List<FileWithRename> WithRenameList
        {
            get => _withRenameList;
            set => _withRenameList = value;
        }

        public string TargetDir
        {
            get => _targetDir;
            set => _targetDir = value;
        }

        /// <summary>
        /// When true, Do records every path in PathList under the product's registry key once the
        /// copying succeeds.
        /// </summary>
        public bool NeedRegister
        {
            get => _needRegister;
            set => _needRegister = value;
        }

        public List<FileSystemInfo> PathList => _pathList;

        #endregion

        #region Instance Method

        /// <summary>
        /// Returns false if any copy step or the registry step throws; progress runs from
        /// StartPercent to EndPercent over both passes through RelativePathList.
        /// </summary>
        public override bool Do()
        {
            _isComplete = false;
            try
            {
                Processor.ReportProgress("开始拷贝文件...", StartPercent, true);

                int index = 0;
                // The target folder is recorded only when Do creates it, so Undo never tries to
                // remove a folder that was already there.
                if (!Directory.Exists(TargetDir))
                {
                    Directory.CreateDirectory(TargetDir);
                    _pathList.Add(new DirectoryInfo(TargetDir));
                }

                // Folders are made in a separate first pass so each file copied in the second pass
                // already has its parent folder.
                foreach (FileSystemInfo info in RelativePathList)
                {
                    if (info is DirectoryInfo) // 创建目录
                    {
                        string name = TargetDir + @"\" + info;
                        // Only folders created here are recorded, for the same reason. The whole
                        // relative path is used, so a nested folder keeps its place under TargetDir.
                        if (!Directory.Exists(name))
                        {
                            Directory.CreateDirectory(name);
                            // With StartPercent 10, EndPercent 50, 4 entries and index 2, this
                            // gives 10 + 2/4 × 40 = 30; index is post-incremented, so the first
                            // report is StartPercent.
                            _percent = (int)(StartPercent + (double)index++ / RelativePathList.Count * (EndPercent - StartPercent));
                            Processor.ReportProgress("正在拷贝..." + name.Replace("/", @"\").Replace(@"\\", @"\"), _percent, false);
                            _pathList.Add(new DirectoryInfo(name));
                        }
                    }
                }

                foreach (FileSystemInfo info in RelativePathList)
                {
                    // 输出文件
                    if (!(info is FileInfo))
                        continue;

                    // Source and target are each built by joining a folder, a backslash and the
                    // entry's string form.
                    var source = _sourceDir + @"\" + info;
                    var target = TargetDir + @"\" + info;

                    // A missing source is skipped only if its name is in RelativeMissList;
                    // otherwise File.Copy below throws and Do returns false.
                    if (!File.Exists(source))
                    {
                        //已被重命名过
                        if (RelativeMissList.Find(delegate(FileSystemInfo f) { return f.Name == info.Name; }) != null)
                            continue;
                    }

                    // Overwrites an existing target, and the overwritten file is still added to
                    // PathList, so Undo deletes it.
                    File.Copy(source, target, true);

                    _percent = (int)(StartPercent + (double)index++ / RelativePathList.Count * (EndPercent - StartPercent));
                    Processor.ReportProgress("正在拷贝..." + info.Name.Replace("/", @"\").Replace(@"\\", @"\"), _percent, false);
                    _pathList.Add(new FileInfo(TargetDir + @"\" + info));
                }               

                if (WithRenameList != null)
                    foreach (FileWithRename renamedFile in WithRenameList)
                    {
                        if (renamedFile.FileInfo is FileInfo)
                        {
                            var source = _sourceDir + @"\" + renamedFile.FileInfo;
                            // The new name is joined straight onto TargetDir, not onto the
                            // relative folder of the source entry.
                            var target = TargetDir + @"\" + renamedFile.NewName;

                            if (!File.Exists(source))
                            {
                                //已被重命名过
                                if (RelativeMissList.Find(delegate(FileSystemInfo f) { return f.Name == renamedFile.FileInfo.Name; }) != null)
                                    continue;
                            }

                            File.Copy(source, target, true);

                            // Renamed files do not advance index; each one reports EndPercent.
                            _percent = EndPercent;
                            Processor.ReportProgress("正在拷贝..." + renamedFile.FileInfo.Name.Replace("/", @"\").Replace(@"\\", @"\"), _percent, false);
                            _pathList.Add(new FileInfo(target));
                        }
                    }
                              
            }
            catch (Exception e)
            {
                // Whatever was added to PathList before the exception stays there, so a later Undo
                // can still remove the partial copy.
                Logger.Write(Name + " Do exception:" + e, Logger.MessageStatus.Error);
                Processor.InstallProcessError("拷贝文件出错");
                return false;
            }
            _isComplete = true;

            Processor.ReportProgress("拷贝文件完成", EndPercent, true);

            if (NeedRegister)
            {
                try
                {
                    Processor.ReportProgress("拷贝注册表信息", EndPercent, true);

                    // Key is HKEY_CURRENT_USER\SOFTWARE\<manufacturer>\<product name>;
                    // CreateSubKey opens the key if it already exists.
                    using (var softKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\" + Product.ProductDescription.Manufacturer + @"\" + Product.ProductDescription.Name))
                    {
                        if (_pathList != null)
                            using (RegistryKey reg = softKey.CreateSubKey("InstallFiles"))        //File反注册
                            {
                                foreach (FileSystemInfo p in _pathList)
                                {
                                    // Value name is the full path; the data is "1" for a folder
                                    // and "0" for a file.
                                    reg.SetValue(p.FullName, p is DirectoryInfo ? "1" : "0");
                                }
                            }
                    }
                }
                catch (Exception e)
                {
                    Logger.Write(Name + " Do exception:" + e, Logger.MessageStatus.Error);
                    // Returns false although _isComplete is already true, so Undo will still try
                    // to remove the registry values.
                    Processor.InstallProcessError("拷贝注册表信息出错:" + e.Message);
                    return false;               
                }

                Processor.ReportProgress("拷贝注册表信息完成", EndPercent, true);

            }
            
            return true;
        }

        public override void Undo()
        {
            // The registry values were written only if the copy finished, so they are removed only
            // in that case.
            if (_isComplete)
            {
                ///Remove Registry
                try
                {
                    using (var softKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\" + Product.ProductDescription.Manufacturer + @"\" + Product.ProductDescription.Name + @"\InstallFiles", true))
                    {
                        foreach (FileSystemInfo p in PathList)
                        {
                            // Passing false means a value that is not there is skipped instead of
                            // throwing.
                            softKey.DeleteValue(p.FullName, false);
                        }

                    }
                }
                catch (Exception e)
                {
                    Logger.Write(Name + " Undo exception:" + e, Logger.MessageStatus.Error);
                }

                Processor.ReportProgress("开始重新拷贝文件...", StartPercent, true);
            }

            // Nothing was created, so there is nothing to delete.
            if (PathList == null || PathList.Count == 0)
                return;

            //Restore end percent
            EndPercent = _percent;

            // Files are separated from folders and deleted first, because the folder pass below
            // removes only folders that are empty.
            List<FileInfo> files = new List<FileInfo>(DotNet4Replacement.Linq.Cast<FileInfo>(PathList.FindAll(delegate(FileSystemInfo p) { return p is FileInfo; })));
            List<DirectoryInfo> folders = new List<DirectoryInfo>(DotNet4Replacement.Linq.Cast<DirectoryInfo>(PathList.FindAll(delegate(FileSystemInfo p) { return p is DirectoryInfo; })));
            for (int i = 0; i < files.Count; i++)
            {
                //Delete All File
                try
                {
                    File.Delete(files[i].FullName);
                }
                catch (Exception e)
                {
                    Logger.Write(Name + " Undo exception:" + e, Logger.MessageStatus.Error);
                }
                // Counts down from EndPercent to StartPercent as files are deleted. With Start 10,
                // End 50 and 5 files, i=0 gives 50 and i=4 gives 10. A single file is a special
                // case because files.Count - 1 would be zero.
                _percent = files.Count > 1
                    ? (int)(StartPercent + (double)(EndPercent - StartPercent) * (files.Count - 1 - i) / (files.Count - 1))
                    : StartPercent;
                Processor.ReportProgress("正在删除" + Path.GetFileName(files[i].Name) + "……", _percent, false);
            }

            // Sorts by number of path segments, largest first, so C:\A\B (3 segments) is deleted
            // before C:\A (2 segments) and a parent is reached only after its children.
            folders.Sort(delegate(DirectoryInfo p1, DirectoryInfo p2)
            {
                return ((p2.FullName.Split(new[] { @"\", "/" }, StringSplitOptions.RemoveEmptyEntries)).Length)
                       - (p1.FullName.Split(new[] { @"\", "/" }, StringSplitOptions.RemoveEmptyEntries)).Length;
            });

            for (int j = 0; j < folders.Count; j++)
            {
                // Directory.Delete without the recursive flag fails on a folder that still holds
                // anything; that failure is logged and the loop goes on to the next folder.
                try
                {
                    //Delete One Folder Empty
                    Directory.Delete(folders[j].FullName);
                }
                catch (Exception e)
                {
                    Logger.Write(Name + " Undo exception:" + e, Logger.MessageStatus.Error);
                }
            }

            // Reports StartPercent, the bottom of the countdown, once rollback is done.
            Processor.ReportProgress("已经删除已拷贝文件...", StartPercent, true);
            
        }


        #endregion


        /// <summary>
        /// Pairs a source entry, looked up under SourceDir, with the file name it gets directly
        /// under TargetDir; only entries that are FileInfo are copied.
        /// </summary>
        public class FileWithRename
        {
            private FileSystemInfo _fileInfo;
            private string _newName;

            public FileSystemInfo FileInfo
            {
                get => _fileInfo;
                set => _fileInfo = value;
            }

            public string NewName
            {
                get => _newName;
                set => _newName = value;
            }
        }

    }
}
