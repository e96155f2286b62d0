/*
 * Test fixtures for the installer. RecordingProcessor captures what an instruction reports.
 * TestProduct is a SimpleInstallInstruction with hooks that edit its install list and supply
 * update actions. Sandbox.Product writes a two-file zip into a unique temp root, records the
 * uninstall-entry name and points the processor at root/prog. UseResources swaps
 * ResourcesProvider's private static ResourceManager by reflection. Dispose restores the log path
 * and an assembly-based manager, then deletes the manufacturer's keys, the recorded entries and
 * the root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using ICSharpCode.SharpZipLib.Zip;
using InstInterface;
using InstInterface.InstallerActions;
using InstInterface.Requirements;
using Microsoft.Win32;

namespace Tests.Installer
{
	/// <summary>
	/// Records what the instruction reports, as the host's wizard form would receive it.
	/// </summary>
	public class RecordingProcessor : IProductInstallInstructionProcessor
	{
		public readonly List<int> Percents = new List<int>();
		public readonly List<string> Errors = new List<string>();
		/// <summary>
		/// Null until InstallProcessDone is called, so tests can tell an unfinished run from
		/// success or failure.
		/// </summary>
		public bool? Done;

		public void ReportProgress(string operationName, int progressState, bool writeToLog = true)
		{
			// Only the progress value is kept; the operation name and log flag are dropped.
			Percents.Add(progressState);
		}

		public void InstallProcessError(string message)
		{
			Errors.Add(message);
		}

		public void InstallProcessDone(bool isSuccess)
		{
			Done = isSuccess;
		}

		public bool IsAbortedByUser { get; set; }
		public string InstallPath { get; set; }
		public string ChosenPath { get; set; }
	}

	/// <summary>
	/// A product built on the library's SimpleInstallInstruction: its archive is a file, its
	/// uninstaller the "uninstall" resource.
	/// </summary>
	public class TestProduct : SimpleInstallInstruction
	{
		private readonly ProductDescription description;
		/// <summary>
		/// Identity by default. Tests replace it to retarget or extend the base install actions
		/// before a run.
		/// </summary>
		public Func<List<InstallerAction>, List<InstallerAction>> EditInstall = list => list;
		/// <summary>
		/// UpdateActions invokes this directly, so an Update run needs it set.
		/// </summary>
		public Func<List<InstallerAction>> Update;

		public TestProduct(string manufacturer, string name, string version, string archivePath)
		{
			// TypeID is "guid-" plus the name, and the install test reads it back as the product
			// code. Locale RU matches the registry and folder paths the tests expect.
			description = new ProductDescription { Manufacturer = manufacturer, Name = name, Version = version, Locale = "RU", TypeID = "guid-" + name, BuildDate = new DateTime(2017, 8, 8) };
			SourceArchiveName = archivePath;
			// Names the resource that UseUninstallerResource fills with the uninstaller zip.
			SelfDllName = "uninstall";
			NeededShortcuts = NeededShortcutsEnum.Both;
			ShortcutTargetFile = "app.exe";
		}

		public override ProductDescription ProductDescription
		{
			get { return description; }
		}

		public override string ProductAppDataPath
		{
			get { return "InstTest_" + description.Name; }
		}

		public override List<ProductRequirement> GetRequirements()
		{
			return new List<ProductRequirement>();
		}

		public override RunAfterProcessDesc GetRunAfterProcess()
		{
			return null;
		}

		protected override List<InstallerAction> InstallActions()
		{
			// Every install list, including the one NewInstallActions returns, passes through
			// EditInstall.
			return EditInstall(base.InstallActions());
		}

		public List<InstallerAction> NewInstallActions()
		{
			// Exposes the protected list so an Update delegate can start from the same install
			// actions.
			return InstallActions();
		}

		protected override List<InstallerAction> UpdateActions()
		{
			return Update();
		}
	}

	/// <summary>
	/// A temp folder and a manufacturer of its own in Mono's registry, both removed at the end.
	/// </summary>
	public class Sandbox : IDisposable
	{
		/// <summary>
		/// Eight hex characters of a new GUID give each sandbox its own folder and manufacturer.
		/// </summary>
		public readonly string Root = Path.Combine(Path.GetTempPath(), "InstTest_" + Guid.NewGuid().ToString("N").Substring(0, 8));
		public readonly string Manufacturer = "InstTestMfr" + Guid.NewGuid().ToString("N").Substring(0, 8);
		private readonly List<string> products = new List<string>();
		/// <summary>
		/// Captured before the constructor changes the global log path, so Dispose can put it back.
		/// </summary>
		private readonly string logPath = Logger.LogPath;
		/// <summary>
		/// The private static field behind ResourcesProvider. It is looked up once and written by
		/// UseResources and Dispose.
		/// </summary>
		private static readonly FieldInfo manager = typeof(InstResources.ResourcesProvider).GetField("manager", BindingFlags.NonPublic | BindingFlags.Static);

		public Sandbox()
		{
			Directory.CreateDirectory(Root);
			Logger.LogPath = Path.Combine(Root, "install.log");
		}

		public string In(string relative)
		{
			return Path.Combine(Root, relative);
		}

		public TestProduct Product(string name, string version, RecordingProcessor processor)
		{
			// The name_RU_version form matches the uninstall entry key, so Dispose can delete it.
			products.Add(name + "_RU_" + version);
			TestProduct product = new TestProduct(Manufacturer, name, version, In(name + version + ".zip"));
			// The archive holds app.exe and data/readme.txt, each with the version in its text. A
			// second product with the same name and version overwrites it.
			File.WriteAllBytes(In(name + version + ".zip"), Zip("app.exe", "exe " + version, "data/readme.txt", "readme " + version));
			product.InstructionProcessor = processor;
			processor.InstallPath = In("prog");
			return product;
		}

		public static byte[] Zip(params string[] namesAndContents)
		{
			MemoryStream memory = new MemoryStream();
			using (ZipOutputStream zip = new ZipOutputStream(memory))
			{
				// Arguments come as name/content pairs; an odd count throws at i + 1.
				for (int i = 0; i < namesAndContents.Length; i += 2)
				{
					zip.PutNextEntry(new ZipEntry(namesAndContents[i]));
					byte[] data = System.Text.Encoding.UTF8.GetBytes(namesAndContents[i + 1]);
					zip.Write(data, 0, data.Length);
				}
			}
			// Read after the using block so the zip stream has finished writing. ToArray still
			// works on the closed MemoryStream.
			return memory.ToArray();
		}

		/// <summary>
		/// Gives ResourcesProvider a "resources" table with these entries, as the host's build embeds one.
		/// </summary>
		public void UseResources(IDictionary<string, byte[]> entries)
		{
			string dir = In("resources");
			Directory.CreateDirectory(dir);
			using (ResourceWriter writer = new ResourceWriter(Path.Combine(dir, "resources.resources")))
			{
				foreach (KeyValuePair<string, byte[]> entry in entries)
					writer.AddResource(entry.Key, entry.Value);
			}
			// A file-based manager for base name "resources" reads resources.resources from dir.
			// Replacing the static field makes later lookups see these entries.
			manager.SetValue(null, ResourceManager.CreateFileBasedResourceManager("resources", dir, null));
		}

		public void UseUninstallerResource()
		{
			UseResources(new Dictionary<string, byte[]> { { "uninstall", Zip("UninstProduct.exe", "host", "Core/InstInterface.dll", "lib") } });
		}

		public static RegistryKey Key(string path)
		{
			// OpenSubKey gives null for a missing key, which the tests assert after removals. The
			// caller disposes the key.
			return Registry.CurrentUser.OpenSubKey(path);
		}

		public void Dispose()
		{
			Logger.LogPath = logPath;
			// Rebuilt from the library assembly's embedded "resources" table.
			manager.SetValue(null, new ResourceManager("resources", typeof(InstResources.ResourcesProvider).Assembly));
			// Each delete is guarded, so a missing key or folder doesn't stop the rest of the
			// cleanup.
			try { Registry.CurrentUser.DeleteSubKeyTree(@"Software\" + Manufacturer); } catch { }
			foreach (string product in products)
			{
				try { Registry.CurrentUser.DeleteSubKeyTree(ProductProfile.UninstallerRoot + @"\" + product); } catch { }
			}
			try { Directory.Delete(Root, true); } catch { }
		}
	}
}
