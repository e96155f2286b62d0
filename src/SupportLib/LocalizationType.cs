/*
 * Lists the languages a localization can target, with None as zero.
 */
namespace SupportLib {
	public enum LocalizationType {
		None = 0,
		Ru = 1,
		En = 2,
		Cn = 3
	}
}
