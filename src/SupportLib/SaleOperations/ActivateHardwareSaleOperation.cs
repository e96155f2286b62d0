/*
 * Asks UserAreaFunctions to mark the hardware in HardwareValue as active for the sale, using the
 * user's login and password hash, and keeps the reported error code.
 */
namespace SupportLib.SaleOperations
{
	public class ActivateHardwareSaleOperation : ISaleOperation
	{
		public User User { get; set; }
		public SaleDescription Sale { get; set; }
		public ResultValue< HardwareDescription > HardwareValue { get; set; }

		public int  Cost      { get { return 10; } }
		public ErrCode ErrorCode { get; private set; }

		public bool Do()
		{
			ErrCode errorCode;
			// HardwareValue and User are dereferenced here, so both must be set before Do.
			var ret = UserAreaFunctions.Instance.SetHardwareActivateStatus( User.Login, User.PasswordHash, Sale, HardwareValue.Value, true, out errorCode );
			ErrorCode = errorCode;
			return ret;
		}

		public override string ToString()
		{
			return string.Format( Resource.ActivateHardwareDescription, HardwareValue != null ? HardwareValue.ToString() : "" );
		}
	}
}
