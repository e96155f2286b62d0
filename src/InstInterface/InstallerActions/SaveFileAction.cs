/*
 * Writes a byte array to a chosen path on Do and deletes that path on Undo. SavePath and
 * FileContent must be set before Do, and Undo acts on whatever path SavePath holds at that moment.
 */
using System;
using System.IO;
using InstResources;

namespace InstInterface.InstallerActions
{
    public class SaveFileAction : InstallerAction
    {
        string m_Path;
        byte[] m_content;
        public override string Name
        {
            get { return "SaveFileAction"; }
        }

        public string SavePath
        {
            get { return m_Path; }
            set { m_Path = value; }
        }

        public byte[] FileContent
        {
            get { return m_content; }
            set { m_content = value; }
        }

        /// <summary>
        /// A failure logs the full exception but sends only its message to Processor, skips
        /// Processor when it is null, and returns false.
        /// </summary>
        public override bool Do()
        {
            try
            {
                File.WriteAllBytes(SavePath, FileContent);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("Action '{0}' execution failed: {1}.", this.Name, ex), Logger.MessageStatus.Error);
                if (this.Processor != null)
                {
                    this.Processor.InstallProcessError(string.Format("Action '{0}' execution failed: {1}.", this.Name, ex.Message));
                }
                return false;
            }
        }

        /// <summary>
        /// Deletes the file even when Do failed or replaced an existing file, and ignores any
        /// delete error.
        /// </summary>
        public override void Undo()
        {
            try
            {
                File.Delete(SavePath);
            }
            catch (Exception) { }
        }

    }
}
