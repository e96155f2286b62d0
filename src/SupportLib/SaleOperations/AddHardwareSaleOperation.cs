/*
 * Uploads a Base64 hardware file with a computer name under a sale through UserAreaFunctions; the
 * returned description goes into AddedHardware, and Do succeeds only when it is not null.
 */
using System;

namespace SupportLib.SaleOperations
{
	public class AddHardwareSaleOperation : ISaleOperation
	{
		public AddHardwareSaleOperation()
		{
			addedHardware = new ResultValue< HardwareDescription >();
		}

		/// <summary>
		/// Created once in the constructor and never replaced, so a caller can hold this reference
		/// before Do and read the added hardware from it afterwards.
		/// </summary>
		readonly ResultValue< HardwareDescription > addedHardware;
		public User                                 User               { get; set; }
		public SaleDescription                      Sale               { get; set; }
		public string                               Base64HardwareFile { get; set; }
		public string                               ComputerName       { get; set; }
		public ResultValue< HardwareDescription > AddedHardware
		{
			get { return addedHardware; }
		}

		public int      Cost      { get { return 50; } }
		public ErrCode  ErrorCode { get; private set; }

		public bool Do()
		{
			ErrCode errorCode;
			AddedHardware.Value = UserAreaFunctions.Instance.AddHardware( User.Login, User.PasswordHash, Sale, Base64HardwareFile, ComputerName, out errorCode );
			ErrorCode           = errorCode;
			return AddedHardware.Value != null;
		}

		public override string ToString()
		{
			return String.Format( Resource.AddHardwareDescription, ComputerName ?? "" );
		}
	}
}
