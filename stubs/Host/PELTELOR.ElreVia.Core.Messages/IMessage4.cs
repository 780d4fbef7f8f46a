// Stands in for the host framework's IMessage4.
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Messages
{
	public interface IMessage4 : IMessage3
	{
		Icon Icon { get; }

		uint? Number { get; }

		string Prefix { get; }
	}
}
