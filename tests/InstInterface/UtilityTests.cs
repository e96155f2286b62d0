/*
 * Checks shared installer utilities against the real file system and HKCU. The logger writes into
 * the sandbox, a registry tree is dumped, deleted and restored, and the error-report dialog switch
 * is toggled. The sandbox's unique manufacturer key keeps these registry writes apart from other
 * tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using InstInterface;
using Microsoft.Win32;
using Xunit;

namespace Tests.Installer
{
	/// <summary>
	/// Logger, RegistryUtilities and ErrorReporting on this machine.
	/// </summary>
	public class UtilityTests : IDisposable
	{
		private readonly Sandbox box = new Sandbox();

		public void Dispose()
		{
			box.Dispose();
		}

		[Fact]
		public void Logger_appends_one_line_per_message_to_LogPath()
		{
			// Overrides the path Sandbox set; Sandbox.Dispose still restores the original.
			Logger.LogPath = box.In("log.txt");
			Logger.Write("first line");
			Logger.Write("second line", Logger.MessageStatus.Error);

			string[] lines = File.ReadAllLines(box.In("log.txt"));
			Assert.Equal(2, lines.Length);
			// Only the line endings are pinned, so any prefix the logger adds is allowed.
			Assert.EndsWith("first line", lines[0]);
			Assert.EndsWith("second line", lines[1]);
		}

		[Fact]
		public void DumpKey_and_RestoreKey_round_trip_values_kinds_and_subkeys()
		{
			string path = @"Software\" + box.Manufacturer;
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(path))
			{
				key.SetValue("text", "t");
				key.SetValue("number", 7, RegistryValueKind.DWord);
				// An ExpandString must come back unexpanded, so the read below passes
				// DoNotExpandEnvironmentNames.
				key.SetValue("folder", "%HOME%/data", RegistryValueKind.ExpandString);
				using (RegistryKey sub = key.CreateSubKey(@"a\b"))
					sub.SetValue("deep", new[] { "x", "y" });
			}
			RegistryUtilities.RegKeyDump dump;
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
				dump = RegistryUtilities.DumpKey(key);
			// Removed before RestoreKey, so everything found afterwards comes from the dump alone.
			Registry.CurrentUser.DeleteSubKeyTree(path);

			RegistryUtilities.RestoreKey(dump).Close();
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
			{
				Assert.Equal("t", key.GetValue("text"));
				Assert.Equal(RegistryValueKind.DWord, key.GetValueKind("number"));
				Assert.Equal(7, key.GetValue("number"));
				Assert.Equal("%HOME%/data", key.GetValue("folder", null, RegistryValueOptions.DoNotExpandEnvironmentNames));
			}
			using (RegistryKey sub = Registry.CurrentUser.OpenSubKey(path + @"\a\b"))
				Assert.Equal(new[] { "x", "y" }, (string[])sub.GetValue("deep"));
		}

		[Fact]
		public void ErrorReporting_hides_the_report_dialog_and_shows_it_again()
		{
			const string path = @"SOFTWARE\Microsoft\Windows\Windows Error Reporting";
			// Created up front so the key exists to be written and reopened by the checks below.
			Registry.CurrentUser.CreateSubKey(path).Close();

			ErrorReporting.DisableErrorReporting(new List<string> { "InstHost.exe" });
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
				Assert.Equal(1, key.GetValue("DontShowUI"));

			ErrorReporting.EnableErrorReporting();
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
				Assert.Equal(0, key.GetValue("DontShowUI"));
		}
	}
}
