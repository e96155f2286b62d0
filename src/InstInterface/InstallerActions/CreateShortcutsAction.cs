/*
 * Creates shortcut files for each entry in ShortcutsForCreate with the Windows Script Host shell
 * object, on the desktop or in a menu folder under Programs built from the product's manufacturer
 * and name. Each shortcut file it writes, and each menu folder it had to create, is recorded in
 * FileList. Undo works only from that list, so it must run after Do to have anything to remove.
 * Undo deletes the recorded files first and the recorded folders second, so that a folder emptied
 * of its shortcuts can then be removed.
 */
namespace InstInterface.InstallerActions
{
	public class CreateShortcutsAction : InstallerAction
	{
		/// <summary>
		/// Do fills this list and Undo reads it. It holds FileInfo entries for shortcuts and
		/// DirectoryInfo entries only for folders that Do created, so folders that already existed
		/// are never deleted.
		/// </summary>
		private readonly System.Collections.Generic.List<System.IO.FileSystemInfo> _fileList = new System.Collections.Generic.List<System.IO.FileSystemInfo>();

		private System.Collections.Generic.List<ProductShortcut> _shortcutsForCreate;

		public override string Name => GetString(13030);

		public System.Collections.Generic.List<System.IO.FileSystemInfo> FileList => _fileList;

		public System.Collections.Generic.List<ProductShortcut> ShortcutsForCreate
		{
			get
			{
				return _shortcutsForCreate;
			}
			set
			{
				_shortcutsForCreate = value;
			}
		}

		/// <summary>
		/// Returns true without doing anything when no list is set. An exception ends the loop, but
		/// entries already added to FileList stay there so Undo can still remove them.
		/// </summary>
		public override bool Do()
		{
			try
			{
				if (ShortcutsForCreate == null)
				{
					return true;
				}
				foreach (ProductShortcut shortcut in ShortcutsForCreate)
				{
					// An entry whose Destination matches neither checked value produces no
					// shortcut.
					if (shortcut.Destination == ShortcutDestinationEnum.Desctop)
					{
						string desktopFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
						IWshRuntimeLibrary.IWshShell shell = new IWshRuntimeLibrary.WshShellClass();
						string desktopLink = desktopFolder + GetString(4972) + shortcut.Name + GetString(13094);
						IWshRuntimeLibrary.IWshShortcut desktopShortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(desktopLink);
						desktopShortcut.TargetPath = shortcut.TargetPath;
						// In Windows Script Host, 1 means a normal window.
						desktopShortcut.WindowStyle = 1;
						desktopShortcut.IconLocation = shortcut.IconLocation;
						// For example, a target of C:\App\run.exe gives a working directory of
						// C:\App.
						desktopShortcut.WorkingDirectory = System.IO.Path.GetDirectoryName(shortcut.TargetPath);
						desktopShortcut.Save();
						FileList.Add(new System.IO.FileInfo(desktopLink));
					}
					if (shortcut.Destination != ShortcutDestinationEnum.ProgramsMenu)
					{
						continue;
					}
					ProductDescription description = Product.ProductDescription;
					string programsFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Programs) + GetString(4972) + description.Manufacturer + GetString(4972) + description.Name + GetString(4972);
					// The folder is recorded only when it is created here.
					if (!System.IO.Directory.Exists(programsFolder))
					{
						System.IO.Directory.CreateDirectory(programsFolder);
						_fileList.Add(new System.IO.DirectoryInfo(programsFolder));
					}
					IWshRuntimeLibrary.WshShellClass menuShell = new IWshRuntimeLibrary.WshShellClass();
					string menuLink = programsFolder + GetString(4972) + shortcut.Name + GetString(13094);
					IWshRuntimeLibrary.IWshShortcut menuShortcut = (IWshRuntimeLibrary.IWshShortcut)menuShell.CreateShortcut(menuLink);
					menuShortcut.TargetPath = shortcut.TargetPath;
					menuShortcut.WindowStyle = 1;
					menuShortcut.IconLocation = shortcut.IconLocation;
					menuShortcut.WorkingDirectory = System.IO.Path.GetDirectoryName(shortcut.TargetPath);
					menuShortcut.Save();
					FileList.Add(new System.IO.FileInfo(menuLink));
				}
			}
			catch (System.Exception ex)
			{
				// The error is logged with the action name, and the false result reports the
				// failure to the caller.
				Logger.Write(GetString(10274) + Name + GetString(7072) + ex, Logger.MessageStatus.Error);
				return false;
			}
			return true;
		}

		public override void Undo()
		{
			foreach (System.IO.FileSystemInfo item in FileList)
			{
				// The first pass handles only files. Each deletion failure is logged and the loop
				// continues.
				System.IO.FileInfo fileInfo = item as System.IO.FileInfo;
				if (fileInfo == null)
				{
					continue;
				}
				try
				{
					System.IO.File.Delete(fileInfo.FullName);
				}
				catch (System.Exception ex)
				{
					Logger.Write(GetString(10274) + Name + GetString(7072) + ex, Logger.MessageStatus.Error);
				}
			}
			foreach (System.IO.FileSystemInfo item in FileList)
			{
				System.IO.DirectoryInfo directoryInfo = item as System.IO.DirectoryInfo;
				if (directoryInfo == null)
				{
					continue;
				}
				try
				{
					// Directory.Delete without recursion throws if the folder still holds other
					// files. That error is logged and the folder is kept.
					System.IO.Directory.Delete(directoryInfo.FullName);
				}
				catch (System.Exception ex)
				{
					Logger.Write(GetString(10274) + Name + GetString(7072) + ex, Logger.MessageStatus.Error);
				}
			}
		}

		/// <summary>
		/// Every text in this action, including the parts used to build paths, comes from this
		/// lookup.
		/// </summary>
		internal static string GetString(int id)
		{
			return NTgxSMRhq8kn64xuMm.q4TDrPJwev57jicEIq.gKsqRrvoht(id);
		}
	}
}
