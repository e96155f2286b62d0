/*
 * Holds the fixed strings of the user-area client: three server addresses read from appSettings
 * when the class is first used, and compile-time constants for everything else. Most calls have a
 * group of constants sharing a prefix: _name for the call's label, _arg to append the endpoint to
 * a server base, a body format with numbered placeholders, a _default reply in the
 * "<response>:Name" error form, and an _exception log format. Nothing here sends requests or
 * changes after start-up.
 */
using System.Configuration;

namespace SupportLib
{
	/// <summary>
	/// Strings of the user-area client: the server addresses (read from the program's .config,
	/// appSettings UserAreaServer1..3), the URL formats and form bodies of each call, and log texts.
	/// Every call is a POST of a url-encoded form to string.Format(X_arg, server address); the reply
	/// is an XML document whose root element (bodyNode) holds the payload. Replies starting with
	/// serverErrorPrefix are errors in clear text ("&lt;response&gt;:ErrName").
	/// </summary>
	internal static class Resources
	{
		// Server addresses: the first two are base URLs ending with '/', the third a host[:port]
		// wrapped by httpUrlTemplate.
		internal static readonly string uri_name1 = ConfigurationManager.AppSettings["UserAreaServer1"];
		/// <summary>
		/// Read once by the static initializer. A missing key gives null, and string.Format turns a
		/// null argument into an empty string, so IsUserExists_arg would yield just "IsUserExists".
		/// </summary>
		internal static readonly string uri_name2 = ConfigurationManager.AppSettings["UserAreaServer2"];
		internal static readonly string uri_name3 = ConfigurationManager.AppSettings["UserAreaServer3"];
		internal const string httpUrlTemplate = "http://{0}/";

		internal const string locale_ru = "ru";
		internal const string locale_en = "en";
		internal const string locale_cn = "cn";

		/// <summary>
		/// The bodies below join key=value pairs with '&amp;', so values put into them have to be
		/// url-encoded, or an '&amp;' inside a password would split the field in two.
		/// </summary>
		internal const string ContentType_ForPostRequest = "application/x-www-form-urlencoded";
		internal const string postMethod = "POST";
		internal const string bodyNode = "string";
		/// <summary>
		/// Matching is on the prefix only. CannotConnectWithServer_result and every _default value
		/// except GetProxifierLicenseKey_default begin with it, so all of them read as server
		/// errors.
		/// </summary>
		internal const string serverErrorPrefix = "<response";
		internal const string ok_ = "OK";
		/// <summary>Public key of the user-area server; request fields are also encrypted for it.</summary>
		internal const string UserNameCryptKey = "<RSAKeyValue><Modulus>iMKWtlsqygIjjrH8pH/948ygOVXDdZC3tN5DOk2DCUxDXGaGwjQ5f4mvmMQ7Jf8dAVuimvH2+HK6xAKbj2qSEBlwFCPgMryROpxibqVupZMchxwwAVYunxYdx64XR7b1tyBcdNvJGUX/3Q9gjDCY0C17znaFnF+v/tZwJvUA29jvcw9JBBQxA62R+SXddi8YDWzR5gQzDi7el6x3oyS/O7wpYPhaxs9WAHVcvFyw6bqnvVxTLxI3tDtYiB+JBTFrs5e6+SwZAcAMiyEG3v3Qu4582oTd/psvJm4JKZBX4esNps18QIBiWkqturhjQ3M+q6XNxY0gdqZw5H3M81oJQQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

		/// <summary>
		/// Each _arg appends the endpoint to a base ending in '/': base B gives "B/IsUserExists".
		/// Each _exception format takes two arguments and puts them on separate lines.
		/// </summary>
		internal const string IsUserExists_name = "IsUserExists";
		internal const string IsUserExists_arg = "{0}IsUserExists";
		internal const string IsUserExists_templ = "login={0}&password={1}";
		internal const string IsUserExists_exception = "IsUserExists failed: {0}\n{1}";

		/// <summary>
		/// RegisterDemoUser has no _name or _exception constant. Of the two connection texts next
		/// to it, the first is plain text and the second is a reply in the server-error form.
		/// </summary>
		internal const string RegisterDemoUser_arg = "{0}RegisterDemoUser";
		internal const string RegisterDemoUser_templ = "email={0}&locale={1}&hash={2}";
		internal const string RegisterDemoUser_default = "<response>:ErrorRequest";
		internal const string StrCannotConnectWithServer = "Unable to connect to the remote server";
		internal const string CannotConnectWithServer_result = "<response>:CannotConnectWithServer";

		internal const string GetSaleForUser_name = "GetSaleForUser";
		internal const string GetSaleForUser_arg = "{0}GetSaleForUser";
		/// <summary>
		/// Seven placeholders, {0} to {6}. string.Format throws FormatException if it gets fewer
		/// than seven arguments.
		/// </summary>
		internal const string GetSaleForUser_templ = "login={0}&password={1}&productTypeId={2}&locale={3}&version={4}&supportLibVersion={5}&encrData={6}";
		internal const string GetSaleForUser_default = "<response>:ErrorRequest";
		internal const string GetSaleForUser_exception = "GetSaleForUser failed: {0}\n{1}";

		internal const string AddHardware_name = "AddHardware";
		internal const string AddHardware_arg = "{0}AddHardware";
		/// <summary>
		/// Six placeholders here, and five in the two templates that follow. The argument count at
		/// each call has to match its template.
		/// </summary>
		internal const string AddHardware_templ = "login={0}&password={1}&saleId={2}&hardwareFile={3}&computerName={4}&encrData={5}";
		internal const string AddHardware_default = "<response>:ErrorRequest";
		internal const string AddHardware_exception = "AddHardware failed: {0}\n{1}";

		internal const string GetHardwareId_name = "GetHardwareId";
		internal const string GetHardwareId_arg = "{0}GetHardwareId";
		internal const string GetHardwareId_templ = "login={0}&password={1}&saleId={2}&hardwareFile={3}&encrData={4}";
		internal const string GetHardwareId_default = "<response>:ErrorRequest";
		internal const string GetHardwareId_exception = "GetHardwareId failed: {0}\n{1}";

		internal const string RemoveHardware_name = "RemoveHardware";
		internal const string RemoveHardware_Arg = "{0}RemoveHardware";
		internal const string RemoveHardware_templ = "login={0}&password={1}&saleId={2}&hardwareId={3}&encrData={4}";
		internal const string RemoveHardware_default = "<response>:ErrorRequest";
		internal const string RemoveHardware_exception = "RemoveHardware failed: {0}\n{1}";

		internal const string SetHardwareActivateStatus_name = "SetHardwareActivateStatus";
		internal const string SetHardwareActivateStatus_arg = "{0}SetHardwareActivateStatus";
		/// <summary>
		/// From here on, body formats are named after their fields in order. Placeholders are
		/// filled by position, so each name has to stay in step with its string.
		/// </summary>
		internal const string login_password_saleId_hardwareId_status_encrData = "login={0}&password={1}&saleId={2}&hardwareId={3}&status={4}&encrData={5}";
		internal const string SetHardwareActivateStatus_default = "<response>:ErrorRequest";
		internal const string SetHardwareActivateStatus_exception = "SetHardwareActivateStatus failed: {0}\n{1}";

		/// <summary>
		/// The endpoint name is taken from _arg, so changing the text of that string changes the
		/// URL called. Renaming the constant alone does not.
		/// </summary>
		internal const string DownloadLiscenseFiles_name = "DownloadLiscenseFiles";
		internal const string DownloadLiscenseFiles_arg = "{0}DownloadLiscenseFiles";
		internal const string login_password_saleId_hardwareId_encrVersion = "login={0}&password={1}&saleId={2}&hardwareId={3}&encrVersion={4}";
		internal const string DownloadLiscenseFiles_default = "<response>:ErrorRequest";
		internal const string DownloadLiscenseFiles_exception = "DownloadLiscenseFiles failed: {0}\n{1}";

		internal const string AddDemoSale_name = "AddDemoSale";
		internal const string AddDemoSale_arg = "{0}AddDemoSale";
		internal const string login_password_locale_productTypeId = "login={0}&password={1}&locale={2}&encrProductTypeId={3}";
		internal const string AddDemoSale_default = "<response>:ErrorRequest";
		internal const string AddDemoSale_exception = "AddDemoSale failed: {0}\n{1}";

		internal const string GetProxifierLicenseKey_name = "GetProxifierLicenseKey";
		internal const string GetProxifierLicenseKey_arg = "{0}GetProxifierLicenseKey";
		internal const string login_password_encrSaleId = "login={0}&password={1}&encrSaleId={2}";
		internal const string GetProxifierLicenseKey_default = "";
		internal const string GetProxifierLicenseKey_exception = "GetProxifierLicenseKey failed: {0}\n{1}";

		internal const string ErrorSignature = "The reply is not signed or cannot be decrypted";
		/// <summary>
		/// For example, ("AddHardware", "ErrName") gives "AddHardware: server error ErrName".
		/// </summary>
		internal const string serverErrorTemplate = "{0}: server error {1}";
		internal const string exceptionTemplate = "{0}\n{1}";
		/// <summary>
		/// These two strings are identical but separate, so editing one leaves the other as it is.
		/// </summary>
		internal const string exceptionWithStackTrace = "{0}\n{1}";
		internal const string undefinedLocale = "Undefined locale";
		internal const string noAvailableServers = "No user-area server is available";
		/// <summary>
		/// cantPingSite takes three arguments and cantConnectionToSite takes two. Passing too few
		/// throws FormatException.
		/// </summary>
		internal const string cantPingSite = "Cannot ping {0}: {1}\n{2}";
		internal const string getFastPingServer = "Looking for the fastest user-area server";
		internal const string serverRoundTripTime = "Server {0}: round trip {1} ms";
		internal const string ServerNameNotFound = "Server {0} does not answer ping";
		internal const string yourFastPingServer = "Fastest server: {0}";
		internal const string notAvailableServersPings = "No server answered ping";
		internal const string getFastPingServerComplete = "Fastest server search complete";
		internal const string cantGetFastPingServer = "Cannot find the fastest server: {0}\n{1}";
		internal const string cantConnectionToSite = "Cannot connect to {0}: {1}";

		/// <summary>
		/// ChildPathTemplate joins two parts with a single backslash: ("A", "B") gives "A\B". If
		/// the first part already ends in a backslash, the result contains a doubled one.
		/// </summary>
		internal const string MustReplaceSlash = @"\";
		internal const string ChildPathTemplate = @"{0}\{1}";
	}
}
