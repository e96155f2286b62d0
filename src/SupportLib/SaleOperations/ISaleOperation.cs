/*
 * Contract for a sale action run by Do, with its cost and error code.
 */
namespace SupportLib.SaleOperations {
	public interface ISaleOperation {
		User User { get; set; }
		SaleDescription Sale { get; set; }
		int Cost { get; }
		ErrCode ErrorCode { get; }
		bool Do();
	}
}
