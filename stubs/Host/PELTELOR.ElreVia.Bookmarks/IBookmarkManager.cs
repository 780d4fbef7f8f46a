// Stands in for the host framework's IBookmarkManager.
using System;

namespace PELTELOR.ElreVia.Bookmarks
{
	public interface IBookmarkManager
	{
		event EventHandler<BookmarkEventArgs> BookmarkSet;
		event EventHandler<BookmarkEventArgs> BookmarkCleared;
		object GetBookmark(int nProjectHandle, Guid objectGuid, long lPosition);
	}
}
