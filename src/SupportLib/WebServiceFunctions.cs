/*
 * Picks one reachable server and then talks to it with form-encoded POST requests, unpacking the
 * XML replies. Init must run first. It parses the locale and pings every configured server to find
 * the fastest. It then orders the servers by locale and probes them over HTTP until one answers
 * 200, storing it in AvailableUrl, and only after that builds the RsaUniPacker held in rs. Each
 * request method URL-encodes its fields into a resource template, often adding a value encrypted
 * with rs, and posts it to AvailableUrl through GetServerResponse. It returns the server's error
 * text as is, decrypts and checks the signature of anything else, and falls back to a per-method
 * default string whenever any step throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Web;
using System.Xml;
using InstInterface;
using InstUniPacker;

namespace SupportLib
{
    public class WebServiceFunctions
    {
        /// <summary>
        /// Built only at the end of a successful Init, so a request method that calls
        /// rs.EncryptData before that hits a NullReferenceException inside its own try and returns
        /// its default string.
        /// </summary>
        private RsaUniPacker rs;
        public string NameOfUsing;
        /// <summary>
        /// Fixed at construction and never changed afterwards; both the ping step and the locale
        /// ordering read it.
        /// </summary>
        private readonly List<string> serverAdresses;

        /// <summary>
        /// Set by Init from its argument; None makes Init fail before any server is contacted.
        /// </summary>
        public LocalizationType Localization { get; private set; }

        /// <summary>
        /// Base address put into each method's "_arg" URL template through string.Format. Holds the
        /// raw list entry even for the third server, whose probe used a reformatted URL.
        /// </summary>
        public string AvailableUrl { get; set; }

        public WebServiceFunctions()
        {
            // Order matters: Init's ping step removes the second entry whenever the first answers,
            // and OrderServersByLocale treats the third entry as reachable only through the
            // locale-preferred slot.
            serverAdresses = new List<string> { Resources.uri_name1, Resources.uri_name2, Resources.uri_name3 };
        }

        /// <summary>
        /// Any failure lands in the single catch, is logged, and leaves Initialized false: a null
        /// locale, an unknown locale, no reachable server, or a key generation error. Because the
        /// catch swallows everything, callers must check Initialized rather than expect an
        /// exception.
        /// </summary>
        public void Init(string localization)
        {
            try
            {
                // FastPingServer is static, so clearing it here keeps a value left by an earlier
                // Init, on this or any other instance, from being probed first by
                // FindAvailableUrl.
                FastPingServer = string.Empty;
                Localization = ParseLocalization(localization);

                if (Localization != LocalizationType.None)
                {
                    // Must run before FindAvailableUrl, which reads the FastPingServer value this
                    // sets.
                    GetFastPingServer();
                    // Gets the full configured list rather than the pinged set, so the second
                    // server can still be queued even after the ping step dropped it.
                    var serversUrls = OrderServersByLocale(Localization, serverAdresses);
                    AvailableUrl = FindAvailableUrl(serversUrls);
                }
                else
                    throw new Exception(Resources.undefinedLocale);

                // Reached with an empty AvailableUrl only when FindAvailableUrl probed every
                // candidate without getting a 200 reply.
                if (string.IsNullOrEmpty(AvailableUrl))
                    throw new Exception(Resources.noAvailableServers);

                // A throwaway packer generates a key pair, and the first '|'-separated field of
                // the result becomes the key for the packer kept in rs.
                var privateKey = new RsaUniPacker(null).GenKeysPair().Split('|')[0];
                rs = new RsaUniPacker(privateKey, new List<string> { Resources.UserNameCryptKey });
                // Set only after a server was found and rs exists, so true guarantees both are
                // ready for the request methods.
                Initialized = true;
            }
            catch (Exception ex)
            {
                Logger.WriteE(string.Format(Resources.exceptionTemplate, ex.Message, ex.StackTrace));
                Initialized = false;
            }
        }
        
        /// <summary>
        /// Pings only the host part of the URL, so scheme, port and path play no part. Returns the
        /// round trip in milliseconds, or long.MaxValue as an "unreachable" marker for a null
        /// reply, any non-success status, or any exception such as a malformed URL.
        /// </summary>
        private long PingSite(string url)
        {
            try
            {
                var uri = new Uri(url);
                var result = new Ping().Send(uri.Host);

                if (result == null)
                    return long.MaxValue;
                
                if (result.Status != IPStatus.Success)
                    return long.MaxValue;

                return result.RoundtripTime;
            }
            catch (Exception ex)
            {
                Logger.WriteE(string.Format(Resources.cantPingSite, url, ex.Message, ex.StackTrace));
                return long.MaxValue;
            }
        }

        /// <summary>
        /// Pings every configured server, drops the second one whenever the first answered, and
        /// keeps the lowest remaining time. Example: times {first: 40, second: 15, third:
        /// MaxValue}. The first answered, so the second is removed and the first wins at 40 even
        /// though the second was faster. Errors are only logged, which leaves FastPingServer empty.
        /// </summary>
        private void GetFastPingServer()
        {
            try
            {
                Logger.Write(Resources.getFastPingServer);
                // A fresh dictionary on each call, so the ServersPings property always shows only
                // the latest round.
                ServersPings = new Dictionary<string, long>();
                foreach (string address in serverAdresses)
                {
                    long ping = PingSite(address);
                    Logger.Write(string.Format(Resources.serverRoundTripTime, address, ping));
                    // Dictionary.Add throws on a repeated key, so two equal server entries would
                    // end the step here through the catch, with FastPingServer left empty.
                    ServersPings.Add(address, ping);
                }

                // The first server is always a key at this point because the loop above added
                // every configured address.
                if (ServersPings[Resources.uri_name1] != long.MaxValue)
                    ServersPings.Remove(Resources.uri_name2);
                else
                    Logger.Write(string.Format(Resources.ServerNameNotFound, Resources.uri_name1));
                // Seeding with long.MaxValue means only a server with a real round-trip time can
                // replace it; the strict less-than below keeps the earlier entry when two times
                // are equal.
                KeyValuePair<string, long> fastServerAdress = new KeyValuePair<string, long>("", long.MaxValue);

                foreach (KeyValuePair<string, long> servesPing in ServersPings)
                    if (servesPing.Value < fastServerAdress.Value)
                        fastServerAdress = servesPing;

                // When every ping failed, FastPingServer stays empty and FindAvailableUrl goes
                // straight to its ordered queue.
                if (fastServerAdress.Value != long.MaxValue)
                {
                    FastPingServer = fastServerAdress.Key;
                    Logger.Write(string.Format(Resources.yourFastPingServer, FastPingServer));
                }
                else
                    Logger.Write(Resources.notAvailableServersPings);

                Logger.Write(Resources.getFastPingServerComplete);
            }
            catch (Exception ex)
            {
                Logger.WriteE(string.Format(Resources.cantGetFastPingServer, ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Lower-cases with the current culture and compares with the locale resource strings, so
        /// those strings must be lower case to ever match. A null argument throws here and is
        /// caught by Init.
        /// </summary>
        private static LocalizationType ParseLocalization(string localization)
        {
            var localizationLower = localization.ToLower();
            if (localizationLower == Resources.locale_ru)
                return LocalizationType.Ru;
            else if (localizationLower == Resources.locale_en)
                return LocalizationType.En;
            else if (localizationLower == Resources.locale_cn)
                return LocalizationType.Cn;
            else
                return LocalizationType.None;
        }

        /// <summary>
        /// Puts the locale's preferred server first, then appends the remaining configured URLs in
        /// list order, skipping the third server and anything already queued. Examples: Ru gives
        /// [first, second], En gives [second, first], Cn gives [third, first, second]. The third
        /// server is therefore queued only for Cn.
        /// </summary>
        private static Queue<string> OrderServersByLocale(LocalizationType localization, List<string> urls)
        {
            var listOfUrLs = new Queue<string>();
            switch (localization)
            {
                case LocalizationType.Ru:
                    listOfUrLs.Enqueue(Resources.uri_name1);
                    break;
                case LocalizationType.En:
                    listOfUrLs.Enqueue(Resources.uri_name2);
                    break;
                case LocalizationType.Cn:
                    listOfUrLs.Enqueue(Resources.uri_name3);
                    break;
            }

            foreach (var url in urls)
                if (!url.Equals(Resources.uri_name3))
                    if (!listOfUrLs.Contains(url)) listOfUrLs.Enqueue(url);
            
            return listOfUrLs;
        }

        /// <summary>
        /// Probes FastPingServer first and then each queued URL in order, returning the first that
        /// answers HTTP 200 within 20 seconds. Every failure is logged and the next candidate is
        /// tried; an empty string means none answered.
        /// </summary>
        private static string FindAvailableUrl(Queue<string> urls)
        {
            if (!string.IsNullOrEmpty(FastPingServer))
            {
                try
                {
                    // Only the third server is wrapped in the HTTP URL template before probing;
                    // the others are used as stored.
                    var request = (HttpWebRequest)WebRequest.Create(FastPingServer == Resources.uri_name3 ? string.Format(Resources.httpUrlTemplate, FastPingServer) : FastPingServer);
                    request.KeepAlive = false;
                    request.Timeout = 20000;
                    var response = (HttpWebResponse)request.GetResponse();
                    response.Close();
                    // GetResponse already throws for 4xx and 5xx replies; this also turns any
                    // other non-200 reply, such as 204, into a failure so that address is not
                    // chosen.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw new Exception(response.StatusCode.ToString());
                    }

                    // Returns the stored address, not the formatted probe URL, so later request
                    // templates get the raw entry.
                    return FastPingServer;
                }
                catch (Exception ex)
                {
                    Logger.Write(string.Format(Resources.cantConnectionToSite, FastPingServer, ex), Logger.MessageStatus.Error);
                }
            }

            while (urls.Count > 0)
            {
                var url = urls.Dequeue();
                // Skips the address that was already probed first, so a failed fast server is not
                // tried twice.
                if (url == FastPingServer)
                    continue;
                
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(url == Resources.uri_name3 ? string.Format(Resources.httpUrlTemplate, url) : url);
                    request.KeepAlive = false;
                    request.Timeout = 20000;
                    var response = (HttpWebResponse)request.GetResponse();
                    response.Close();
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw new Exception(response.StatusCode.ToString());
                    }

                    return url;
                }
                catch (Exception ex)
                {
                    Logger.Write(string.Format(Resources.cantConnectionToSite, url, ex), Logger.MessageStatus.Error);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// isErrorResponse is true only when the server answered with an HTTP error status; the raw
        /// error body is then returned to the caller unparsed. A failure with no response (timeout,
        /// DNS) leaves we.Response null, so the NullReferenceException reaches the caller's catch
        /// instead.
        /// </summary>
        private string GetServerResponse(string url, string postString, out bool isErrorResponse)
        {
            // The body is written before the try, so a failure to reach the server while opening
            // the request stream propagates straight to the calling method's catch.
            var request = (HttpWebRequest)WebRequest.Create(url);
            // Every value is URL-encoded before it reaches this point, which keeps the body inside
            // ASCII; a non-ASCII character in a template itself would be sent as '?'.
            var data = Encoding.ASCII.GetBytes(postString);

            request.ContentType = Resources.ContentType_ForPostRequest;
            // Content length is fixed from the encoded bytes and must match what is written below,
            // so the body is encoded once and reused.
            request.ContentLength = data.Length;
            request.Method = Resources.postMethod;
            // Requests may take up to 90 seconds, far longer than the 20-second probes in
            // FindAvailableUrl.
            request.Timeout = 90 * 1000;

            isErrorResponse = false;
            using (Stream stream = request.GetRequestStream()) stream.Write(data, 0, data.Length);

            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                    return new StreamReader(response.GetResponseStream()).ReadToEnd();
            }
            catch(WebException we)
            {
                isErrorResponse = true;
                return new StreamReader(we.Response.GetResponseStream()).ReadToEnd();
            }
        }

        /// <summary>
        /// Sends login and password in plain form fields with no encrypted payload, and returns the
        /// root body element's text without decryption. A missing body element and any exception
        /// both return Resources.ok_, so callers cannot tell a failure from that default.
        /// </summary>
        public string IsUserExists(string login, string password)
        {
            bool isErrorResponse;
            string responseFromServer;
            string result;
            XmlElement xmlElement;

            try
            {
                string postStr = string.Format(Resources.IsUserExists_templ, HttpUtility.UrlEncode(login), HttpUtility.UrlEncode(password));

                responseFromServer = GetServerResponse(string.Format(Resources.IsUserExists_arg, AvailableUrl), postStr, out isErrorResponse);

                if (!isErrorResponse)
                {
                    // With no XmlResolver, LoadXml does not fetch external DTDs or entities named
                    // in the reply.
                    var xmlDocument = new XmlDocument { XmlResolver = null };
                    xmlDocument.LoadXml(responseFromServer);
                    // The indexer looks only at the document's direct children, so this finds the
                    // body node only when it is the root element; otherwise the result is null.
                    xmlElement = xmlDocument[Resources.bodyNode];

                    result = xmlElement != null ? xmlElement.InnerText : Resources.ok_;
                }
                else
                    result = responseFromServer;
            }
            catch (Exception exception)
            {
                Logger.WriteE(string.Format(Resources.IsUserExists_exception, exception.Message, exception.StackTrace));
                result = Resources.ok_;
            }

            return result;
        }

        /// <summary>
        /// Follows the same unencrypted pattern as IsUserExists. In the catch, an exception message
        /// containing the connection-failure text maps to its own result, and every other failure
        /// returns the default.
        /// </summary>
        public string RegisterDemoUser(string login, string locale, string hash)
        {
            bool isErrorResponse;
            string responseFromServer;
            string result;
            XmlElement xmlElement;

            try
            {
                string postStr = string.Format(Resources.RegisterDemoUser_templ, HttpUtility.UrlEncode(login), HttpUtility.UrlEncode(locale), HttpUtility.UrlEncode(hash));

                responseFromServer = GetServerResponse(string.Format(Resources.RegisterDemoUser_arg, AvailableUrl), postStr, out isErrorResponse);

                if (!isErrorResponse)
                {
                    var xmlDocument = new XmlDocument { XmlResolver = null };
                    xmlDocument.LoadXml(responseFromServer);
                    xmlElement = xmlDocument[Resources.bodyNode];

                    result = xmlElement != null ? xmlElement.InnerText : Resources.RegisterDemoUser_default;
                }
                else
                    result = responseFromServer;
            }
            catch (Exception exception)
            {
                Logger.WriteE(string.Format(Resources.exceptionWithStackTrace, exception.Message, exception.StackTrace));
                // The null-or-empty guard keeps Contains from being called on a missing message
                // before the connection-failure text is matched.
                if (!string.IsNullOrEmpty(exception.Message) && exception.Message.Contains(Resources.StrCannotConnectWithServer))
                    result = Resources.CannotConnectWithServer_result;
                else
                    result = Resources.RegisterDemoUser_default;
            }

            return result;
        }

        /// <summary>
        /// The shared encrypted pattern: the post carries an encrypted empty string as its last
        /// field. A reply starting with the server error prefix is returned as is; any other reply
        /// must be base64 that decrypts and carries a valid signature. Bad XML, bad base64,
        /// decryption errors and unsigned data all end in the catch and return the default.
        /// </summary>
        public string GetSaleForUser(string login, string password, string productTypeID, string locale, string version, string supportLibVersion)
        {
            string str;
            XmlElement xmlElement;
            string result;
            RsaUniPackerResult rsaUniPackerResult;

            try
            {
                bool isErrorResponse;
                // The encrypted field here holds an empty string, so all the request's data
                // travels in the plain URL-encoded fields.
                string postStr = string.Format(Resources.GetSaleForUser_templ, HttpUtility.UrlEncode(login), HttpUtility.UrlEncode(password), HttpUtility.UrlEncode(productTypeID), HttpUtility.UrlEncode(locale), HttpUtility.UrlEncode(version), HttpUtility.UrlEncode(supportLibVersion), HttpUtility.UrlEncode(Convert.ToBase64String(rs.EncryptData(""))));

                str = GetServerResponse(string.Format(Resources.GetSaleForUser_arg, AvailableUrl), postStr, out isErrorResponse);

                if (!isErrorResponse)
                {
                    var xmlDocument = new XmlDocument { XmlResolver = null };
                    xmlDocument.LoadXml(str);
                    xmlElement = xmlDocument[Resources.bodyNode];

                    if (xmlElement != null)
                    {
                        if (IsServerError(xmlElement.InnerText, Resources.GetSaleForUser_name))
                            result = xmlElement.InnerText;
                        else
                        {
                            // Convert.FromBase64String throws FormatException for reply text that
                            // is neither base64 nor prefixed as a server error, and that also ends
                            // in the default result.
                            rsaUniPackerResult = rs.DecryptData(Convert.FromBase64String(xmlElement.InnerText));

                            // Both checks must pass; a reply that decrypts but is unsigned is
                            // rejected like a failed decryption.
                            if (!rsaUniPackerResult.IsErrorDecryption && rsaUniPackerResult.IsSigned)
                                result = rsaUniPackerResult.DecriptionResult;
                            else
                                throw new Exception(Resources.ErrorSignature);
                        }
                    }
                    else
                        result = Resources.GetSaleForUser_default;
                }
                else
                    result = str;
            }
            catch (Exception exception)
            {
                Logger.WriteE(string.Format(Resources.GetSaleForUser_exception, exception.Message, exception.StackTrace));
                result = Resources.GetSaleForUser_default;
            }

            return result;
        }

        /// <summary>
        /// Registers a machine for a sale by sending the base64 hardware file and computer name
        /// URL-encoded with the encrypted empty field. The reply goes through the same
        /// error-prefix, decrypt and signature checks as GetSaleForUser.
        /// </summary>
        public string AddHardware(string login, string password, string saleId, string base64HardwareIdFile, string computerName)
        {
            bool isErrorResponse;
            string responseFromServer;
            string result;
            XmlElement xmlElement;

            try
            {
                var str = string.Format(Resources.AddHardware_templ, HttpUtility.UrlEncode(login), HttpUtility.UrlEncode(password), HttpUtility.UrlEncode(saleId), HttpUtility.UrlEncode(base64HardwareIdFile), HttpUtility.UrlEncode(computerName), HttpUtility.UrlEncode(Convert.ToBase64String(rs.EncryptData(""))));

                responseFromServer = GetServerResponse(string.Format(Resources.AddHardware_arg, AvailableUrl), str, out isErrorResponse);

                if (!isErrorResponse)
                {
                    var xmlDocument = new XmlDocument { XmlResolver = null };
                    xmlDocument.LoadXml(responseFromServer);
                    xmlElement = xmlDocument[Resources.bodyNode];
                    if (xmlElement != null)
                    {
                        if (IsServerError(xmlElement.InnerText, Resources.AddHardware_name))
                            result = xmlElement.InnerText;
                        else
                        {
                            var packResult = rs.DecryptData(Convert.FromBase64String(xmlElement.InnerText));
                            if (!packResult.IsErrorDecryption && packResult.IsSigned)
                                result = packResult.DecriptionResult;
                            else
                                throw new Exception(Resources.ErrorSignature);
                        }
                    }
                    else
                        result = Resources.AddHardware_default;
                }
                else
                    result = responseFromServer;
            }
            catch (Exception ex)
            {
                Logger.WriteE(string.Format(Resources.AddHardware_exception, ex.Message, ex.StackTrace));
                result = Resources.AddHardware_default;
            }

            return result;
        }
        
        /// <summary>
        /// Sends login, password, sale id and the base64 hardware file with the encrypted empty
        /// field, and returns the decrypted, signed reply text. A server error message comes back
        /// raw, and every failure returns the default.
        /// </summary>
        public string GetHardwareId(string login, string password, string saleId, string base64HardwareIdFile, string authSeed)
        {
            bool isErrorResponse;
            string responseFromServer;
            string result;
            XmlElement xmlElement;
            RsaUniPackerResult rsaUniPackerResult;

            try
            {
                var str = string.Format(Resources.GetHardwareId_templ, HttpUtility.UrlEncode(login), HttpUtility.UrlEncode(password), HttpUtility.UrlEncode(saleId), HttpUtility.UrlEncode(base64HardwareIdFile), HttpUtility.UrlEncode(Convert.ToBase64String(rs.EncryptData(""))));

                responseFromServer = GetServerResponse(string.Format(Resources.GetHardwareId_arg, AvailableUrl), str, out isErrorResponse);
                
                if (!isErrorResponse)
                {
                    var xmlDocument = new XmlDocument { XmlResolver = null };
                    xmlDocument.LoadXml(responseFromServer);
                    xmlElement = xmlDocument[Resources.bodyNode];

                    if (xmlElement != null)
                    {
                        // Read once into a local and used for both the error check and the
                        // decryption.
                        var textFromServer = xmlElement.InnerText;
                        if (IsServerError(textFromServer, Resources.GetHardwareId_name))
                            result = textFromServer;
                        else
                        {
                            rsaUniPackerResult = this.rs.DecryptData(Convert.FromBase64String(textFromServer));

                            if (!rsaUniPackerResult.IsErrorDecryption && rsaUniPackerResult.IsSigned)
                                result = rsaUniPackerResult.DecriptionResult;
                            else
                                throw new Exception(Resources.ErrorSignature);
                        }
                    }
                    else
                        result = Resources.GetHardwareId_default;
                }
                else
                    result = responseFromServer;
            }
            catch (Exception exception)
            {
                Logger.WriteE(string.Format(Resources.GetHardwareId_exception, exception.Message, exception.StackTrace));
                result = Resources.GetHardwareId_default;
            }
            
            return result;
        }

        /// <summary>
        /// Sends the hardware id to detach from the sale with the usual encrypted empty field; the
        /// server error, decryption and default rules match the other encrypted methods.
        /// </summary>
        public string RemoveHardware(string login, string password, string saleId, string hardwareId)
        {
            string str;
            XmlElement xmlElement;
            string text;
            RsaUniPackerResult rsaUniPackerResult;

            try
            {
                bool isErrorResponse;
                string postStr = string.Format(Resources.RemoveHardware_templ, HttpUtility.UrlEncode(login), HttpUtility.UrlEncode(password), HttpUtility.UrlEncode(saleId), HttpUtility.UrlEncode(hardwareId), HttpUtility.UrlEncode(Convert.ToBase64String(rs.EncryptData(""))));

                str = GetServerResponse(string.Format(Resources.RemoveHardware_Arg, AvailableUrl), postStr, out isErrorResponse);

                if (!isErrorResponse)
                {
                    var xmlDocument = new XmlDocument { XmlResolver = null };
                    xmlDocument.LoadXml(str);
                    xmlElement = xmlDocument[Resources.bodyNode];

                    if (xmlElement != null)
                    {
                        if (IsServerError(xmlElement.InnerText, Resources.RemoveHardware_name))
                            text = xmlElement.InnerText;
                        else
                        {
                            rsaUniPackerResult = rs.DecryptData(Convert.FromBase64String(xmlElement.InnerText));

                            if (!rsaUniPackerResult.IsErrorDecryption && rsaUniPackerResult.IsSigned)
                                text = rsaUniPackerResult.DecriptionResult;
                            else
                                throw new Exception(Resources.ErrorSignature);
                        }
                    }
                    else
                        text = Resources.RemoveHardware_default;
                }
                else
                    text = str;
            }
            catch (Exception exception)
            {
                Logger.WriteE(string.Format(Resources.RemoveHardware_exception, exception.Message, exception.StackTrace));
                text = Resources.RemoveHardware_default;
            }

            return text;
        }

        /// <summary>
        /// Sends the activation flag as a plain field, and the reply handling matches the other
        /// encrypted methods.
        /// </summary>
        public string SetHardwareActivateStatus(string login, string password, string saleId, string hardwareId, bool status)
        {
            string str;
            XmlElement xmlElement;
            string text;

            try
            {
                bool isErrorResponse;
                // bool.ToString() gives "True" or "False", so the server receives those
                // capitalised words.
                string postStr = string.Format(Resources.login_password_saleId_hardwareId_status_encrData, HttpUtility.UrlEncode(login), HttpUtility.UrlEncode(password), HttpUtility.UrlEncode(saleId), HttpUtility.UrlEncode(hardwareId), HttpUtility.UrlEncode(status.ToString()), HttpUtility.UrlEncode(Convert.ToBase64String(rs.EncryptData(""))));

                str = GetServerResponse(string.Format(Resources.SetHardwareActivateStatus_arg, AvailableUrl), postStr, out isErrorResponse);

                if (!isErrorResponse)
                {
                    XmlDocument xmlDocument = new XmlDocument { XmlResolver = null };
                    xmlDocument.LoadXml(str);
                    xmlElement = xmlDocument[Resources.bodyNode];

                    if (xmlElement != null)
                    {
                        if (IsServerError(xmlElement.InnerText, Resources.SetHardwareActivateStatus_name))
                            text = xmlElement.InnerText;
                        else
                        {
                            RsaUniPackerResult uniPackerResult = this.rs.DecryptData(Convert.FromBase64String(xmlElement.InnerText));

                            if (!uniPackerResult.IsErrorDecryption && uniPackerResult.IsSigned)
                                text = uniPackerResult.DecriptionResult;
                            else
                                throw new Exception(Resources.ErrorSignature);
                        }
                    }
                    else
                        text = Resources.SetHardwareActivateStatus_default;
                }
                else
                    text = str;
            }
            catch (Exception exception)
            {
                Logger.WriteE(string.Format(Resources.SetHardwareActivateStatus_exception, exception.Message, exception.StackTrace));
                text = Resources.SetHardwareActivateStatus_default;
            }

            return text;
        }

        /// <summary>
        /// Here the encrypted field carries real data: "version:" followed by the product version,
        /// so the version is sent only in encrypted form. Example: productVersion "2.1" encrypts
        /// the text "version:2.1".
        /// </summary>
        public string DownloadLiscenseFiles(string login, string password, string saleid, string productVersion, string hardwareId)
        {
            string serverResponse;
            XmlElement xmlElement;
            string result;
            RsaUniPackerResult rsaUniPackerResult;

            try
            {
                bool isErrorResponse;
                string postStr = string.Format(Resources.login_password_saleId_hardwareId_encrVersion, HttpUtility.UrlEncode(login), HttpUtility.UrlEncode(password), HttpUtility.UrlEncode(saleid), HttpUtility.UrlEncode(hardwareId), HttpUtility.UrlEncode(Convert.ToBase64String(rs.EncryptData("version:" + productVersion))));

                serverResponse = GetServerResponse(string.Format(Resources.DownloadLiscenseFiles_arg, AvailableUrl), postStr, out isErrorResponse);

                if (!isErrorResponse)
                {
                    var xmlDocument = new XmlDocument { XmlResolver = null };
                    xmlDocument.LoadXml(serverResponse);

                    xmlElement = xmlDocument[Resources.bodyNode];

                    if (xmlElement != null)
                    {
                        if (IsServerError(xmlElement.InnerText, Resources.DownloadLiscenseFiles_name))
                            result = xmlElement.InnerText;
                        else
                        {
                            rsaUniPackerResult = rs.DecryptData(Convert.FromBase64String(xmlElement.InnerText));
                        
                            if (!rsaUniPackerResult.IsErrorDecryption && rsaUniPackerResult.IsSigned)
                                result = rsaUniPackerResult.DecriptionResult;
                            else
                                throw new Exception(Resources.ErrorSignature);
                        }
                    }
                    else
                        result = Resources.DownloadLiscenseFiles_default;
                }
                else
                    result = serverResponse;
            }
            catch (Exception exception)
            {
                Logger.WriteE(string.Format(Resources.DownloadLiscenseFiles_exception, exception.Message, exception.StackTrace));
                result = Resources.DownloadLiscenseFiles_default;
            }

            return result;
        }

        /// <summary>
        /// Sends the product type id only inside the encrypted field, while login, password and
        /// locale go as plain fields; the reply handling matches the other encrypted methods.
        /// </summary>
        public string AddDemoSale(string login, string password, string locale, string productTypeId)
        {
            string responseFromServer;
            XmlElement xmlElement;
            string result;
            RsaUniPackerResult rsaUniPackerResult;

            try
            {
                bool isErrorResponse;
                string postStr = string.Format(Resources.login_password_locale_productTypeId, HttpUtility.UrlEncode(login), HttpUtility.UrlEncode(password), HttpUtility.UrlEncode(locale), HttpUtility.UrlEncode(Convert.ToBase64String(rs.EncryptData(productTypeId))));

                responseFromServer = GetServerResponse(string.Format(Resources.AddDemoSale_arg, AvailableUrl), postStr, out isErrorResponse);

                if (!isErrorResponse)
                {
                    var xmlDocument = new XmlDocument { XmlResolver = null };
                    xmlDocument.LoadXml(responseFromServer);
                    xmlElement = xmlDocument[Resources.bodyNode];

                    if (xmlElement != null)
                    {
                        if (IsServerError(xmlElement.InnerText, Resources.AddDemoSale_name))
                        {
                            result = xmlElement.InnerText;
                        }
                        else
                        {
                            rsaUniPackerResult = rs.DecryptData(Convert.FromBase64String(xmlElement.InnerText));

                            if (!rsaUniPackerResult.IsErrorDecryption && rsaUniPackerResult.IsSigned)
                                result = rsaUniPackerResult.DecriptionResult;
                            else
                                throw new Exception(Resources.ErrorSignature);
                        }
                    }
                    else
                        result = Resources.AddDemoSale_default;
                }
                else
                    result = responseFromServer;
            }
            catch (Exception exception)
            {
                Logger.WriteE(string.Format(Resources.AddDemoSale_exception, exception.Message, exception.StackTrace));
                result = Resources.AddDemoSale_default;
            }

            return result;
        }

        /// <summary>
        /// Sends the sale's Id only inside the encrypted field. A null sale throws when Id is read,
        /// which ends in the catch and returns the default.
        /// </summary>
        public string GetProxifierLicenseKey(string login, string password, SaleDescription sale)
        {
            string str;
            XmlElement xmlElement;
            string result;
            RsaUniPackerResult rsaUniPackerResult;

            try
            {
                bool isErrorResponse;
                string postStr = string.Format(Resources.login_password_encrSaleId, HttpUtility.UrlEncode(login), HttpUtility.UrlEncode(password), HttpUtility.UrlEncode(Convert.ToBase64String(rs.EncryptData(sale.Id))));

                str = GetServerResponse(string.Format(Resources.GetProxifierLicenseKey_arg, AvailableUrl), postStr, out isErrorResponse);

                if (!isErrorResponse)
                {
                    var xmlDocument = new XmlDocument { XmlResolver = null };
                    xmlDocument.LoadXml(str);
                    xmlElement = xmlDocument[Resources.bodyNode];

                    if (xmlElement != null)
                    {
                        if (IsServerError(xmlElement.InnerText, Resources.GetProxifierLicenseKey_name))
                            result = xmlElement.InnerText;
                        else
                        {
                            rsaUniPackerResult = rs.DecryptData(Convert.FromBase64String(xmlElement.InnerText));

                            if (!rsaUniPackerResult.IsErrorDecryption && rsaUniPackerResult.IsSigned)
                                result = rsaUniPackerResult.DecriptionResult;
                            else
                                throw new Exception(Resources.ErrorSignature);
                        }
                    }
                    else
                        result = Resources.GetProxifierLicenseKey_default;
                }
                else
                    result = str;
            }
            catch (Exception exception)
            {
                Logger.WriteE(string.Format(Resources.GetProxifierLicenseKey_exception, exception.Message, exception.StackTrace));
                result = Resources.GetProxifierLicenseKey_default;
            }

            return result;
        }

        public void ReportBug(string login, string pass, string message)
        {
        }

        /// <summary>
        /// Only the reply text's prefix is checked; a match is logged with the calling method's
        /// name and tells the caller to return the text unchanged instead of decrypting it.
        /// </summary>
        private bool IsServerError(string response, string methodName)
        {
            if (response.StartsWith(Resources.serverErrorPrefix))
            {
                Logger.WriteE(string.Format(Resources.serverErrorTemplate, methodName, response));
                return true;
            }

            return false;
        }

        /// <summary>
        /// False until Init completes every step, and set back to false when a later Init fails.
        /// </summary>
        public bool Initialized { get; private set; }

        /// <summary>
        /// Static, so all instances share one value; whichever instance ran the ping step most
        /// recently decides which server FindAvailableUrl probes first.
        /// </summary>
        public static string FastPingServer { get; private set; }

        /// <summary>
        /// Null until Init reaches the ping step, which an unknown locale prevents. After the step
        /// it holds round-trip times in milliseconds, with long.MaxValue for unreachable servers,
        /// and lacks the second server whenever the first answered.
        /// </summary>
        public Dictionary<string, long> ServersPings { get; private set; }
    }
}
