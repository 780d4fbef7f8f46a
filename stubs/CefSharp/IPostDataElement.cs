// Stands in for CefSharp's IPostDataElement.
namespace CefSharp
{
	public interface IPostDataElement
	{
		byte[] Bytes { get; set; }
	}
}
