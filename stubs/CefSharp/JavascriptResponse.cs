// Stands in for CefSharp's JavascriptResponse.
namespace CefSharp
{
	public class JavascriptResponse
	{
		public string Message { get; set; }

		public object Result { get; set; }

		public bool Success { get; set; }
	}
}
