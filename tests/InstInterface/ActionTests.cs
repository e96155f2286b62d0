/*
 * Runs each installer action's Do and Undo directly, with Sandbox supplying a scratch folder (In),
 * a manufacturer name, the test product and registry lookups (Key). RecordingProcessor collects
 * error texts and progress percents. Joined wires an action to the shared processor and product
 * before Do. Each test checks what Do changed on disk or in the registry, then what Undo left, and
 * counts processor errors on the failing paths. xUnit makes a new instance per test, so the
 * sandbox and processor start fresh each time, and Dispose tears the sandbox down.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml;
using InstInterface;
using InstInterface.InstallerActions;
using Microsoft.Win32;
using Xunit;

namespace Tests.Installer
{
	/// <summary>
	/// Each installer action's Do and Undo, run on its own with a product and a processor.
	/// </summary>
	public class ActionTests : IDisposable
	{
		private readonly Sandbox box = new Sandbox();
		/// <summary>
		/// Records every error and progress percent the actions report; several tests count its
		/// Errors after failing calls.
		/// </summary>
		private readonly RecordingProcessor processor = new RecordingProcessor();
		private readonly TestProduct product;

		public ActionTests()
		{
			product = box.Product("App", "1.0", processor);
		}

		public void Dispose()
		{
			box.Dispose();
		}

		/// <summary>
		/// Gives an action what Do needs: the processor it reports to, the product it acts for, and
		/// an end percent of 100. The generic return keeps the concrete type for the caller.
		/// </summary>
		private T Joined<T>(T action) where T : InstallerAction
		{
			action.Processor = processor;
			action.Product = product;
			action.EndPercent = 100;
			return action;
		}

		/// <summary>
		/// Path of this product's profile key: manufacturer, Software, locale RU, product App and
		/// version 1.0, with subKey appended.
		/// </summary>
		private string ProductKey(string subKey)
		{
			return @"Software\" + box.Manufacturer + @"\Software\RU\App\1.0\" + subKey;
		}

		/// <summary>
		/// Creates the parent folders first, so nested relative paths such as x/sub/a.txt can be
		/// written; returns the full path.
		/// </summary>
		private string Write(string relative, string text)
		{
			string path = box.In(relative);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
			return path;
		}

		[Fact]
		public void Unregister_removes_what_Register_wrote_and_its_Undo_restores_it()
		{
			// Register writes the profile under the manufacturer key and an uninstall entry named
			// product_locale_version. The build date is stored as DateTime binary text, so it is
			// parsed back with long.Parse and FromBinary.
			Assert.True(Joined(new RegisterProductAction()).Do());
			string profile = @"Software\" + box.Manufacturer + @"\Software\RU\App\1.0";
			string entry = ProductProfile.UninstallerRoot + @"\App_RU_1.0";
			using (RegistryKey key = Sandbox.Key(profile))
				Assert.Equal(new DateTime(2017, 8, 8), DateTime.FromBinary(long.Parse((string)key.GetValue(ProductProfile.BuildDateKey))));

			UnregisterProductAction unregister = Joined(new UnregisterProductAction());
			Assert.True(unregister.Do());
			Assert.Null(Sandbox.Key(profile));
			Assert.Null(Sandbox.Key(entry));

			// Undo of the unregister writes both keys back, shown by their locale and
			// DisplayVersion values.
			unregister.Undo();
			using (RegistryKey key = Sandbox.Key(profile))
				Assert.Equal("RU", key.GetValue(ProductProfile.LocaleKey));
			using (RegistryKey key = Sandbox.Key(entry))
				Assert.Equal("1.0", key.GetValue("DisplayVersion"));
		}

		[Fact]
		public void RegisterFiles_lists_the_files_under_the_product_key_and_Undo_removes_them()
		{
			// A file and a folder are listed; the folder's value, keyed by its full path, is the
			// word Folder.
			RegisterFilesAction register = Joined(new RegisterFilesAction { FileList = new List<FileSystemInfo> { new FileInfo(box.In("a.txt")), new DirectoryInfo(box.In("d")) } });
			Assert.True(register.Do());
			using (RegistryKey files = Sandbox.Key(ProductKey("Files")))
				Assert.Equal("Folder", files.GetValue(box.In("d")));

			register.Undo();
			using (RegistryKey files = Sandbox.Key(ProductKey("Files")))
				Assert.Empty(files.GetValueNames());
		}

		[Fact]
		public void ExtractFiles_from_a_file_keeps_existing_files_records_and_undoes()
		{
			// The archive holds a.txt and sub/b.txt, and x/a.txt already exists. Without Overwrite
			// the old text stays, while sub/b.txt is new. PathList ends with two entries, and
			// NeedRegister records the created sub folder under disc as DIR.
			File.WriteAllBytes(box.In("a.zip"), Sandbox.Zip("a.txt", "new", "sub/b.txt", "b"));
			Write("x/a.txt", "old");
			ExtractFilesAction extract = Joined(new ExtractFilesAction { ArchivePath = box.In("a.zip"), TargetDir = box.In("x"), NeedRegister = true });

			Assert.True(extract.Do());
			Assert.Equal("old", File.ReadAllText(box.In("x/a.txt")));
			Assert.Equal("b", File.ReadAllText(box.In("x/sub/b.txt")));
			Assert.Equal(2, extract.PathList.Count);
			using (RegistryKey disc = Sandbox.Key(ProductKey("disc")))
				Assert.Equal("DIR", disc.GetValue(box.In("x/sub")));

			// Undo removes what extraction created, the sub folder included, but leaves the file
			// that was there before.
			extract.Undo();
			Assert.False(Directory.Exists(box.In("x/sub")));
			Assert.Equal("old", File.ReadAllText(box.In("x/a.txt")));
			using (RegistryKey disc = Sandbox.Key(ProductKey("disc")))
				Assert.Empty(disc.GetValueNames());
		}

		[Fact]
		public void ExtractFiles_reads_a_streamed_archive_another_reader_holds_and_undoes_without_a_processor()
		{
			// Written to a stream that cannot seek, the entry's size follows its data.
			MemoryStream streamed = new ForwardOnlyStream();
			// SharpZipLib writes each entry without going back, so the archive bytes have the
			// layout of a streamed zip, which Do must be able to read.
			using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream zip = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(streamed))
			{
				zip.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("s.txt"));
				zip.Write(new byte[] { (byte)'s' }, 0, 1);
			}
			File.WriteAllBytes(box.In("s.zip"), streamed.ToArray());
			ExtractFilesAction extract = new ExtractFilesAction { ArchivePath = box.In("s.zip"), TargetDir = box.In("x") };

			// Do succeeds while another read handle on the archive stays open.
			using (File.OpenRead(box.In("s.zip")))
				Assert.True(extract.Do());
			Assert.Equal("s", File.ReadAllText(box.In("x/s.txt")));
			// No processor was set on this action, and Undo still removes the whole x folder it
			// created.
			extract.Undo();
			Assert.False(Directory.Exists(box.In("x")));
		}

		private class ForwardOnlyStream : MemoryStream
		{
			public override bool CanSeek { get { return false; } }
		}

		[Fact]
		public void ExtractFiles_from_a_resource_FilesOnly_overwrites_flat()
		{
			// UseResources supplies the named resource bytes. FilesOnly drops the deep folder, so
			// c.txt lands directly in x, and Overwrite replaces its old text.
			box.UseResources(new Dictionary<string, byte[]> { { "Product.pack", Sandbox.Zip("deep/c.txt", "c") } });
			Write("x/c.txt", "old");
			ExtractFilesAction extract = Joined(new ExtractFilesAction { ArchiveResource = "Product.pack", TargetDir = box.In("x"), FilesOnly = true, Overwrite = true });

			Assert.True(extract.Do());
			Assert.Equal("c", File.ReadAllText(box.In("x/c.txt")));
			Assert.False(Directory.Exists(box.In("x/deep")));
		}

		[Fact]
		public void ExtractFiles_fails_on_entries_outside_the_target_and_on_a_missing_resource()
		{
			// The entry ../evil.txt would resolve outside x, so Do refuses it and nothing is
			// written beside the target. A resource name that does not exist fails too, each
			// failure adding one processor error.
			File.WriteAllBytes(box.In("evil.zip"), Sandbox.Zip("../evil.txt", "x"));
			Assert.False(Joined(new ExtractFilesAction { ArchivePath = box.In("evil.zip"), TargetDir = box.In("x") }).Do());
			Assert.False(File.Exists(box.In("evil.txt")));

			Assert.False(Joined(new ExtractFilesAction { ArchiveResource = "missing", TargetDir = box.In("y") }).Do());
			Assert.Equal(2, processor.Errors.Count);
		}

		[Fact]
		public void CopyFile_copies_and_Undo_deletes_the_copy()
		{
			CopyFileAction copy = Joined(new CopyFileAction { FilePath = Write("a.txt", "a"), CopyFilePath = box.In("b.txt") });
			Assert.True(copy.Do());
			Assert.Equal("a", File.ReadAllText(box.In("b.txt")));
			copy.Undo();
			Assert.False(File.Exists(box.In("b.txt")));

			Write("c.txt", "mine");
			// Copying a missing source fails with one error, and Undo must leave c.txt alone
			// because it existed before.
			CopyFileAction failed = Joined(new CopyFileAction { FilePath = box.In("none.txt"), CopyFilePath = box.In("c.txt") });
			Assert.False(failed.Do());
			Assert.Single(processor.Errors);
			// A target that was there before is not the copy's to delete.
			failed.Undo();
			Assert.Equal("mine", File.ReadAllText(box.In("c.txt")));
		}

		[Fact]
		public void CopyFolder_applies_white_and_black_lists_at_every_depth()
		{
			// Only names on the white list and off the black list are copied: a.txt yes, b.txt
			// blocked by the black list, and c.log not on the white list. The lists hold in sub as
			// well, where the existing dst/sub/a.txt is not overwritten.
			Write("src/a.txt", "a");
			Write("src/b.txt", "b");
			Write("src/c.log", "c");
			Write("src/sub/a.txt", "sub a");
			Write("dst/sub/a.txt", "kept");
			CopyFolderAction copy = Joined(new CopyFolderAction
			{
				FolderPath = box.In("src"), CopyFolderPath = box.In("dst"),
				WhiteList = new List<string> { "a.txt", "b.txt" }, BlackList = new List<string> { "b.txt" }
			});

			Assert.True(copy.Do());
			Assert.Equal("a", File.ReadAllText(box.In("dst/a.txt")));
			Assert.Equal("kept", File.ReadAllText(box.In("dst/sub/a.txt")));
			Assert.False(File.Exists(box.In("dst/b.txt")));
			Assert.False(File.Exists(box.In("dst/c.log")));

			// Undo removes the copied a.txt but not the file that was already in dst/sub.
			copy.Undo();
			Assert.False(File.Exists(box.In("dst/a.txt")));
			Assert.True(File.Exists(box.In("dst/sub/a.txt")));
		}

		[Fact]
		public void CopyFiles_registers_what_it_copied_and_Undo_removes_files_and_values()
		{
			Write("src/sub/f.txt", "f");
			Write("src/g.txt", "g");
			// Entries are relative to SourceDir and may use backslashes; sub\f.txt still ends up
			// at dst/sub/f.txt.
			CopyFilesAction copy = Joined(new CopyFilesAction
			{
				SourceDir = box.In("src"), TargetDir = box.In("dst"), NeedRegister = true,
				RelativePathList = new List<FileSystemInfo> { new DirectoryInfo("sub"), new FileInfo(@"sub\f.txt"), new FileInfo("g.txt") },
				RelativeMissList = new List<FileSystemInfo>()
			});

			Assert.True(copy.Do());
			Assert.Equal("f", File.ReadAllText(box.In("dst/sub/f.txt")));
			// Progress moves on with each entry copied.
			Assert.Contains(33, processor.Percents);
			Assert.Contains(66, processor.Percents);
			// Registered copies go under SOFTWARE\manufacturer\App\InstallFiles, one value 0 per
			// file, keyed by its full path.
			string installFiles = @"SOFTWARE\" + box.Manufacturer + @"\App\InstallFiles";
			using (RegistryKey key = Sandbox.Key(installFiles))
				Assert.Equal("0", key.GetValue(box.In("dst/g.txt")));

			copy.Undo();
			Assert.False(Directory.Exists(box.In("dst")));
			using (RegistryKey key = Sandbox.Key(installFiles))
				Assert.Empty(key.GetValueNames());

			// A nested folder is made at its own place under the target.
			Write("src/sub/inner/h.txt", "h");
			Assert.True(Joined(new CopyFilesAction
			{
				SourceDir = box.In("src"), TargetDir = box.In("dst"),
				RelativePathList = new List<FileSystemInfo> { new DirectoryInfo("sub"), new DirectoryInfo(@"sub\inner"), new FileInfo(@"sub\inner\h.txt") }
			}).Do());
			Assert.Equal("h", File.ReadAllText(box.In("dst/sub/inner/h.txt")));
		}

		[Fact]
		public void BackupFiles_Undo_puts_the_files_back()
		{
			// Backs up a folder, a file in it and a file elsewhere; BackupPathList gets one entry
			// per source. After the folder is deleted and the other file changed, Undo brings back
			// both original texts.
			string file = Write("app/conf.xml", "mine");
			string overwritten = Write("etc/user.cfg", "user");
			BackupFilesAction backup = Joined(new BackupFilesAction
			{
				BackupDirectory = box.In("bak"),
				SourcePathList = new List<FileSystemInfo> { new DirectoryInfo(box.In("app")), new FileInfo(file), new FileInfo(overwritten) }
			});

			Assert.True(backup.Do());
			Assert.Equal(3, backup.BackupPathList.Count);
			Directory.Delete(box.In("app"), true);
			File.WriteAllText(overwritten, "installed");

			backup.Undo();
			Assert.Equal("mine", File.ReadAllText(file));
			Assert.Equal("user", File.ReadAllText(overwritten));
		}

		[Fact]
		public void SaveFile_and_SaveFileFromResource_write_register_and_undo()
		{
			SaveFileAction save = Joined(new SaveFileAction { SavePath = box.In("s.bin"), FileContent = new byte[] { 1, 2 } });
			Assert.True(save.Do());
			save.Undo();
			Assert.False(File.Exists(box.In("s.bin")));
			// A save path inside a missing folder makes Do fail.
			Assert.False(Joined(new SaveFileAction { SavePath = box.In("none/s.bin"), FileContent = new byte[1] }).Do());

			box.UseResources(new Dictionary<string, byte[]> { { "eula", new byte[] { 7 } } });
			// With NeedRegister the saved file is listed under the product's
			// FilesToRemoveAfterUninstall\Files key, one value per file, and Undo clears that
			// value along with the file.
			SaveFileFromResourceAction fromResource = Joined(new SaveFileFromResourceAction { ResourceName = "eula", FilePath = box.In("eula.rtf"), NeedRegister = true });
			Assert.True(fromResource.Do());
			Assert.Equal(new byte[] { 7 }, File.ReadAllBytes(box.In("eula.rtf")));
			string files = ProductKey(@"FilesToRemoveAfterUninstall\Files");
			using (RegistryKey key = Sandbox.Key(files))
				Assert.Single(key.GetValueNames());

			fromResource.Undo();
			Assert.False(File.Exists(box.In("eula.rtf")));
			using (RegistryKey key = Sandbox.Key(files))
				Assert.Empty(key.GetValueNames());
		}

		[Fact]
		public void SetLicenses_unpacks_each_licence_into_the_product_folder()
		{
			// A licence's Content is a zip, unpacked into prog/license/RU under the sandbox, RU
			// being the product's locale.
			ILicense license = new License { Name = "eula", Content = Sandbox.Zip("eula.txt", "terms") };
			Assert.True(Joined(new SetLicensesAction { Licenses = new List<ILicense> { license } }).Do());

			Assert.Equal("terms", File.ReadAllText(box.In("prog/license/RU/eula.txt")));
			Thread.Sleep(500);
			Assert.False(File.Exists(box.In("prog/license/RU/App_1.0.rtf")));
		}

		[Fact]
		public void XmlImportSettings_carries_attributes_and_texts_into_the_new_config()
		{
			string source = Write("old/app.config", "<c><a v=\"old-v\"/><t>old text</t></c>");
			string target = Write("new/app.config", "<c><a v=\"new-v\"/><t>new text</t></c>");
			// ConfigSearch selects files by name. Each ParamSearch gives an XPath and, when an
			// attribute name follows, copies that attribute, otherwise the node's text. So the old
			// v and text replace the new ones in the target.
			XmlImportSettingsAction.XmlImportConf import = new XmlImportSettingsAction.XmlImportConf { ConfigSearch = "app.config" };
			import.ParamsList.Add(new XmlImportSettingsAction.ParamSearch("/c/a", "v"));
			import.ParamsList.Add(new XmlImportSettingsAction.ParamSearch("/c/t"));
			XmlImportSettingsAction action = Joined(new XmlImportSettingsAction
			{
				SourceFiles = new List<FileSystemInfo> { new FileInfo(source) },
				TargetFiles = new List<FileSystemInfo> { new FileInfo(target) }
			});
			action.ImportList.Add(import);

			Assert.True(action.Do());
			XmlDocument result = new XmlDocument();
			result.Load(target);
			Assert.Equal("old-v", result.SelectSingleNode("/c/a").Attributes["v"].Value);
			Assert.Equal("old text", result.SelectSingleNode("/c/t").InnerText);
		}

		[Fact]
		public void CreateShortcuts_saves_desktop_and_menu_links_and_Undo_removes_them()
		{
			string oldDirectory = Environment.CurrentDirectory;
			// XDG_DESKTOP_DIR and the current directory are process-wide, so both are put back in
			// finally.
			Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", box.In("Desk"));
			Environment.CurrentDirectory = box.Root;
			try
			{
				CreateShortcutsAction create = Joined(new CreateShortcutsAction
				{
					ShortcutsForCreate = new List<ProductShortcut>
					{
						new ProductShortcut { Name = "App", Destination = ShortcutDestinationEnum.Desctop, TargetPath = box.In("prog/App/app.exe"), IconLocation = "app.ico" },
						new ProductShortcut { Name = "App", Destination = ShortcutDestinationEnum.ProgramsMenu, TargetPath = box.In("prog/App/app.exe") }
					}
				});

				Assert.True(create.Do());
				// Two shortcuts give three FileList entries: after Undo the second is a folder
				// that no longer exists, and the third is a file made by Do.
				Assert.Equal(3, create.FileList.Count);
				string desktopLink = box.In("Desk4972App13094");
				Assert.Contains("Target=" + box.In("prog/App/app.exe"), File.ReadAllLines(desktopLink));
				Assert.Contains("Icon=app.ico", File.ReadAllLines(desktopLink));
				Assert.True(File.Exists(create.FileList[2].FullName));

				create.Undo();
				Assert.False(File.Exists(desktopLink));
				Assert.False(Directory.Exists(create.FileList[1].FullName));
			}
			finally
			{
				Environment.CurrentDirectory = oldDirectory;
				Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", null);
			}
		}

		[Fact]
		public void KillProcesses_stops_programs_started_from_the_product_folder()
		{
			// Copies of /bin/sleep run for 30 seconds each; the 300 ms pause lets both start
			// before the action looks for them.
			Directory.CreateDirectory(box.In("prog/App"));
			File.Copy("/bin/sleep", box.In("prog/App/sleep"));
			Process sleeper = Process.Start(new ProcessStartInfo(box.In("prog/App/sleep"), "30") { UseShellExecute = false });
			// A program in a sibling folder whose name starts the same is not the product's.
			Directory.CreateDirectory(box.In("prog/App2"));
			File.Copy("/bin/sleep", box.In("prog/App2/sleep"));
			Process other = Process.Start(new ProcessStartInfo(box.In("prog/App2/sleep"), "30") { UseShellExecute = false });
			Thread.Sleep(300);

			// Do must end the process from prog/App within 5 seconds and leave the one from
			// prog/App2 running, which the test then kills itself.
			Assert.True(Joined(new KillProcessesAction { WorkingDirectory = box.In("prog/App") }).Do());
			Assert.True(sleeper.WaitForExit(5000));
			Assert.False(other.HasExited);
			other.Kill();
		}

		[Fact]
		public void Composite_runs_children_in_its_range_and_undoes_them_backwards_on_failure()
		{
			List<string> undone = new List<string>();
			// The composite spans 20 to 60 with two children, so the first is given 20 to 40. The
			// second fails, which fails the composite with one error, and Undo runs the children
			// last first. A CustomAction with no DoFunc fails.
			CustomAction first = new CustomAction { DoFunc = () => true, UndoFunc = () => undone.Add("first") };
			CustomAction second = new CustomAction { StartPercent = 50, DoFunc = () => false, UndoFunc = () => undone.Add("second") };
			CompositeAction composite = Joined(new CompositeAction { StartPercent = 20 });
			composite.EndPercent = 60;
			composite.Actions.Add(first);
			composite.Actions.Add(second);

			Assert.False(composite.Do());
			Assert.Equal(20, first.StartPercent);
			Assert.Equal(40, first.EndPercent);
			Assert.Single(processor.Errors);
			composite.Undo();
			Assert.Equal(new[] { "second", "first" }, undone.ToArray());
			Assert.False(new CustomAction().Do());
		}

		[Fact]
		public void CheckOrInstallDotNetFramework_tells_a_4_0_install_from_4_5()
		{
			// A v4 Full entry with version 4.0.30319 must be reported as 4.0 only, not 4.5; the
			// whole setup key is deleted afterwards.
			const string setup = @"SOFTWARE\Microsoft\NET Framework Setup";
			using (RegistryKey full = Registry.LocalMachine.CreateSubKey(setup + @"\NDP\v4\Full"))
			{
				full.SetValue("Install", 1);
				full.SetValue("Version", "4.0.30319");
			}
			try
			{
				Assert.Equal(new[] { "4.0" }, new CheckOrInstallDotNetFrameworkAction().GetAllDotNetVersions());
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(setup);
			}
		}

		[Fact]
		public void Programs_that_start_Windows_tools_report_their_error_path()
		{
			// Each of the three actions below fails here; the test checks what each failure leaves
			// behind, and none leaves an InstallProgram folder in temp.
			Assert.False(Joined(new InstallProgramAction { ResourceName = "setup.exe" }).Do());
			Assert.False(Directory.Exists(Path.Combine(Path.GetTempPath(), "InstallProgram")));

			// A marker file in the temp folder must survive the cleanup after the failed installer
			// run.
			string tempMarker = Path.Combine(Path.GetTempPath(), "InstTestMarker" + box.Manufacturer);
			File.WriteAllText(tempMarker, "");
			Assert.False(Joined(new CheckOrInstallDotNetFrameworkAction { ResourceName = "dotnet", VersionDotNet = "9.9" }).Do());
			// Only the unloaded installer goes, never the whole temp folder.
			Assert.True(File.Exists(tempMarker));
			File.Delete(tempMarker);

			// SystemRoot points at a sandbox folder with SysWOW64, so my.dll is copied there
			// before registration fails. The last error says it could not be registered, and the
			// three failing actions leave three errors in all.
			Write("win/SysWOW64/keep.txt", "");
			Write("lib/my.dll", "dll");
			Environment.SetEnvironmentVariable("SystemRoot", box.In("win"));
			try
			{
				Assert.False(Joined(new RegisterDllAction { LibDirectory = box.In("lib") + "/", LibName = "my.dll" }).Do());
			}
			finally
			{
				Environment.SetEnvironmentVariable("SystemRoot", null);
			}
			Assert.True(File.Exists(box.In("win/SysWOW64/my.dll")));
			Assert.Contains("could not be registered", processor.Errors[processor.Errors.Count - 1]);
			Assert.Equal(3, processor.Errors.Count);
		}
	}
}
