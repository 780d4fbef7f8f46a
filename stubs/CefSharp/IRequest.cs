// Stands in for CefSharp's IRequest.
using System.Collections.Specialized;

namespace CefSharp
{
	public interface IRequest
	{
		string Url { get; set; }

		string Method { get; set; }

		UrlRequestFlags Flags { get; set; }

		NameValueCollection Headers { get; set; }

		IPostData PostData { get; }

		void InitializePostData();
	}
}
