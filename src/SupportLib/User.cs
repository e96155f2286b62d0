namespace SupportLib
{
	/// <summary>
	/// A user-area account as the client keeps it: the login and the Utils.HashString of the password.
	/// </summary>
	public class User
	{
		public string Login { get; set; }
		public string PasswordHash { get; set; }
	}
}
