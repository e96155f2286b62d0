// Stands in for the COM Windows Script Host library (IWshRuntimeLibrary): a shortcut's Save() writes a small text file at the shortcut path naming its target, arguments, working folder and icon.
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShell
    {
        object CreateShortcut(string pathLink);
    }

    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string Arguments { get; set; }
        string WorkingDirectory { get; set; }
        string IconLocation { get; set; }
        int WindowStyle { get; set; }
        void Save();
    }

    public class WshShellClass : IWshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }
    }

    internal class WshShortcut : IWshShortcut
    {
        private readonly string fullName;

        public WshShortcut(string fullName)
        {
            this.fullName = fullName;
        }

        public string TargetPath { get; set; }
        public string Arguments { get; set; }
        public string WorkingDirectory { get; set; }
        public string IconLocation { get; set; }
        public int WindowStyle { get; set; }

        public void Save()
        {
            File.WriteAllLines(fullName, new[]
            {
                "[Shortcut]",
                "Target=" + TargetPath,
                "Arguments=" + Arguments,
                "WorkingDirectory=" + WorkingDirectory,
                "Icon=" + IconLocation,
                "WindowStyle=" + WindowStyle
            });
        }
    }
}
