// Stands in for the obfuscator runtime of InstInterface: the hidden-string lookup (returns the id as decimal text) and the constructor hooks (do nothing).
namespace NTgxSMRhq8kn64xuMm
{
    internal static class q4TDrPJwev57jicEIq
    {
        internal static string gKsqRrvoht(int id)
        {
            return id.ToString();
        }
    }
}

namespace InstInterface
{
    public partial class ProductDescription
    {
        private static void M8cwhvAMLSimZT2sgFX(object instance)
        {
        }
    }

    public partial class ProductShortcut
    {
        private static void YuaJxxAOgJB97oCCurs(object instance)
        {
        }
    }

    public partial class RunAfterProcessDesc
    {
        private static void wljyb8AaRmAJygfxqwZ(object instance)
        {
        }
    }
}
