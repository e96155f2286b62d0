using System;
using System.Runtime.CompilerServices;
using Xunit;

// The tests share Mono's registry, the temp folder and one X display: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
	// net48 lacks the attribute by which the compiler makes a method run when the module loads.
	[AttributeUsage(AttributeTargets.Method)]
	internal sealed class ModuleInitializerAttribute : Attribute
	{
	}
}

namespace Tests
{
	internal static class TextSetUp
	{
		// libgdiplus sets up its text layout on its first use, and two threads doing that at once crash
		// or hang under Mono; a form, made here before any test, has it done on this one thread.
		[ModuleInitializer]
		internal static void SetUpText()
		{
			new System.Windows.Forms.Form().Dispose();
		}
	}
}
