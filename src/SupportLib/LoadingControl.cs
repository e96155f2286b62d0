namespace SupportLib
{
	/// <summary>
	/// The waiting view of the support page; StatusIcon tells what is being waited for.
	/// </summary>
	public class LoadingControl : DevExpress.XtraEditors.XtraUserControl
	{
		public enum IconEnum
		{
			Planet,
			Gears,
			Ok
		}

		public IconEnum StatusIcon { get; set; }
	}
}
