namespace SupportLib.SaleOperations
{
	/// <summary>
	/// Descriptions of the sale operations, written to the log before each runs; {0} is the machine.
	/// </summary>
	internal static class Resource
	{
		internal const string AddHardwareDescription = "Add hardware {0}";
		internal const string RemoveHardwareDescription = "Remove hardware {0}";
		internal const string ActivateHardwareDescription = "Activate hardware {0}";
		internal const string DeActivateHardwareDescription = "Deactivate hardware {0}";
	}
}
