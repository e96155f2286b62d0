/*
 * Holds the fixed texts the sale picker logs when automatic selection fails and shows after it
 * succeeds.
 */
namespace SupportLib.Localization
{
	/// <summary>
	/// Texts of SelectSaleControl.
	/// </summary>
	public static class SelectSaleControl
	{
		public const string ProcessRequestError = "Cannot select a licence automatically: {0}";
		public const string AutoLicenseSwitchedOn = "The cheapest licence option has been selected. Press Select to use it.";
	}
}
