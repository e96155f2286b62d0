using System;

namespace SupportLib
{
	/// <summary>
	/// A machine registered for a sale. Two descriptions are the same machine when their ids match.
	/// </summary>
	public class HardwareDescription
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public DateTime UsageDate { get; set; }
		public bool IsActivated { get; set; }
		public string Base64FileContent { get; set; }

		public override bool Equals(object obj)
		{
			var other = obj as HardwareDescription;
			return other != null && other.Id == Id;
		}

		public override int GetHashCode()
		{
			return Id != null ? Id.GetHashCode() : 0;
		}

		public override string ToString()
		{
			return Name ?? Id ?? "";
		}
	}
}
