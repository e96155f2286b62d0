/*
 * Records each installed file or folder as a value under a per-product current-user registry key
 * so that removal can find it, and deletes those values when the step is undone. Do and Undo build
 * the same key path from the product description, so both must see the same FileList.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace InstInterface.InstallerActions
{
	public class RegisterFilesAction : InstallerAction
	{
		/// <summary>
		/// The caller sets this before Do runs; if it is null, Do creates no Files key and writes
		/// nothing.
		/// </summary>
		private List<FileSystemInfo> fileList;

		public override string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return "Registering files for removal";
			}
		}

		public List<FileSystemInfo> FileList
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.fileList;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.fileList = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Do()
		{
			try
			{
				// With the manufacturer prefix added below, the full key becomes
				// HKCU\SOFTWARE\<Manufacturer>\SOFTWARE\<Locale>\<Name>\<Version>.
				string subkey = string.Format("SOFTWARE\\{0}\\{1}\\{2}", this.Product.ProductDescription.Locale, this.Product.ProductDescription.Name, this.Product.ProductDescription.Version);
				base.Processor.ReportProgress("Registering files for removal", base.StartPercent, true);
				// The key is opened writable under the current user and created if missing; any
				// failure below throws, so the step ends in the
				// catch and returns false.
				RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\" + this.Product.ProductDescription.Manufacturer + "\\" + subkey);
				using (registryKey)
				{
					if (this.FileList != null)
					{
						RegistryKey filesKey = registryKey.CreateSubKey("Files");
						using (filesKey)
						{
							foreach (FileSystemInfo fileSystemInfo in this.FileList)
							{
								// Each value is named by the full path and holds "Folder" or
								// "File", so a repeated path overwrites the same value.
								filesKey.SetValue(fileSystemInfo.FullName, (fileSystemInfo is DirectoryInfo) ? "Folder" : "File");
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Write("Error in " + this.Name + ": " + ex, Logger.MessageStatus.Error);
				base.Processor.InstallProcessError("In register files action, error -- " + ex.Message);
				return false;
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Undo()
		{
			try
			{
				string subkey = string.Format("SOFTWARE\\{0}\\{1}\\{2}", this.Product.ProductDescription.Locale, this.Product.ProductDescription.Name, this.Product.ProductDescription.Version);
				// If this key is missing or FileList is null, the loop below throws and the catch
				// only logs it, so Undo never fails its caller.
				RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\" + this.Product.ProductDescription.Manufacturer + "\\" + subkey + "\\Files", true);
				using (registryKey)
				{
					foreach (FileSystemInfo fileSystemInfo in this.FileList)
					{
						// Passing false lets an already absent value be skipped without throwing.
						registryKey.DeleteValue(fileSystemInfo.FullName, false);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Write("Error in " + this.Name + ": " + ex, Logger.MessageStatus.Error);
			}
			// This runs whether or not the deletions failed.
			base.Processor.ReportProgress("", base.StartPercent, true);
		}
	}
}
