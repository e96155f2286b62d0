namespace SupportLib
{
	/// <summary>
	/// Sign-in view of the demo flow: in login mode it signs in, otherwise the e-mail is registered
	/// as a demo user.
	/// </summary>
	public class DemoAuthorizationControl : AuthorizationControl
	{
		public bool IsLoginMode { get; set; }
	}
}
