// Stands in for the host framework's CodegeneratorConstants.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class CodegeneratorConstants
	{
		/// <summary>The word a function entry writes next to the frame pointer, so that a stack walk can find the frames.</summary>
		public const uint STACKMARKER32 = 0x5AA5A55A;
	}
}
