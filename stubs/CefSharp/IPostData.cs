// Stands in for CefSharp's IPostData.
namespace CefSharp
{
	public interface IPostData
	{
		IPostDataElement CreatePostDataElement();

		bool AddElement(IPostDataElement element);
	}
}
