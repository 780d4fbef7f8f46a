// Stands in for the host framework's IMessageCategory.
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Messages
{
	public interface IMessageCategory
	{
		Icon Icon { get; }

		string Text { get; }
	}
}
