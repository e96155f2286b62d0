namespace SupportLib.SaleOperations
{
	public class RemoveHardwareSaleOperation : ISaleOperation
	{
		public User User { get; set; }
		public SaleDescription Sale { get; set; }
		/// <summary>
		/// The machine taken off the sale to make room for this one.
		/// </summary>
		public ResultValue< HardwareDescription > HardwareValue { get; set; }

		/// <summary>
		/// A removal uses up one of the sale's limited removals, so it costs more than any other step.
		/// </summary>
		public int  Cost      { get { return 100; } }
		public ErrCode ErrorCode { get; private set; }

		public bool Do()
		{
			ErrCode errorCode;
			var ret = UserAreaFunctions.Instance.RemoveHardware( User.Login, User.PasswordHash, Sale, HardwareValue.Value, out errorCode );
			ErrorCode = errorCode;
			return ret;
		}

		public override string ToString()
		{
			return string.Format( Resource.RemoveHardwareDescription, HardwareValue != null ? HardwareValue.ToString() : "" );
		}
	}
}
