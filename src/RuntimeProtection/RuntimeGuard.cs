/*
 * Partial guard type: constructing an instance passes it to Initialize, and Start is an empty
 * static hook kept from inlining.
 */
using System.Runtime.CompilerServices;

namespace RuntimeProtection
{
    internal partial class RuntimeGuard
    {
        private static bool started;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Start()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RuntimeGuard()
        {
            Initialize(this);
        }
    }
}
