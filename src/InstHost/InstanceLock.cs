using System;
using System.IO;
using System.Threading;

namespace InstHost
{
	/// <summary>
	/// Lets one starting instance through at a time: a second one waits in the constructor until
	/// the first disposes its lock. The lock is a file in the temp folder held open without sharing
	/// and locked, so it holds across processes on Windows and under Mono alike.
	/// </summary>
	public class InstanceLock : IDisposable
	{
		private FileStream _lockFile;

		public InstanceLock(string name)
		{
			string path = Path.Combine(Path.GetTempPath(), name + ".lock");
			while (true)
			{
				try
				{
					_lockFile = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
					_lockFile.Lock(0, 1);
					return;
				}
				catch (IOException)
				{
					Dispose();
					Thread.Sleep(100);
				}
			}
		}

		public void Dispose()
		{
			if (_lockFile != null)
			{
				_lockFile.Dispose();
				_lockFile = null;
			}
		}
	}
}
