// Stands in for CefSharp's ResourceHandler: the content, MIME type and status that a browser is given for one request.
using System.IO;
using System.Net;
using System.Text;

namespace CefSharp
{
	public class ResourceHandler
	{
		public Stream Stream { get; set; }

		public string MimeType { get; set; }

		public int StatusCode { get; set; } = (int)HttpStatusCode.OK;

		/// <summary>
		/// The text in the encoding given, UTF-8 when none is, after the encoding's preamble when asked for.
		/// </summary>
		public static ResourceHandler FromString(string text, Encoding encoding = null, bool includePreamble = true, string mimeType = "text/html")
		{
			encoding = encoding ?? Encoding.UTF8;
			MemoryStream stream = new MemoryStream();
			if (includePreamble)
			{
				byte[] preamble = encoding.GetPreamble();
				stream.Write(preamble, 0, preamble.Length);
			}
			byte[] bytes = encoding.GetBytes(text ?? string.Empty);
			stream.Write(bytes, 0, bytes.Length);
			stream.Position = 0;
			return new ResourceHandler { Stream = stream, MimeType = mimeType };
		}

		public static ResourceHandler FromByteArray(byte[] data, string mimeType = null)
		{
			return new ResourceHandler { Stream = new MemoryStream(data), MimeType = mimeType ?? "text/html" };
		}

		public static ResourceHandler ForErrorMessage(string errorMessage, HttpStatusCode statusCode)
		{
			ResourceHandler handler = FromString(errorMessage, Encoding.UTF8, false);
			handler.StatusCode = (int)statusCode;
			return handler;
		}
	}
}
