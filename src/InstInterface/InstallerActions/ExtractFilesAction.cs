using ICSharpCode.SharpZipLib.Zip;
using InstResources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace InstInterface.InstallerActions
{
    /// <summary>
    /// Unpacks a zip archive from a file or embedded resource into TargetDir. It records each
    /// created path in PathList so that Undo and the uninstall registry entries cover only what
    /// this action touched.
    /// </summary>
    public class ExtractFilesAction : InstallerAction
    {
        // General fields.
        private int percent;
        private bool extractionSuccessful;
        private readonly List<FileSystemInfo> paths = new List<FileSystemInfo>();

        private string archivePath;
        private string archiveResource;
        private string targetDir;
        private bool needRegister;
        private bool filesOnly;

        /// <summary>
        /// Gets the intended name of this installer action.
        /// </summary>
        public override string Name
        {
            get { return "extractfiles"; }
        }

        /// <summary>
        /// Gets or sets the full path of the archive.
        /// </summary>
        public string ArchivePath
        {
            get { return archivePath; }
            set { archivePath = value; }
        }

        /// <summary>
        /// Gets or sets the path of the embedded resource.
        /// </summary>
        public string ArchiveResource
        {
            get { return archiveResource; }
            set { archiveResource = value; }
        }

        /// <summary>
        /// Gets or sets the target directory to extract the files from the archive to.
        /// </summary>
        public string TargetDir
        {
            get { return targetDir; }
            set { targetDir = value; }
        }

        /// <summary>
        /// Gets the list of paths that have been extracted by this action.
        /// </summary>
        public List<FileSystemInfo> PathList
        {
            get { return paths; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the extracted files need to be registered for uninstall.
        /// </summary>
        public bool NeedRegister
        {
            get { return needRegister; }
            set { needRegister = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether only the files have to be extracted.
        /// </summary>
        public bool FilesOnly
        {
            get { return filesOnly; }
            set { filesOnly = value; }
        }

        /// <summary>
        /// False when there is no Processor, so extraction then runs to the end.
        /// </summary>
        private bool UserAborted
        {
            get { return Processor != null && Processor.IsAbortedByUser; }
        }

        public bool Overwrite { get; set; }
        public bool FromStream { get; set; }

        public override bool Do()
        {
            int total;
            int extractionNum;

            // Cleared so that a repeated Do does not keep paths from an earlier run.
            PathList.Clear();
            // TargetDir is recorded only when this action creates it, so Undo leaves a folder that
            // already existed.
            if (!Directory.Exists(TargetDir))
            {
                Directory.CreateDirectory(TargetDir);

                // keep track of paths affected by this action
                paths.Add(new DirectoryInfo(TargetDir));
            }

            // use the default OEM code page for cultures that define none
            if (Thread.CurrentThread.CurrentCulture.TextInfo.OEMCodePage == 1)
                ZipConstants.DefaultCodePage = 437;

            // open file stream
            Stream f = GetFileStream();
            // GetFileStream has already logged and reported a resource failure, so this only
            // stops.
            if (f == null) return false;
            // ZipInputStream reads forward only. The first pass just counts files for the progress
            // scale, and the archive is reopened for the actual extraction.
            ZipInputStream s = new ZipInputStream(f);

            // enumerate entries
            total = 0;
            try
            {
                var entries = new List<ZipEntry>();
                ZipEntry entry;

                // first pass enumeration: count only
                while ((entry = s.GetNextEntry()) != null)
                {
                    entries.Add(entry);
                    if (entry.IsFile) total++;

                    // exit if operation is aborted by user
                    if (UserAborted) return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Write(Name + ": enumerate failed: " + ex, Logger.MessageStatus.Error);
                if (Processor != null) Processor.InstallProcessError("Reading archive contents failed.");
                return false;
            }
            finally
            {
                // close file stream
                s.Close();
                f.Close();
                f.Dispose();
            }

            // exit if operation is aborted by user
            if (UserAborted) return false;

            if (Processor != null) Processor.ReportProgress("Copying files...", StartPercent, true);

            // second pass enumeration: actual extraction
            // open file stream (again)
            f = GetFileStream();
            if (f == null) return false;
            s = new ZipInputStream(f);

            extractionNum = 0;
            try
            {
                ZipEntry e;
                while ((e = s.GetNextEntry()) != null)
                {
                    string filePath;

                    // handle entry types
                    if (FilesOnly)
                    {
                        // Path.GetFileName drops the entry's folders, so entries with the same
                        // name in different folders land on one path. Overwrite decides whether
                        // the later entry replaces the earlier one.
                        filePath = TargetDir + Path.DirectorySeparatorChar + Path.GetFileName(e.Name);
                        EnsureInsideTargetDir(filePath, e.Name);
                    }
                    else
                    {
                        filePath = TargetDir + Path.DirectorySeparatorChar + e.Name;
                        EnsureInsideTargetDir(filePath, e.Name);
                        // Directory entries create folders only when the archive layout is kept.
                        // In FilesOnly mode they only feed EnsureInsideTargetDir.
                        if (e.IsDirectory && !Directory.Exists(filePath))
                        {
                            Directory.CreateDirectory(filePath);

                            // keep track of paths affected by this action
                            paths.Add(new DirectoryInfo(filePath));
                        }
                    }

                    // handle file entry only
                    if (e.IsFile)
                    {
                        // handle path separator issues
                        filePath = filePath.Replace(@"/", @"\").Replace(@"\\", Path.DirectorySeparatorChar.ToString());

                        // total comes from the first pass and this line runs only for file
                        // entries, so total is at least 1 here. For example, StartPercent 10,
                        // EndPercent 50, 3 of 8 files done gives 10 + 3/8 * 40 = 25.
                        percent = (int)(StartPercent + (double)extractionNum / total * (EndPercent - StartPercent));
                        if (Processor != null) Processor.ReportProgress("Extract >> " + Path.GetFileName(filePath), percent, false);

                        // check and create directory for file
                        var fi = new FileInfo(filePath);
                        var dir = Path.GetDirectoryName(filePath);
                        // Folders created for a file's parent path are recorded too, since
                        // archives need not list directory entries.
                        if (!Directory.Exists(dir))
                        {
                            // CreateDirectory makes each missing parent too, so those are recorded as well.
                            for (var up = Path.GetDirectoryName(dir); !Directory.Exists(up); up = Path.GetDirectoryName(up))
                                paths.Add(new DirectoryInfo(up));
                            Directory.CreateDirectory(dir);

                            // keep track of paths affected by this action
                            paths.Add(new DirectoryInfo(dir));
                        }

                        // extract file contents
                        if (Overwrite || !fi.Exists)
                        {
                            using (var mf = fi.Create())
                            {
                                // Copied as read: a streamed archive stores the size only after the data.
                                s.CopyTo(mf);
                                mf.Close();
                            }

                            // keep track of paths affected by this action
                            paths.Add(fi);
                        }

                        // count number of files extracted
                        extractionNum++;

                        // exit if operation is aborted by user
                        if (UserAborted) return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Write(Name + ": extract failed: " + ex, Logger.MessageStatus.Error);
                if (Processor != null) Processor.InstallProcessError("Extracting files from archive failed.");
                return false;
            }
            finally
            {
                // close file stream
                s.Close();
                f.Close();
                f.Dispose();
            }

            // exit if operation is aborted by user
            if (UserAborted) return false;

            // process passed
            extractionSuccessful = true;

            // notify finish
            if (Processor != null) Processor.ReportProgress("Extraction finished.", EndPercent, true);

            // register uninstall info if needed
            if (!NeedRegister) return true;

            // process successfully finished
            if (Product == null) return true;

            try
            {
                // set reg path
                var regPath = string.Format("Software\\{0}\\{1}\\{2}",
                    Product.ProductDescription.Locale,
                    Product.ProductDescription.Name,
                    Product.ProductDescription.Version);
                if (Processor != null) Processor.ReportProgress("Registering for uninstall...", EndPercent, true);

                // execute reg
                using (var userKey =
                    Microsoft.Win32.Registry.CurrentUser.CreateSubKey(
                        "Software\\" + Product.ProductDescription.Manufacturer + "\\" + regPath))
                {
                    if (PathList != null)
                    {
                        using (var key = userKey.CreateSubKey("disc"))
                        {
                            foreach (var p in PathList)
                            {
                                // Each value name is the full path, and its data is DIR or FILE so
                                // uninstall can tell the two kinds apart.
                                key.SetValue(p.FullName, (p is DirectoryInfo) ? "DIR" : "FILE");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Write(Name + ": register uninstall failed: " + ex, Logger.MessageStatus.Error);
                if (Processor != null) Processor.InstallProcessError("Registering for uninstall failed: " + ex.Message);
                return false;
            }

            // install status update
            if (Processor != null) Processor.ReportProgress("Registering for uninstall finished.", EndPercent, true);

            // done
            return true;
        }

        /// <summary>
        /// Throws on entries like "..\x" that resolve outside TargetDir. The catch in Do turns this
        /// into a failed extraction.
        /// </summary>
        private void EnsureInsideTargetDir(string filePath, string entryName)
        {
            char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            // A separator is appended to both paths so that a sibling such as "C:\App2" does not
            // pass the prefix test against "C:\App\". TargetDir itself passes because the two
            // strings are then equal. Case is ignored to match Windows paths.
            string root = Path.GetFullPath(TargetDir).TrimEnd(separators) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(filePath).TrimEnd(separators) + Path.DirectorySeparatorChar;
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("Archive entry '" + entryName + "' lies outside the target directory.");
        }

        private Stream GetFileStream()
        {
            // A non-empty ArchivePath takes precedence over ArchiveResource and FromStream.
            if (!string.IsNullOrEmpty(ArchivePath)) return File.OpenRead(ArchivePath);

            Stream f;
            try
            {
                f = FromStream
                    ? ResourcesProvider.GetStream(ArchiveResource)
                    : new MemoryStream(ResourcesProvider.GetResource(ArchiveResource));
            }
            catch (Exception ex)
            {
                Logger.Write(Name + ": get resource failed: " + ex, Logger.MessageStatus.Error);
                if (Processor != null) Processor.InstallProcessError("Get resource failed.");
                f = null;
            }

            return f;
        }

        public override void Undo()
        {
            // Registry values are written only after a successful extraction, so they are removed
            // only in that case. Deleting a value that is not present is allowed.
            if (extractionSuccessful)
            {
                try
                {
                    // get reg path
                    var regPath = string.Format("Software\\{0}\\{1}\\{2}",
                        Product.ProductDescription.Locale,
                        Product.ProductDescription.Name,
                        Product.ProductDescription.Version);

                    using (var undoRegKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                        "Software\\" + Product.ProductDescription.Manufacturer + "\\" + regPath + "\\disc", true))
                    {
                        foreach (var p in PathList)
                        {
                            undoRegKey.DeleteValue(p.FullName, false);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Write(Name + ": undo unregister failed: " + ex, Logger.MessageStatus.Error);
                }

                // restore status notification
                if (Processor != null) Processor.ReportProgress("Deleting files finished.", StartPercent, true);
            }

            if (PathList == null || PathList.Count == 0) return;

            // Undo progress runs backwards from the last percentage that Do reached.
            EndPercent = percent;

            // sort and split lists between files and directories
            var files = new List<FileInfo>(
                DotNet4Replacement.Linq.Cast<FileInfo>(PathList.FindAll(p => p is FileInfo)));

            var dirs = new List<DirectoryInfo>(
                DotNet4Replacement.Linq.Cast<DirectoryInfo>(PathList.FindAll(p => p is DirectoryInfo)));

            // delete files first
            dirs.Sort(delegate(DirectoryInfo p1, DirectoryInfo p2)
            {
                return p2.FullName.Split(
                    new[] { "\\", "/", "//", @"\\" },
                    StringSplitOptions.RemoveEmptyEntries).Length - p1.FullName.Split(
                        new[] { "\\", "/", "//", @"\\" },
                        StringSplitOptions.RemoveEmptyEntries).Length;
            });

            for (var i = 0; i < files.Count; i++)
            {
                try
                {
                    File.Delete(files[i].FullName);
                }
                catch (Exception ex)
                {
                    Logger.Write(Name + ": undo delete failed: " + ex, Logger.MessageStatus.Error);
                }

                // Progress falls from EndPercent to StartPercent as files are deleted. For
                // example, StartPercent 0, EndPercent 60 and 4 files give 60, 40, 20, 0.
                percent = files.Count > 1
                    ? (int)(StartPercent + (double)((EndPercent - StartPercent) * ((files.Count - 1) - i)) / (files.Count - 1))
                    : StartPercent;
                if (Processor != null) Processor.ReportProgress("Deleting >> " + Path.GetFileName(files[i].FullName), percent, false);
            }

            for (var i = 0; i < dirs.Count; i++)
            {
                try
                {
                    // A folder still holding files that this action did not create cannot be
                    // deleted. The failure is only logged.
                    Directory.Delete(dirs[i].FullName);
                }
                catch (Exception ex)
                {
                    Logger.Write(Name + ": undo delete failed: " + ex, Logger.MessageStatus.Error);
                }
            }
        }
    }
}
