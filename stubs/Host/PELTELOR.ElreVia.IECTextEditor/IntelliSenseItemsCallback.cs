// Stands in for the host framework's IntelliSenseItemsCallback.
using System;

namespace PELTELOR.ElreVia.IECTextEditor
{
	public delegate void IntelliSenseItemsCallback(string accessPath, out System.Drawing.Icon[] icons, out string[] texts, out string[] descriptions, out bool includeKeywordsIfAppropriate);
}
