// Stands in for the maker's user-area (sign-in and licensing) server that SupportLib.WebServiceFunctions talks to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

namespace UserAreaServer
{
	/// <summary>
	/// Plain HTTP stand-in on 127.0.0.1: one account given on the command line plus the demo users
	/// registered while it runs. It knows no sale: sale lists are empty (unpaid), hardware calls and
	/// licence downloads are refused, and a demo sale is answered as expired. Errors are sent in clear
	/// text ("&lt;response&gt;:ErrName"), as the client reads them.
	/// </summary>
	public class StandInServer
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly Dictionary<string, string> accounts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public StandInServer(int port, string login, string password)
		{
			accounts[login] = HashString(password);
			listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
		}

		public static void Main(string[] args)
		{
			if (args.Length != 3)
			{
				Console.Error.WriteLine("usage: UserAreaServer.exe <port> <login> <password>");
				Environment.Exit(2);
			}
			var server = new StandInServer(int.Parse(args[0]), args[1], args[2]);
			server.Start();
			Console.WriteLine("User-area stand-in listening on http://127.0.0.1:{0}/", args[0]);
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start()
		{
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		/// <summary>
		/// The password hash the client sends: MD5 of the ASCII bytes, each byte as unpadded lower hex.
		/// </summary>
		public static string HashString(string value)
		{
			var sb = new StringBuilder();
			foreach (byte b in MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(value)))
				sb.Append(b.ToString("x"));
			return sb.ToString();
		}

		private void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Answer(context);
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine(ex);
				}
			}
		}

		private void Answer(HttpListenerContext context)
		{
			var request = context.Request;
			var response = context.Response;
			string method = request.Url.Segments[request.Url.Segments.Length - 1].Trim('/');
			string payload = "OK";

			if (request.HttpMethod == "POST")
			{
				string body;
				using (var reader = new StreamReader(request.InputStream, Encoding.ASCII))
					body = reader.ReadToEnd();
				payload = Call(method, HttpUtility.ParseQueryString(body));
				Console.WriteLine("{0} -> {1}", method, payload);
			}
			if (payload == null)
			{
				response.StatusCode = 404;
				response.Close();
				return;
			}
			var data = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<string xmlns=\"http://tempuri.org/\">" + SecurityElement.Escape(payload) + "</string>");
			response.ContentType = "text/xml; charset=utf-8";
			response.ContentLength64 = data.Length;
			response.OutputStream.Write(data, 0, data.Length);
			response.Close();
		}

		private string Call(string method, System.Collections.Specialized.NameValueCollection form)
		{
			lock (accounts)
			{
				if (method == "RegisterDemoUser")
				{
					string email = form["email"] ?? "";
					if (email == "")
						return "<response>:NoSuchUserValue";
					if (accounts.ContainsKey(email))
						return "<response>:UserAlreadyExists";
					// The hash the client sends becomes the demo user's password; the client keeps its hash.
					accounts[email] = HashString(form["hash"] ?? "");
					return form["hash"] ?? "";
				}

				string login = form["login"] ?? "";
				string known;
				bool signedIn = login != "" && accounts.TryGetValue(login, out known) && known == form["password"];

				switch (method)
				{
					case "IsUserExists":
						if (login == "")
							return "<response>:NoSuchUserValue";
						return signedIn ? "OK" : "<response>:NoSuchUser";
					case "GetSaleForUser":
						// No sale for anyone: an empty list, which the client reads as not bought.
						return signedIn ? "<response status=\"\" />" : "<response status=\"NoSuchUser\" />";
					case "AddDemoSale":
						return signedIn ? "<response>:DemoExpiredError" : "<response>:NoSuchUser";
					case "GetHardwareId":
					case "AddHardware":
					case "RemoveHardware":
					case "SetHardwareActivateStatus":
					case "DownloadLiscenseFiles":
					case "GetProxifierLicenseKey":
						return signedIn ? "<response>:NoSuchProduct" : "<response>:NoSuchUser";
				}
				return null;
			}
		}
	}
}
