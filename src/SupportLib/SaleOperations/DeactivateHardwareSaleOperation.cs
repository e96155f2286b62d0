/*
 * Makes the same call as activation but passes false, so UserAreaFunctions marks the hardware in
 * HardwareValue as inactive for the sale, and keeps the reported error code.
 */
namespace SupportLib.SaleOperations
{
	public class DeactivateHardwareSaleOperation : ISaleOperation
	{
		public User                                  User { get; set; }
		public SaleDescription                       Sale { get; set; }
		public ResultValue< HardwareDescription > HardwareValue { get; set; }

		public int  Cost      { get { return 10; } }
		public ErrCode ErrorCode { get; private set; }

		public bool Do()
		{
			ErrCode errorCode;
			// HardwareValue is dereferenced here, so it must be set before Do.
			var ret = UserAreaFunctions.Instance.SetHardwareActivateStatus( User.Login, User.PasswordHash, Sale, HardwareValue.Value, false, out errorCode );
			ErrorCode = errorCode;
			return ret;
		}

		public override string ToString()
		{
			return string.Format( Resource.DeActivateHardwareDescription, HardwareValue != null ? HardwareValue.ToString() : "" );
		}
	}
}
