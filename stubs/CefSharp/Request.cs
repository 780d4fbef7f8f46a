// Stands in for CefSharp's request: a request that a frame loads, with its post data.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace CefSharp
{
	public class Request : IRequest, IPostData
	{
		private readonly List<IPostDataElement> _elements = new List<IPostDataElement>();

		public string Url { get; set; }

		public string Method { get; set; } = "GET";

		public UrlRequestFlags Flags { get; set; }

		public NameValueCollection Headers { get; set; } = new NameValueCollection();

		public IPostData PostData { get; private set; }

		public IList<IPostDataElement> Elements
		{
			get { return _elements; }
		}

		public void InitializePostData()
		{
			// Reuses this request as post data, keeping earlier elements; CefSharp attaches new,
			// empty post data.
			PostData = this;
		}

		public IPostDataElement CreatePostDataElement()
		{
			return new PostDataElement();
		}

		public bool AddElement(IPostDataElement element)
		{
			_elements.Add(element);
			return true;
		}

		private class PostDataElement : IPostDataElement
		{
			public byte[] Bytes { get; set; }
		}
	}
}
