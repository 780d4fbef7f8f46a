using Evsatro.Utilities.IecVar;

namespace Nexto.CodeObjectExtended
{
	/// <summary>
	/// The redundant input and output areas of a controller and the byte addresses where the
	/// non-redundant memory begins.
	/// </summary>
	public sealed class RedundantAreaAddress
	{
		public IecVariableRange RedundancyIMemoryOffset { get; set; }

		public IecVariableRange RedundancyQMemoryOffsetDvr { get; set; }

		public int RedundancyIMemoryLimit { get; set; }

		public int RedundancyQMemoryLimit { get; set; }
	}
}
