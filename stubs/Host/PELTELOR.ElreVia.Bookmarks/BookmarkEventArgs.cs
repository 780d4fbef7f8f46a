// Stands in for the host framework's BookmarkEventArgs.
using System;

namespace PELTELOR.ElreVia.Bookmarks
{
	public class BookmarkEventArgs : EventArgs
	{
	}
}
