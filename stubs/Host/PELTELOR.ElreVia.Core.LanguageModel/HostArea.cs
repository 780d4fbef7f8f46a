// Stands in for the host framework's memory areas: one area of an application as the compiler lays it out.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostArea : IArea2
	{
		public int Index { get; set; }

		public AreaFlags Flags { get; set; }

		public int Size { get; set; }

		public long StartAddress { get; set; }
	}
}
