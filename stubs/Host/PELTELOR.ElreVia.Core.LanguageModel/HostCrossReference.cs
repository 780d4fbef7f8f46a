// Stands in for the host framework's cross references: a variable's reference from the code of a signature.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostCrossReference : ICrossReference
	{
		public HostCrossReference(int nCodeId)
		{
			CodeId = nCodeId;
		}

		/// <summary>
		/// The id of the signature whose code references the variable.
		/// </summary>
		public int CodeId { get; }
	}
}
