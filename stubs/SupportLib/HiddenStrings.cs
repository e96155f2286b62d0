// Stands in for the obfuscator's hidden-string runtimes used by SupportLib and the host: each returns the id as decimal text.
namespace Q5syj98qjGwvs2yANs
{
	public static class WUaftGTUlt46sJERFj
	{
		public static string dCqW0GhO6j(int id)
		{
			return id.ToString();
		}
	}
}

public static class AccessRight
{
	public static string GetString(int id)
	{
		return id.ToString();
	}
}

namespace Localization
{
	public static class KeyValueDictionary
	{
		public static string GetString(int id)
		{
			return id.ToString();
		}
	}
}
