// Stands in for the host framework's RegisterUsage.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class RegisterUsage
	{
		/// <summary>The usage count of a register that no value holds.</summary>
		public const int Free = 0;
	}
}
