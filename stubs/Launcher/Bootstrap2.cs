// Stand-in for the maker's protection runtime start (Bootstrap2): nothing to set up here.
namespace Launcher
{
    public static class Bootstrap2
    {
        public static void Initialize()
        {
        }
    }
}
