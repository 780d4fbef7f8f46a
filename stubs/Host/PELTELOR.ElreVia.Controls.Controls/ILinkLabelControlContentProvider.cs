// Stands in for the host framework's ILinkLabelControlContentProvider: the text pieces of a link-label cell and what a click on a link does.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public interface ILinkLabelControlContentProvider
	{
		IEnumerable<AttributedString> GetStringTokens();

		void LinkLabelClicked(AttributedString attributedString);
	}
}
