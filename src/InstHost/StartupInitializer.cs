using System;
using System.Reflection;
using InstInterface;

namespace InstHost
{
	public static class StartupInitializer
	{
		/// <summary>
		/// Loads every assembly the host references before any form is built, so a library that
		/// is neither beside the host nor carried in it is reported at start. Main attaches the
		/// AssemblyResolve handler first, so carried copies are unpacked here.
		/// </summary>
		public static void Initialize()
		{
			foreach (AssemblyName name in typeof(StartupInitializer).Assembly.GetReferencedAssemblies())
			{
				try
				{
					Assembly.Load(name);
				}
				catch (Exception ex)
				{
					Logger.Write("Не загружена библиотека " + name + ": " + ex.Message, Logger.MessageStatus.Error);
				}
			}
		}
	}
}
