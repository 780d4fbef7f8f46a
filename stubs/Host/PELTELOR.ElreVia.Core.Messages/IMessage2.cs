// Stands in for the host framework's IMessage2.
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Messages
{
	public interface IMessage2 : IMessage
	{
		Color FontColor { get; }
	}
}
