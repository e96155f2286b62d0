/*
 * Wraps a single shared WebServiceFunctions client and turns its text replies into booleans, sale
 * and hardware descriptions, license content and ErrCode values for the user-area operations. Most
 * calls treat the reply "OK" as success; otherwise they split it on ':' and convert the second
 * field to an ErrCode. Sale lists arrive as XML and are parsed into SaleDescription objects. Most
 * calls also store the login and password they were given, so that ReportBug can later send
 * reports under the most recent credentials. UserAreaLocalization.Localization must be assigned
 * before Instance is first read, because the static constructor passes its value to the client's
 * Init.
 */
using System;
using System.Collections.Generic;
using InstInterface;
using System.Reflection;
using System.Text;
using System.Xml;
using SupportLib;
using System.Globalization;

namespace SupportLib
{
    /// <summary>
    /// Singleton: the only instance is created in the static constructor and handed out through
    /// Instance, while the protected constructor leaves room for subclasses.
    /// </summary>
    public class UserAreaFunctions
    {
        private static UserAreaFunctions _instance;

        private readonly WebServiceFunctions _webServiceFunctions;
        public string NameOfUsing { get { return _webServiceFunctions.NameOfUsing; } set { _webServiceFunctions.NameOfUsing = value; } }
        /// <summary>
        /// Reports false both when the client is missing and when the client says it is not
        /// initialized.
        /// </summary>
        public bool Initialized { get { return _webServiceFunctions != null && _webServiceFunctions.Initialized; } }

        /// <summary>
        /// Credentials from the latest call that stores them, used only by ReportBug; they stay
        /// null until such a call has run.
        /// </summary>
        private string m_login;
		private string m_password;

		/// <summary>
		/// Reads UserAreaLocalization.Localization as it stands at this moment, so a later change
		/// to it does not reach the client.
		/// </summary>
		protected UserAreaFunctions()
		{
            _webServiceFunctions = new WebServiceFunctions();
            _webServiceFunctions.Init(UserAreaLocalization.Localization);
		}
		/// <summary>
		/// Runs once, on the first use of any static member of this class, so this is the point
		/// where the localization value is captured.
		/// </summary>
		static UserAreaFunctions()
		{
			_instance = new UserAreaFunctions();
		}

		public static UserAreaFunctions Instance
		{
            get
            {
                return _instance;
            }
		}

		/// <summary>
		/// Returns true only for the exact reply "OK". A reply such as "A:B" gives false with
		/// ToErrCode("B"), and a reply with no colon gives false while errCode stays None.
		/// </summary>
		public bool IsUserExists(string login, string password, out ErrCode errCode)
		{
			m_login = login;
			m_password = password;
			string responce = _webServiceFunctions.IsUserExists(login, password);
			errCode = ErrCode.None;
			if (responce == "OK")
			{
				return true;
			}
			string[] data = responce.Split(':');
			if (data.Length > 1)
			{
				errCode = Utils.ToErrCode(data[1]);
			}
			return false;
		}

        /// <summary>
        /// Returns the raw reply to the caller. Only a reply that begins with "&lt;response" is
        /// searched for an error code, taken from the text between its first and second colons; any
        /// other reply leaves errCode as None.
        /// </summary>
        public string RegisterDemoUser(string login, string locale, string hash, out ErrCode errCode)
        {
            string responce = _webServiceFunctions.RegisterDemoUser(login, locale, hash);
            errCode = ErrCode.None;
            if (responce.StartsWith("<response"))
            {
                string[] data = responce.Split(':');
                if (data.Length > 1)
                {
                    errCode = Utils.ToErrCode(data[1]);
                }
            }
            return responce;
        }

        /// <summary>
        /// Returns null rather than an empty list on every failure: a non-None status, a reply with
        /// no items (NoSuchProduct), or any exception during parsing, such as a missing node or a
        /// bad number (ErrorRequest). The exception path also calls ReportBug, which uses the
        /// credentials just stored.
        /// </summary>
        public List<SaleDescription> GetSalesForUser(string login, string password, ProductDescription product, out ErrCode errCode)
        {
            m_login = login;
            m_password = password;
            var sales = new List<SaleDescription>();
            errCode = ErrCode.None;
            // The version of the assembly that contains this code is sent along with the product's
            // own version.
            var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            string xmlString = _webServiceFunctions.GetSaleForUser(login, password, product.TypeID, product.Locale, product.Version, version);

            try
            {
                // Encodes the reply with the system default code page and then decodes those bytes
                // as UTF-8.
                var encoding = Encoding.Default;
                var buffer = encoding.GetBytes(xmlString);
                xmlString = Encoding.UTF8.GetString(buffer);

                // Leading text before the first '<' is dropped; an index of 0 (already starts with
                // '<') or -1 (no '<' at all) leaves the string as it is.
                var startTag = xmlString.IndexOf('<');
                if (startTag > 0)
                    xmlString = xmlString.Substring(startTag, xmlString.Length - startTag);

                Logger.Write("xmlString:" + xmlString);
                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xmlString);
                var responseNode = xmlDoc.SelectSingleNode("response");
                var statusStr = responseNode.Attributes["status"].Value;
                // Replace removes every '-', so a status such as "-3" becomes "3" before it is
                // converted.
                if (statusStr.StartsWith("-"))
                {
                    statusStr = statusStr.Replace("-", "");
                }
                errCode = Utils.ToErrCode(statusStr);
                if (errCode != ErrCode.None)
                {
                    return null;
                }
                var list = xmlDoc.SelectNodes("response/item");
                if (list == null || list.Count == 0)
                {
                    errCode = ErrCode.NoSuchProduct;
                    return null;
                }
                // Dates are parsed with en-US rules, so the result does not depend on the
                // machine's culture.
                var defCulture = CultureInfo.CreateSpecificCulture("en-US");
                foreach (XmlElement item in list)
                {
                    var sale = new SaleDescription();
                    sale.Id = item.SelectSingleNode("saleid").InnerText;
                    sale.ProductPackName = item.SelectSingleNode("productpackname").InnerText;
                    sale.SaleDate = DateTime.Parse(item.SelectSingleNode("saledate").InnerText, defCulture);
                    sale.HardwareLimit = Int32.Parse(item.SelectSingleNode("hardwarelimit").InnerText);
                    sale.ActivatedLimit = Int32.Parse(item.SelectSingleNode("activatedlimit").InnerText);
                    sale.CountOfAvailableRemovals = Int32.Parse(item.SelectSingleNode("countofremovals").InnerText);
                    // The indexer returns the first child element with this name, or null when
                    // there is none; every child of it is then cast to XmlElement.
                    var hardwares = item["hardwarelist"];
                    if (hardwares != null && hardwares.ChildNodes.Count > 0)
                    {
                        foreach (XmlElement hardwareNode in hardwares.ChildNodes)
                        {
                            var hw = new HardwareDescription();
                            hw.Id = hardwareNode.Attributes["id"].Value;
                            hw.Name = hardwareNode.Attributes["name"].Value;
                            hw.UsageDate = DateTime.Parse(hardwareNode.Attributes["usagedate"].Value, defCulture);
                            hw.IsActivated = Boolean.Parse(hardwareNode.Attributes["isactivated"].Value);
                            sale.HardwareList.Add(hw);
                        }
                    }
                    sales.Add(sale);
                }
                return sales;
            }
			catch (Exception ex)
			{
                errCode = ErrCode.ErrorRequest;
                Logger.WriteE("Ошибка при разборе ответа запроса GetSalesForUser  "+ex);
                ReportBug("Ошибка при разборе ответа запроса GetSalesForUser  " + ex.Message + ":" + ex.StackTrace);
				return null;
			}
        }

        /// <summary>
        /// Sends the same request and reads the reply the same way as GetSalesForUser, but with no
        /// status check and no try/catch, so parse errors reach the caller. Items without a saleid
        /// are skipped, and a reply with no items yields an empty list. Credentials are not stored.
        /// </summary>
        public List<string> GetSaleIdsForUser(string login, string password, string productTypeId, string locale, string version)
        {
            var saleIds = new List<string>();
            var appVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            var sales = _webServiceFunctions.GetSaleForUser(login, password, productTypeId, locale, version, appVersion);
            var encoding = Encoding.Default;
            var buffer = encoding.GetBytes(sales);
            sales = Encoding.UTF8.GetString(buffer);
            var startTag = sales.IndexOf('<');
            if (startTag > 0)
                sales = sales.Substring(startTag, sales.Length - startTag);
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sales);
            var list = xmlDoc.SelectNodes("response/item");
            if (list == null)
                return saleIds;
            foreach (XmlElement item in list)
            {
                var node = item.SelectSingleNode("saleid");
                if (node == null)
                    continue;
                saleIds.Add(node.InnerText);
            }
            return saleIds;
        }

        /// <summary>
        /// The reply "OK:&lt;id&gt;" yields a description holding that id and the file content that
        /// was sent. A reply with no colon gives ErrorResponseFormat; any other first field gives
        /// the error code from the second field.
        /// </summary>
        public HardwareDescription GetHardware(string login, string password, SaleDescription sale, 
                                               string base64HardwareIdFile, out ErrCode errCode)
        {
            m_login = login; m_password = password;
            var responce = _webServiceFunctions.GetHardwareId(login, password, sale.Id, base64HardwareIdFile, "");
            errCode = ErrCode.None;
            var data = responce.Split(':');
            if (data.Length == 1)
            {
                errCode = ErrCode.ErrorResponseFormat;
                return null;
            }
            // Если это данные
            if (data[0] == "OK")
            {
                return new HardwareDescription {Id = data[1], Base64FileContent = base64HardwareIdFile};
            }
            // Ошибка с сервера
            errCode = Utils.ToErrCode(data[1]);
            return null;
        }

        /// <summary>
        /// Same reply handling as GetHardware, but the returned description carries only the Id.
        /// </summary>
        public HardwareDescription AddHardware(string login, string password, SaleDescription sale, string base64HardwareIdFile, string computerName, out ErrCode errCode)
        {
            m_login = login; m_password = password;
            var responce = _webServiceFunctions.AddHardware(login, password, sale.Id, base64HardwareIdFile, computerName);
            errCode = ErrCode.None;
            var data = responce.Split(':');
            if (data.Length == 1)
            {
                errCode = ErrCode.ErrorResponseFormat;
                return null;
            }
            // Если это данные
            if (data[0] == "OK")
            {
                return new HardwareDescription {Id = data[1]};
            }
            // Ошибка с сервера
            errCode = Utils.ToErrCode(data[1]);
            return null;
        }

        /// <summary>
        /// Same "OK" or "x:code" convention as IsUserExists; the sale and hardware are identified
        /// to the service only by their Id values.
        /// </summary>
        public bool RemoveHardware(string login, string password, SaleDescription sale, HardwareDescription hardware, out ErrCode errCode)
        {
            m_login = login; m_password = password;
            var s2 = _webServiceFunctions.RemoveHardware(login, password, sale.Id,  hardware.Id);
            errCode = ErrCode.None;
            if (s2 == "OK")
            {
                return true;
            }
            var data = s2.Split(':');
            if (data.Length > 1)
            {
                errCode = Utils.ToErrCode(data[1]);
            }
            return false;
        }

        /// <summary>
        /// Same reply convention as RemoveHardware; status is sent as given to the service.
        /// </summary>
        public bool SetHardwareActivateStatus(string login, string password, SaleDescription sale, HardwareDescription hardware, bool status, out ErrCode errCode)
        {
            m_login = login; m_password = password;
            var responce = _webServiceFunctions.SetHardwareActivateStatus(login, password, sale.Id, hardware.Id, status);
            errCode = ErrCode.None;
            if (responce == "OK")
            {
                return true;
            }
            var data = responce.Split(':');
            if (data.Length > 1)
            {
                errCode = Utils.ToErrCode(data[1]);
            }
            return false;
        }

        /// <summary>
        /// Any reply that does not begin with "&lt;response" is taken as Base64 license content,
        /// and Convert.FromBase64String throws FormatException if it is not valid Base64. An error
        /// reply yields null with the code from its second colon field, or None when it has no
        /// colon.
        /// </summary>
        public License DownloadLiscenseFiles(string login, string password, string productVersion, SaleDescription sale, HardwareDescription hardware, out ErrCode errCode)
        {
            m_login = login; m_password = password;
            var resp = _webServiceFunctions.DownloadLiscenseFiles(login, password, sale.Id, productVersion, hardware.Id);
            errCode = ErrCode.None;
            if (resp.StartsWith("<response") == false)
            {
                return new License {Content = Convert.FromBase64String(resp)};
            }
            var data = resp.Split(':');
            if (data.Length > 1)
            {
                errCode = Utils.ToErrCode(data[1]);
            }
            return null;
        }

        /// <summary>
        /// Same "OK" or "x:code" convention as IsUserExists.
        /// </summary>
        public bool AddDemoSale(string login, string pass, string locale, string productTypeId, out ErrCode errCode)
        {
        	m_login = login; m_password = pass;
            var sResponce = _webServiceFunctions.AddDemoSale(login, pass, locale, productTypeId);
            errCode = ErrCode.None;
            if (sResponce == "OK")
			{
				return true;
			}
			var data = sResponce.Split(':');
			if (data.Length > 1)
			{
				errCode = Utils.ToErrCode(data[1]);
			}
            return false;
        }

        /// <summary>
        /// Passes the reply through unchanged and does not store the credentials.
        /// </summary>
        public string GetProxifierLicenseKey(string login, string pass, SaleDescription sale)
        {
            return _webServiceFunctions.GetProxifierLicenseKey(login, pass, sale);
        }

        /// <summary>
        /// Sends m_login and m_password, which may belong to an earlier user or still be null.
        /// </summary>
        public void ReportBug(string message)
        {
            _webServiceFunctions.ReportBug(m_login, m_password, message);
        }

        /// <summary>
        /// A separate type, so assigning Localization does not run the outer class's static
        /// constructor; set it before the first read of Instance.
        /// </summary>
        public static class UserAreaLocalization
        {
            public static string Localization { get; set; }
        }
    }
}
