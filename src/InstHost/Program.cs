/*
 * Starts an installer host. Main first stops if a registry time shows an earlier run since the
 * last boot, then hooks embedded-assembly loading and reads command-line flags into the static
 * properties. The -activate flag takes a separate path: it activates hardware using folder names
 * from the startup path, opens a file from the product directory, and returns. Otherwise, under a
 * named instance lock, it loads settings. In uninstall mode it copies its own folder to a temp
 * folder, starts the copy and exits; the copy, running from that folder, passes the path check and
 * goes on. After the main form closes, it saves uninstall settings, starts Finish.exe if present,
 * and ends its own process.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using InstHost.DiddenForm;
using InstInterface;
using InstResources;
using Microsoft.Win32;
using SupportLib.Services;

namespace InstHost
{
	public static class Program
	{
		/// <summary>
		/// Set by -ext and forced true in uninstall mode; Main resets all three flags to false
		/// before reading the arguments.
		/// </summary>
		public static bool ExtInstallInstruction { get; set; }

		public static bool TestSystem { get; set; }

		public static bool NoAddSoftware { get; set; }

		/// <summary>
		/// Returns true, after showing a message, when the "Recent" value under
		/// HKCU\Software\FarAway holds a time, in DateTime.ToBinary form, later than the computed
		/// boot time; otherwise it deletes that value. Any exception, such as a value that isn't a
		/// number, leaves the result false, so startup goes on.
		/// </summary>
		private static bool StartedSinceLastBoot()
		{
			bool result = false;
			try
			{
				RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\FarAway", true);
				if (key != null && key.GetValue("Recent") != null)
				{
					DateTime recent = DateTime.FromBinary(Convert.ToInt64(key.GetValue("Recent")));
					DateTime now = DateTime.Now;
					// Boot time is now minus the milliseconds since boot. For example, with
					// TickCount at 3,600,000 the machine booted one hour ago. The counter is read
					// unsigned, as it turns negative after about 25 days.
					DateTime bootTime = now.AddMilliseconds(-(uint)Environment.TickCount);

					Logger.Write("Time: " + bootTime + ", Now: " + DateTime.Now);

					// For example, a boot at 09:00 and a Recent of 09:30 block the start, while a
					// Recent of 08:50 predates this boot and is deleted.
					if (bootTime < recent)
					{
						MessageBox.Show("Запуск дискета возможен не чаще одного раза за 15 сек", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
						result = true;
					}
					else
						key.DeleteValue("Recent");

					key.Close();
				}
			}
			catch (Exception)
			{
			}
			return result;
		}

		/// <summary>
		/// Runs instead of the normal startup, so it hooks the exception handlers itself. Element 0
		/// of GetCommandLineArgs is the program, so index 2 is the argument after -activate when
		/// that flag comes first. If that argument is missing, the exception leaves the method
		/// after the finally block logs.
		/// </summary>
		static void RunActivation()
		{
			// Add the event handler for handling non-thread exceptions to the event. 
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

			// Add the event handler for handling thread exceptions to the event.
			Application.ThreadException += Application_ThreadException;

			//записать информацию в лог
			Logger.ProcessId = Process.GetCurrentProcess().Id;
			Logger.Write("Запуск приложения. PID=" + Logger.ProcessId + ". ");

			//запись активации 
			try
			{
				string[] commandLineArgs = Environment.GetCommandLineArgs();
				string activateString = commandLineArgs[2];
				// For C:\A\B\Product\Serial\Code\Bin the parts are C:, A, B, Product, Serial,
				// Code, Bin: the request code is "Code", the serial is "Serial", and "Product" is
				// passed first. At least five parts are needed.
				string[] pathParts = Application.StartupPath.Split(new[] {"\\", "/"}, StringSplitOptions.RemoveEmptyEntries);
				if (pathParts.Length > 4)
				{
					string requestCode = pathParts[pathParts.Length - 2];
					string serialNumber = pathParts[pathParts.Length - 3];
					if (HelperActions.ActivateHardwareAndReloadLicenses(pathParts[pathParts.Length - 4], serialNumber, requestCode))
					{
						string fileToRun = HelperActions.ProductDir + "\\" + activateString;
						try
						{
							if (File.Exists(fileToRun))
								Process.Start(fileToRun);
							else
								Logger.Write(string.Format("Лицензионый файл не найден по пути: {0}", fileToRun));
						}
						catch
						{
							Logger.Write(string.Format("Ошибка копирования лицензионного файла в LicFiles: {0}", fileToRun));
						}
					}
				}
				else
					Logger.Write("Параметр активации не определен. Активация не производится");
			}
			finally
			{
				Logger.Write("PID=" + Logger.ProcessId + ". ");
			}
		}

		[STAThread]
		private static void Main(string[] args)
		{
			// The log goes to the temp folder, which every user may write to on every system.
			Logger.LogPath = Path.Combine(Path.GetTempPath(), "InstHost.log");
			// Returning here happens before any handler, lock or log entry is set up.
			if (StartedSinceLastBoot())
				return;

			AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
			Application.SetCompatibleTextRenderingDefault(false);
			StartupInitializer.Initialize();
			Application.EnableVisualStyles();

			ExtInstallInstruction = false;
			TestSystem = false;
			NoAddSoftware = false;

			// Flags match exactly and are case-sensitive; unknown arguments are ignored. -activate
			// ends the scan at once, so later flags are not applied.
			foreach (string arg in args)
			{
				if (arg == "-ext")
					ExtInstallInstruction = true;
				else if (arg == "-test")
					TestSystem = true;
				else if (arg == "-nosoft")
					NoAddSoftware = true;
				else if (arg == "-activate")
				{
					RunActivation();
					return;
				}
			}

			string baseDirectory;
			Form mainForm;
			// Application.Run is outside this block, so the lock is released before the form runs;
			// the uninstall return also disposes it.
			using (new InstanceLock("InstHostInstance"))
			{
				// Add the event handler for handling non-thread exceptions to the event. 
				AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

				// Add the event handler for handling thread exceptions to the event.
				Application.ThreadException += Application_ThreadException;

				Logger.ProcessId = Process.GetCurrentProcess().Id;

				Logger.Write("Запуск приложения. PID=" + Logger.ProcessId + ". ");
				Logger.Write("Windows *** " + Environment.OSVersion.Version);

				AppSettings.Instance.Load();

				Logger.Write("args:");
				baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
				if (AppSettings.Instance.Uninstall)
				{
					ExtInstallInstruction = true;
					Logger.Write("Запущена команда для удаления программы. ");
					Logger.Write("Путь к файлу запущенной программы: " + baseDirectory);
					//запуск копии программы в TEMP
					string newFolderPath = Path.Combine(Path.GetTempPath(), @"TempUnFarAway");

					// BaseDirectory ends with a separator, so TrimEnd is needed for the comparison
					// with the temp path. The comparison is exact and case-sensitive.
					if (baseDirectory.TrimEnd(Path.DirectorySeparatorChar) != newFolderPath)
					{
						try
						{
							if (Directory.Exists(newFolderPath))
							{
								Logger.Write("Временная папка для установки уже существует: " + newFolderPath);
								// Removes an earlier copy with all its contents, so stale files do
								// not mix with the new ones.
								Directory.Delete(newFolderPath, true);
							}
							Logger.Write("Создание новой временной папки для установки в: " + newFolderPath);
							Directory.CreateDirectory(newFolderPath);

							Logger.Write("Копирование файлов программы в: " + newFolderPath);
							// Only top-level files are copied; subfolders are not.
							string[] files = Directory.GetFiles(baseDirectory);
							string hostFile = Path.GetFileName(Assembly.GetExecutingAssembly().Location);
							for (int i = 0; i < files.Length; i++)
							{
								string file = files[i];

								// The running host is written as InstHost.exe and its .config as
								// InstHost.exe.config; another file of that name is skipped, and
								// every other file keeps its name.
								if (file.EndsWith("InstHost.exe") && Path.GetFileName(file) != hostFile)
									continue;

								if (Path.GetFileName(file) == hostFile)
									File.Copy(file, Path.Combine(newFolderPath, "InstHost.exe"), true);
								else if (Path.GetFileName(file) == hostFile + ".config")
									File.Copy(file, Path.Combine(newFolderPath, "InstHost.exe.config"), true);
								else
									File.Copy(file, Path.Combine(newFolderPath, Path.GetFileName(file)), true);
							}
							Logger.Write("Запуск копии InstHost: " + Path.Combine(newFolderPath, "InstHost.exe"));
							// The copy is started without arguments, and this process then returns
							// from Main.
							Process.Start(Path.Combine(newFolderPath, "InstHost.exe"));
						}
						catch (Exception ex)
						{
							Logger.Write("Копируемая папка не скопирована " + ex, Logger.MessageStatus.Error);
							FormManager.ShowError("Ложка не удален. Ошибка: " + ex.Message);
						}
						return;
					}
				}

				//запустить диддер-форму
				Logger.Write("Запуск формы установки");

				// Both cultures are set on the UI thread before the skins and main form are
				// created.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("RU-RU");
				Thread.CurrentThread.CurrentUICulture = new CultureInfo("RU-RU");

				FormManager.RegisterSkins();

				if (TestSystem)
				{
					InstallerService.Instance.Init();
				}

				try
				{
					// Any exception while finding or ending the parent process is logged, and
					// startup continues.
					Process parent = Process.GetCurrentProcess().Parent();
					if (parent.ProcessName.ToLower().Contains("devenv") || parent.ProcessName.ToLower().Contains("installybotik"))
					{
						parent.Kill();
					}
				}
				catch (Exception e)
				{
					Logger.Write("ОШИБКА закрытия Devenv процесса: " + e);
				}

				mainForm = FormManager.CreateMainForm();
			}

			// Blocks until the main form closes.
			Application.Run(mainForm);

			Logger.Write("Форма установки закрыта");
			if (AppSettings.Instance.Uninstall)
			{
				Logger.Write("Сохранение параметров удаления");
				AppSettings.Instance.Save();
			}
			Logger.Write("Завершение установки");

			try
			{
				// Plain concatenation works because BaseDirectory already ends with a separator.
				string finishFile = baseDirectory + "Finish.exe";
				if (File.Exists(finishFile))
				{
					new Process
					{
						StartInfo = new ProcessStartInfo
						{
							FileName = finishFile,
							WindowStyle = ProcessWindowStyle.Hidden
						}
					}.Start();
				}
			}
			catch (Exception)
			{
			}

			if (TestSystem)
			{
				InstallerService.Instance.Close();
			}
			// Ends the process at once, after the test service is closed.
			Process.GetCurrentProcess().Kill();
		}

		/// <summary>
		/// Only logs, so the UI thread keeps running after the exception.
		/// </summary>
		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			Logger.Write("Произошла ошибка выполнения программы!");
			Logger.Write(e.Exception.Message);
			Logger.Write(e.Exception.StackTrace);
		}

		/// <summary>
		/// ExceptionObject need not be an Exception, which is why the message and stack trace are
		/// only written after the cast succeeds.
		/// </summary>
		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Logger.Write("Обработка неперехваченного исключения в приложении... ");
			Logger.Write(e.ExceptionObject.ToString());
			Exception exception = e.ExceptionObject as Exception;
			if (exception != null)
			{
				Logger.Write(exception.Message);
				Logger.Write(exception.StackTrace);
			}
		}

		/// <summary>
		/// Takes the text before the first comma or underscore as the key, so "Foo_Bar,
		/// Version=1.0" looks up "Foo". The embedded data is decompressed and loaded from bytes.
		/// Returning null on an empty result or an exception lets the runtime report the load
		/// failure.
		/// </summary>
		public static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			try
			{
				//Get the embedded assembly
				string[] nameParts = args.Name.Split(new[] {",", "_"}, StringSplitOptions.RemoveEmptyEntries);
				if (nameParts.Length != 0)
				{
					byte[] assemblyBytes = Compression.Decompress(EmbeddedResources.GetAssemblyData(nameParts[0]));
					if (assemblyBytes.Length != 0)
					{
						return Assembly.Load(assemblyBytes);
					}
				}
			}
			catch (Exception exc)
			{
				Logger.Write(String.Format("Ошибка загрузки \"{0}\": {1}", args.Name, exc));
			}
			Logger.Write(String.Format("Не найдена библиотека: {0}", args.Name));
			return null;
		}
	}
}
