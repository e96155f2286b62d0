/*
 * Mutable holder that lets a value be filled in after construction.
 */
namespace SupportLib.SaleOperations
{
	public class ResultValue<T>
	{
		public T Value { get; set; }

		public ResultValue() {}

		public ResultValue( T value )
		{
			Value = value;
		}

		public override string ToString()
		{
			var value = Value;
			// Default values, such as null or zero, print as an empty string.
			return !Equals( value, default( T ) ) ? value.ToString() : "";
		}
	}
}
