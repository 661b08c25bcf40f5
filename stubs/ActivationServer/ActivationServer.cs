// Stand-in for the product's activation web service, which is outside code that cannot be had.
// SOAP 1.1 over HTTP, document/literal, namespace http://tempuri.org/, one operation taking and
// returning base64 bytes. It refuses every activation: the reply is the 1-byte array [1].
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace ActivationServer
{
	/// <summary>
	/// Only MinValue and MaxValue raise Changed, so IsFloatValue set after the editor is built does
	/// not reach the control and Increment is never applied at all, unlike the DevExpress SpinEdit,
	/// which follows each of its properties.
	/// </summary>
	public sealed class RefusingActivationServer : IDisposable
	{
		public const string DefaultUrl = "http://127.0.0.1:8095/Activation.asmx";
		private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
		private static readonly XNamespace Tempuri = "http://tempuri.org/";
		private readonly HttpListener listener = new HttpListener();

		public int Requests { get; private set; }

		public RefusingActivationServer(string url = DefaultUrl)
		{
			var uri = new Uri(url);
			listener.Prefixes.Add(uri.GetLeftPart(UriPartial.Authority) + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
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
				catch (Exception e)
				{
					Console.Error.WriteLine(e.Message);
					context.Response.StatusCode = 400;
					context.Response.Close();
				}
			}
		}

		// The reply names the operation that the request's body names: <Op>Response/<Op>Result.
		private void Answer(HttpListenerContext context)
		{
			string operation;
			using (var reader = new StreamReader(context.Request.InputStream))
				operation = XDocument.Parse(reader.ReadToEnd()).Root.Element(Soap + "Body").Elements().First().Name.LocalName;
			Requests++;
			Console.WriteLine(DateTime.Now.ToString("T") + " " + operation + ": refused");
			var reply = new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
				new XElement(Soap + "Body", new XElement(Tempuri + (operation + "Response"),
					new XElement(Tempuri + (operation + "Result"), Convert.ToBase64String(new byte[] { 1 }))))));
			var bytes = Encoding.UTF8.GetBytes(reply.ToString(SaveOptions.DisableFormatting));
			context.Response.ContentType = "text/xml; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		public void Dispose()
		{
			listener.Close();
		}

		private static void Main(string[] args)
		{
			var url = args.Length > 0 ? args[0] : DefaultUrl;
			using (new RefusingActivationServer(url))
			{
				Console.WriteLine("Refusing every activation at " + url + "; Ctrl+C ends.");
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
