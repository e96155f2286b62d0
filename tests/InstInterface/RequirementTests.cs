/*
 * Checks each requirement type by setting its properties, calling Define and reading IsAvailable,
 * BreakProccess, IsWarning or WarningText. Where the result depends on the machine, such as the OS
 * version or the running processes, the expectation is computed from the same machine. Keys
 * written under HKLM are removed in a finally block. DefineUntilAvailable repeats Define for the
 * checks that read the process list.
 */
using System;
using System.Diagnostics;
using System.IO;
using InstInterface.Requirements;
using Microsoft.Win32;
using Xunit;

namespace Tests.Installer
{
	/// <summary>
	/// Each requirement's Define on this machine.
	/// </summary>
	public class RequirementTests : IDisposable
	{
		private readonly Sandbox box = new Sandbox();

		public void Dispose()
		{
			box.Dispose();
		}

		/// <summary>
		/// On Mono a process that ends while the list is read makes Define log and keep its flags;
		/// a busy machine needs another try then.
		/// </summary>
		private static void DefineUntilAvailable(ProductRequirement requirement)
		{
			// Stops at the first available result or after five calls. A requirement that stays
			// unavailable therefore fails at the caller's assert rather than looping.
			for (int i = 0; i < 5 && !requirement.IsAvailable; i++)
				requirement.Define();
		}

		[Fact]
		public void AmountOfFreeMemory_breaks_only_when_the_temp_disk_lacks_the_space()
		{
			// A need of 1 is met by any disk with free space, while int.MaxValue is expected to
			// exceed it. The unmet case must also stop the process and carry a warning.
			AmountOfFreeMemoryRequirement enough = new AmountOfFreeMemoryRequirement { NeedFreeMemory = 1 };
			enough.Define();
			Assert.True(enough.IsAvailable);

			AmountOfFreeMemoryRequirement tooMuch = new AmountOfFreeMemoryRequirement { NeedFreeMemory = int.MaxValue };
			tooMuch.Define();
			Assert.False(tooMuch.IsAvailable);
			Assert.True(tooMuch.BreakProccess);
			Assert.NotNull(tooMuch.WarningText);
		}

		[Fact]
		public void BitGuardWarning_and_WMI_are_available_here()
		{
			BitGuardWarningRequirement bitGuard = new BitGuardWarningRequirement();
			DefineUntilAvailable(bitGuard);
			Assert.True(bitGuard.IsAvailable);
			Assert.False(bitGuard.IsWarning);

			WMIRequirement wmi = new WMIRequirement();
			wmi.Define();
			Assert.True(wmi.IsAvailable);
		}

		[Fact]
		public void RunningProcess_is_unavailable_while_a_process_of_that_name_runs()
		{
			// Upper-casing the test's own process name checks that the match ignores case, against
			// a process that is surely running.
			RunningProcessRequirement running = new RunningProcessRequirement { ProcessName = Process.GetCurrentProcess().ProcessName.ToUpperInvariant() };
			running.Define();
			Assert.False(running.IsAvailable);

			// The random manufacturer suffix gives a name that no running process has.
			RunningProcessRequirement absent = new RunningProcessRequirement { ProcessName = "NoSuchProcess" + box.Manufacturer };
			DefineUntilAvailable(absent);
			Assert.True(absent.IsAvailable);
		}

		[Fact]
		public void Redistributable_and_DotNetFramework_pass_with_NoAddSoftware_and_stop_when_their_installer_is_missing()
		{
			// With NoAddSoftware it passes even though the vcredist resource is missing. Without
			// it, the same missing resource makes it fail, break the run and leave no temp folder.
			RedistributableRequirement skipped = new RedistributableRequirement { Version = "2015", ResourceName = "vcredist2015x86", NoAddSoftware = true };
			skipped.Define();
			Assert.True(skipped.IsAvailable);

			RedistributableRequirement missing = new RedistributableRequirement { Version = "2015", ResourceName = "vcredist2015x86" };
			missing.Define();
			Assert.False(missing.IsAvailable);
			Assert.True(missing.BreakProccess);
			Assert.False(Directory.Exists(Path.Combine(Path.GetTempPath(), "RedistributableRequirements")));

			// v9.9 is a framework version no machine reports, so only NoAddSoftware can make it
			// pass.
			DotNetFrameworkRequirement dotNetSkipped = new DotNetFrameworkRequirement { VersionDotNet = "v9.9", ResourceName = "dotnet", NoAddSoftware = true };
			dotNetSkipped.Define();
			Assert.True(dotNetSkipped.IsAvailable);

			DotNetFrameworkRequirement dotNetMissing = new DotNetFrameworkRequirement { VersionDotNet = "v9.9", ResourceName = "dotnet" };
			dotNetMissing.Define();
			Assert.False(dotNetMissing.IsAvailable);
			Assert.False(Directory.Exists(Path.Combine(Path.GetTempPath(), "InstEng_softwares")));
		}

		[Fact]
		public void DotNetFramework_is_available_when_the_v4_release_number_shows_4_5()
		{
			const string setup = @"SOFTWARE\Microsoft\NET Framework Setup";
			// The Release value is written before Define reads it. The finally deletes the whole
			// setup tree even when an assert fails.
			using (RegistryKey full = Registry.LocalMachine.CreateSubKey(setup + @"\NDP\v4\Full"))
				full.SetValue("Release", 378389, RegistryValueKind.DWord);
			try
			{
				DotNetFrameworkRequirement dotNet = new DotNetFrameworkRequirement { VersionDotNet = ".NET Framework 4.5", ResourceName = "dotnet" };
				dotNet.Define();
				Assert.True(dotNet.IsAvailable);
				// The same release value must not also be listed as 4.5.2.
				Assert.DoesNotContain(".NET Framework 4.5.2", dotNet.GetAllDotNetVersions());
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(setup);
			}
		}

		[Fact]
		public void MinOSVersion_and_WindowsXP_compare_with_the_running_system()
		{
			MinOSVersionRequirement minimum = new MinOSVersionRequirement { Version = MinOSVersionRequirement.OSNamesEnum.WindowsXP, ServicePack = 0 };
			minimum.Define();
			// The XP minimum is compared with version 5.1 of the running system, so the assert
			// holds on any OS. Name spells out the enum value.
			Assert.Equal(Environment.OSVersion.Version >= new Version(5, 1, 0, 0), minimum.IsAvailable);
			Assert.Equal("Minimal OS Version: Windows XP or above", minimum.Name);

			WindowsXPRequirement xp = new WindowsXPRequirement { MinVersion = "Windows 7" };
			xp.Define();
			// WindowsXPRequirement is expected to be available off major version 5 and to break
			// the run on it.
			Assert.Equal(Environment.OSVersion.Version.Major != 5, xp.IsAvailable);
			Assert.Equal(Environment.OSVersion.Version.Major == 5, xp.BreakProccess);
		}
	}
}
