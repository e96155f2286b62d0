using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using InstHost;
using Microsoft.Win32;
using Xunit;

namespace Tests.Host
{
	/// <summary>
	/// InstHost.exe's start, run as its own process (-nosoft) from the build folder.
	/// </summary>
	public class ProgramTests
	{
		private static readonly string LogFile = Path.Combine(Path.GetTempPath(), "InstHost.log");

		private static Process StartHost()
		{
			File.Delete(LogFile);
			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(Program).Assembly.Location + "\" -nosoft");
			start.UseShellExecute = false;
			return Process.Start(start);
		}

		private static bool LogHas(string text, int seconds)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			do
			{
				if (File.Exists(LogFile) && File.ReadAllText(LogFile).Contains(text))
					return true;
				Thread.Sleep(200);
			}
			while (DateTime.Now < end);
			return false;
		}

		private static void SetRecent(DateTime recent)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\FarAway"))
			{
				key.SetValue("Recent", recent.ToBinary(), RegistryValueKind.QWord);
				key.Flush();
			}
		}

		[Fact]
		public void StartWaitsForTheInstanceLockAndThenWritesTheLog()
		{
			// A launch stored before the last boot does not stop the start; the guard clears it.
			SetRecent(DateTime.Now.AddMilliseconds(-Environment.TickCount).AddHours(-1));
			Process host;
			using (new InstanceLock("InstHostInstance"))
			{
				host = StartHost();
				Assert.False(LogHas("Запуск приложения. PID=" + host.Id, 8));
			}
			try
			{
				Assert.True(LogHas("Запуск приложения. PID=" + host.Id, 60));
				Assert.True(LogHas("Запуск формы установки", 5));
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\FarAway"))
					Assert.Null(key.GetValue("Recent"));
			}
			finally
			{
				host.Kill();
			}
		}

		[Fact]
		public void GuardStopsAStartWhenOneWasStoredSinceTheLastBoot()
		{
			SetRecent(DateTime.Now);
			Process host = StartHost();
			try
			{
				// The guard logs the boot time, then waits on its message; nothing else starts.
				Assert.True(LogHas("Time: ", 60));
				Assert.False(LogHas("Запуск приложения. PID=" + host.Id, 5));
				Assert.False(host.HasExited);
			}
			finally
			{
				host.Kill();
				Registry.CurrentUser.DeleteSubKeyTree(@"Software\FarAway");
			}
		}

		[Fact]
		public void AssemblyResolveUnpacksTheCarriedCopyAndFallsBackWithoutOne()
		{
			Assembly carried = Program.CurrentDomain_AssemblyResolve(null, new ResolveEventArgs("InstUniPacker, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"));
			Assert.Equal("InstUniPacker", carried.GetName().Name);
			// Loaded from the unpacked bytes, not from the file beside the host.
			Assert.Equal("", carried.Location);
			Assert.Null(Program.CurrentDomain_AssemblyResolve(null, new ResolveEventArgs("NoSuchLibrary, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")));
		}
	}
}
