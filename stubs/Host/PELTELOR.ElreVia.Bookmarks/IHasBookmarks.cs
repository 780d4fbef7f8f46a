// Stands in for the host framework's IHasBookmarks.
using System;

namespace PELTELOR.ElreVia.Bookmarks
{
	public interface IHasBookmarks
	{
	}
}
