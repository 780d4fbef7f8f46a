// Stands in for the host framework's IRelocation.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRelocation
	{
		/// <summary>Offset of the patched place in the code.</summary>
		int Offset { get; }

		/// <summary>The data area whose address is patched in, or -1.</summary>
		int Area { get; }

		/// <summary>The signature whose address is patched in, or -1.</summary>
		int SignatureId { get; }
	}
}
