// Stands in for the obfuscator runtime of the host: the constructor hook (does nothing).
namespace InstHost
{
	internal partial class SplashScreen
	{
		private static void IScnVgVVMxfJBF0awo6(object instance)
		{
		}
	}
}

namespace RuntimeProtection
{
	internal partial class RuntimeGuard
	{
		private static void Initialize(object instance)
		{
		}
	}
}
