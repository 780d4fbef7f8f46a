// Stands in for the host framework's NODEADDR: a node address behind a gateway, written as hexadecimal components joined by dots.
using System.Linq;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
	public struct NODEADDR
	{
		public ushort[] Components;

		public override string ToString()
		{
			return Components == null ? string.Empty : string.Join(".", Components.Select(c => c.ToString("X4")));
		}
	}
}
