// Stand-in for the maker's hidden-string runtime (Bootstrapper): GetString gives the id as decimal text.
namespace Launcher
{
    public static class Bootstrapper
    {
        public static void Initialize()
        {
        }

        public static string GetString(int id)
        {
            return id.ToString();
        }
    }
}
