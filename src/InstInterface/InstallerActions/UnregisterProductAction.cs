using System;
using System.Collections.Generic;
using InstInterface;
using InstInterface.InstResources;
using System.Management;
using System.Xml.Serialization;
using System.Xml.XPath;
using Microsoft.Win32;
using ICSharpCode.SharpZipLib.Zip;
using InstInterface;

namespace InstInterface.InstallerActions
{
	/// <summary>
	/// Defines an installer action that uninstalls a product from the machine
	/// </summary>
	public class UnregisterProductAction : InstallerAction
	{
	    #region Properties

		/// <summary>
		/// Gets the name of this action
		/// </summary>
		public override string Name
		{
			get { return "UnregisterProductAction"; }
		}

		/// <summary>
		/// Gets or sets the updated version of the product
		/// </summary>
		public ProductDescription Updated { get; set; }

		#endregion

		#region Full Implementations

		/// <summary>
		/// Implementation of <see cref="InstallerAction.Do"/>
		/// </summary>
		public override bool  Do()
		{
			var updated = Updated ?? Product.ProductDescription;

			// Old-style installs use the bare product name for both keys; newer ones include
			// locale and version in the key path.
			string uninstallKey = updated.OldInstallStyle ? updated.Name : String.Format( @"Products\{0}_{1}_{2}", updated.Name, updated.Locale, updated.Version );
			string productKey = updated.OldInstallStyle ? updated.Name : String.Format( @"Software\{0}\{1}\{2}", updated.Locale, updated.Name, updated.Version );

			// Only the dumps from the latest Do are kept, so Undo restores just what this run
			// removed.
			this.m_RestoreRegData.Clear( );

			try
			{
                using( RegistryKey key = Registry.CurrentUser.OpenSubKey( @"Software\" + updated.Manufacturer, true ) )
                {
                    // The whole manufacturer key is dumped before the product subtree is deleted
                    // so Undo can rebuild it. A missing key or subtree leaves nothing to delete, and
                    // the uninstall entry below is still removed.
                    if( key != null )
                    {
                        this.m_RestoreRegData.Add( RegistryUtilities.DumpKey( key ) );
                        key.DeleteSubKeyTree( productKey, false );
                    }
                }
                using( RegistryKey uninstallRootKey = Registry.CurrentUser.OpenSubKey( ProductProfile.UninstallerParentRoot, true ) )
                {
                    this.m_RestoreRegData.Add( RegistryUtilities.DumpKey( uninstallRootKey ) );
                    // DeleteSubKey throws if the uninstall key has subkeys; like any failure here
                    // it is logged, not returned.
                    uninstallRootKey.DeleteSubKey( uninstallKey );
				}
			}
			catch( Exception ex )
			{
				Logger.Write( "The action " + this.Name + " has failed: " + ex, Logger.MessageStatus.Warning );
			}

			this.Processor.ReportProgress( "UnregisterProductAction", this.StartPercent, true );
			// Failures never fail the uninstall; this step always reports success.
			return true;
		}

		private List<RegistryUtilities.RegKeyDump> m_RestoreRegData = new List<RegistryUtilities.RegKeyDump>();
		/// <summary>
		/// Implementation of <see cref="InstallerAction.Undo"/>
		/// </summary>
		public override void  Undo()
		{
			// One failed restore stops the remaining dumps from being restored.
			try
			{
				foreach( RegistryUtilities.RegKeyDump keyDump in m_RestoreRegData )
					RegistryUtilities.RestoreKey( keyDump );
			}
			catch( Exception ex )
			{
				Logger.Write( "The action " + this.Name + " has failed: " + ex, Logger.MessageStatus.Warning );
			}
		}

		#endregion
	}
}
