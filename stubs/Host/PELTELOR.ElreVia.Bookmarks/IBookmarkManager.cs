// Stands in for the host framework's IBookmarkManager.
using System;

namespace PELTELOR.ElreVia.Bookmarks
{
	public interface IBookmarkManager
	{
	}
}
