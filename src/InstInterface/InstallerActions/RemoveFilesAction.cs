using System;
using System.Collections.Generic;
using System.IO;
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
	/// Defines an installer action to remove a file from the disk
	/// </summary>
	public class RemoveFilesAction : InstallerAction
	{
	    #region Properties

		/// <summary>
		/// Gets the name of this action
		/// </summary>
		public override string Name
		{
			get { return "RemoveFilesAction"; }
		}	

		/// <summary>
		/// Gets or sets the list of paths to remove from the disk
		/// </summary>
		public List<FileSystemInfo> PathList { get; set; }

		#endregion

		/// <summary>
		/// Implementation of <see cref="InstallerAction.Do"/>
		/// </summary>
		public override bool  Do()
		{
			// With nothing to remove the step succeeds without reporting any progress.
			if( PathList == null || PathList.Count == 0 )
			{
				return true;
			}

			int curPercent = StartPercent;
			List<FileInfo> fileInfos = new List<FileInfo>( DotNet4Replacement.Linq.Cast<FileInfo>( PathList.FindAll( p => p is FileInfo ) ) );
			for( int i = 0; i < fileInfos.Count; ++i )
			{
				// A failed file delete is logged as a warning and does not stop the removal of the
				// rest.
				try
				{
					File.Delete( fileInfos[i].FullName );
				}
				catch( Exception ex )
				{
					Logger.Write( "The action " + Name + " has failed: " + ex, Logger.MessageStatus.Warning );
				}

				// Progress runs linearly from StartPercent to EndPercent over the files; with 5
				// files and 0..100, file index 2 gives 0 + 100*2/4 = 50. Math.Max keeps a single
				// file from dividing by zero.
				curPercent = StartPercent + ( (EndPercent - StartPercent) * i ) / Math.Max( 1, fileInfos.Count - 1 );

				Processor.ReportProgress( Strings.RemovingFileMessage + Path.GetFileName( fileInfos[i].Name ), curPercent, true );

			}

			List<DirectoryInfo> dirInfos = new List<DirectoryInfo>( DotNet4Replacement.Linq.Cast<DirectoryInfo>( PathList.FindAll( p => p is DirectoryInfo ) ) );
			// Sorts folders deepest first by path segment count, so a child is removed before its
			// parent and each parent is already empty when its turn comes.
			dirInfos.Sort( ( p1, p2 ) => p2.FullName.Split ( new string[] { "\\", "/", "%5c", "%2f"}, StringSplitOptions.RemoveEmptyEntries ).Length - p1.FullName.Split ( new string[] { "\\", "/", "%5c", "%2f"}, StringSplitOptions.RemoveEmptyEntries ).Length );

			for ( int i = 0; i < dirInfos.Count; ++i )
			{
				try
				{
					// Only empty folders are deleted; a folder still holding files throws, the
					// error is logged, and the loop moves on.
					Directory.Delete( dirInfos[i].FullName );
				}
				catch ( Exception ex )
				{
					Logger.Write( "The action " + Name + " has failed: " + ex, Logger.MessageStatus.Warning );
				}
			}

			Processor.ReportProgress( Strings.FilesRemovedMessage, EndPercent, true );

			return true;
		}

		/// <summary>
		/// Implementation of <see cref="InstallerAction.Undo"/>
		/// </summary>
		public override void  Undo()
		{
			// Deleted files are not kept, so they cannot be brought back.
			return; // nothing to do
		}
	}
}
