// Stands in for the host framework's IntelliSenseItemsCallback2: like IntelliSenseItemsCallback, with the texts to insert.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.IECTextEditor
{
	public delegate void IntelliSenseItemsCallback2(string accessPath, out Icon[] icons, out string[] texts, out string[] insertionTexts, out string[] descriptions, out bool includeKeywordsIfAppropriate);
}
