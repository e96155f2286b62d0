/*
 * Copies configuration settings from a source XML file into its counterpart target file as an
 * installer step. For each entry in the import list, Do looks for exactly one source and one
 * target file whose full path contains the entry's search text. If the entry lists no parameters
 * it copies the whole file; otherwise it loads both documents, copies the selected node text or
 * attribute values from source to target, and saves the target. SourceFiles and TargetFiles must
 * be set before Do runs. The abstract base class supplies the Do/Undo contract, the processor and
 * product references, and a progress percent range.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using InstInterface.InstallerActions;

namespace InstInterface.InstallerActions
{
    public class XmlImportSettingsAction : InstallerAction
    {
        /// <summary>
        /// Do processes these entries in list order. The list is exposed only through ImportList,
        /// so callers fill this same instance rather than replacing it.
        /// </summary>
        private readonly List<XmlImportConf> impList = new List<XmlImportConf>();

        /// <summary>
        /// Describes one file to import: ConfigSearch picks the file in both lists, and an empty
        /// ParamsList means the whole file is copied instead of individual values.
        /// </summary>
        public class XmlImportConf
        {
            private readonly List<ParamSearch> _paramsList = new List<ParamSearch>();
            private string _configSearch;

            public string ConfigSearch
            {
                get { return _configSearch; }
                set { _configSearch = value; }
            }

            public List<ParamSearch> ParamsList
            {
                get { return _paramsList; }
            }
        }

        /// <summary>
        /// Each entry selects a node by an XPath expression; when AttributeName is null or empty,
        /// the node's inner text is copied instead of an attribute.
        /// </summary>
        public struct ParamSearch
        {
            private string _nodeSearch;
            private string _attributeName;

            public string NodeSearch
            {
                get { return _nodeSearch; }
                set { _nodeSearch = value; }
            }

            public string AttributeName
            {
                get { return _attributeName; }
                set { _attributeName = value; }
            }

            public ParamSearch(string nodeSearch)
            {
                // Assigning a default value first marks every field as assigned, which a struct
                // constructor needs before it may call the property setters below.
                this = new ParamSearch();
                NodeSearch = nodeSearch;
            }

            public ParamSearch(string nodeSearch, string attributeName)
            {
                this = new ParamSearch();
                NodeSearch = nodeSearch;
                AttributeName = attributeName;
            }
        };

        public List<XmlImportConf> ImportList
        {
            get { return impList; }
        }

        /// <summary>
        /// Both lists must be non-null when Do runs, because FindAll is called on them directly.
        /// </summary>
        public List<FileSystemInfo> SourceFiles { get; set; }
        public List<FileSystemInfo> TargetFiles { get; set; }

        public override string Name
        {
            get { return "Копирование настроек"; }
        }

        public override bool Do()
        {
            foreach (XmlImportConf import in impList)
            {
                // The pattern is matched as a plain substring of each FullName, so a value such
                // as "conf\app.xml" finds "C:\App\conf\app.xml".
                string confSearch = import.ConfigSearch;

                // Найдём ори
                List<FileSystemInfo> sourceMatches = SourceFiles.FindAll(delegate(FileSystemInfo fsi) { return fsi.FullName.Contains(confSearch); });
                // No match is logged and the entry is skipped. Two or more matches throw, which
                // stops Do and leaves earlier entries already applied. For example, the pattern
                // "app.xml" matches both "C:\A\app.xml" and "C:\A\myapp.xml" and therefore throws.
                if (sourceMatches.Count == 0)
                {
                    Logger.Write(string.Format("Unable to find xml source file entry '{0}', skip!", confSearch),
                                 Logger.MessageStatus.Warning);
                    continue;
                }
                else if (sourceMatches.Count >= 2)
                    throw new ArgumentException(string.Format("Found more then one occurrence for '{0}' in source file list",
                                                              confSearch));
                else
                {
                    FileSystemInfo sFileInfo = sourceMatches[0];
                    // The same substring is applied to the target list, so one relative pattern
                    // picks out both the source file and the target file.
                    var targetMatches = TargetFiles.FindAll(delegate(FileSystemInfo fsi) { return fsi.FullName.Contains(confSearch); });
                    if (targetMatches.Count == 0)
                    {
                        Logger.Write(string.Format("Unable to find xml target file entry '{0}', skip!", confSearch),
                                     Logger.MessageStatus.Warning);
                        continue;
                    }
                    else if (targetMatches.Count >= 2)
                        throw new ArgumentException(string.Format("Found more then one occurrence for '{0}' in target file list",
                                                                  confSearch));
                    else
                    {
                        FileSystemInfo tFileInfo = targetMatches[0];

                        // With no parameters the target file is overwritten wholesale. A copy
                        // failure is only logged, and processing moves on to the next entry.
                        if (import.ParamsList == null || import.ParamsList.Count == 0)
                        {
                            try
                            {
                                File.Copy(sFileInfo.FullName, tFileInfo.FullName, true);
                                Logger.Write(string.Format("replaced data on '{0}' to '{1}'", sFileInfo.FullName, tFileInfo.FullName));
                            }
                            catch (Exception e)
                            {
                                Logger.Write("Unable to copy xml file! : " + e, Logger.MessageStatus.Warning);
                            }
                            continue;
                        }

                        // Сначала загрузим файлы
                        XmlDocument sourceXml = new XmlDocument();
                        XmlDocument targetXml = new XmlDocument();
                        // A null resolver stops loading from fetching external DTDs or entities
                        // that the files refer to.
                        sourceXml.XmlResolver = null;
                        targetXml.XmlResolver = null;
                        try
                        {
                            // The encoding is detected separately for each file. If either file
                            // fails to load, the entry is skipped and the target is left
                            // untouched.
                            using (var sr = new StreamReader(sFileInfo.FullName, Utils.DetectEncodingUtf8OrAnsi(sFileInfo.FullName)))
                            {
                                sourceXml.Load(sr);
                            }
                            using (var tr = new StreamReader(tFileInfo.FullName, Utils.DetectEncodingUtf8OrAnsi(tFileInfo.FullName)))
                            {
                                targetXml.Load(tr);
                            }

                        }
                        catch (Exception e)
                        {
                            Logger.Write("Exception on load xml : " + e, Logger.MessageStatus.Warning);
                            continue;
                        }

                        foreach (ParamSearch param in import.ParamsList)
                        {
                            try
                            {
                                // SelectSingleNode returns the first match or null. A missing node
                                // or attribute raises an exception inside this try, which is
                                // logged; the loop then continues with the next parameter.
                                XmlNode srcNode = sourceXml.SelectSingleNode(param.NodeSearch);

                                XmlNode targetNode = targetXml.SelectSingleNode(param.NodeSearch);

                                if (!string.IsNullOrEmpty(param.AttributeName))
                                {
                                    targetNode.Attributes[param.AttributeName].Value = srcNode.Attributes[param.AttributeName].Value;

                                    Logger.Write(string.Format("Replaced attribute source file '{0}' to target file '{1}' by pattern '{2}', attribute '{3}', new value is: '{4}'",
                                                               sFileInfo.FullName,
                                                               tFileInfo.FullName,
                                                               param.NodeSearch,
                                                               param.AttributeName,
                                                               targetNode.Attributes[param.AttributeName].Value));
                                }
                                else
                                {
                                    targetNode.InnerText = srcNode.InnerText;

                                    Logger.Write(string.Format("Replaced node source file '{0}' to target file '{1}' by pattern '{2}', previous value is: '{3}'",
                                                               sFileInfo.FullName,
                                                               tFileInfo.FullName,
                                                               param.NodeSearch,
                                                               targetNode.InnerText));
                                }
                            }
                            catch (Exception e)
                            {
                                Logger.Write("Exception on import setting from xml : " + e, Logger.MessageStatus.Warning);
                            }
                        }
                        // The target is saved once after all parameters are applied, so it is
                        // rewritten even if every parameter failed.
                        targetXml.Save(tFileInfo.FullName);
                    }
                }
            }
            // Skips and per-value failures are reported only through the logger, so the result is
            // true unless an exception escapes.
            return true;
        }

        public override void Undo()
        {
        }
    }

    /// <summary>
    /// Base type for installer steps: Do performs the step, and Undo is its counterpart for
    /// reverting it.
    /// </summary>
    public abstract class InstallerAction
    {
        public abstract string Name { get; }

        public abstract bool Do();
        public abstract void Undo();

        private IProductInstallInstructionProcessor _processor;
        private IProductInstallInstruction _product;
        /// <summary>
        /// The start and end percentages are stored as given, and nothing here checks their range
        /// or that start is at most end.
        /// </summary>
        private int _startPercent;
        private int _endPercent;

        /// <summary>
        /// Processor and Product are virtual so derived actions can override how these references
        /// are read or stored.
        /// </summary>
        public virtual IProductInstallInstructionProcessor Processor
        {
            get { return _processor; }
            set { _processor = value; }
        }

        public virtual IProductInstallInstruction Product
        {
            get { return _product; }
            set { _product = value; }
        }

        public int StartPercent
        {
            get { return _startPercent; }
            set { _startPercent = value; }
        }

        public int EndPercent
        {
            get { return _endPercent; }
            set { _endPercent = value; }
        }
    }
}
