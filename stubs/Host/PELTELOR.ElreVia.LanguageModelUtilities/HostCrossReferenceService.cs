// Stands in for the host framework's cross reference service: the system instance of ICrossReferenceService.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
	[SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceService")]
	public class HostCrossReferenceService : ICrossReferenceService
	{
		/// <summary>
		/// The name of the signature, behind the namespace of the library that holds it (its "namespace" attribute).
		/// </summary>
		public string GetQualifiedNameOfSignature(ISignature signature)
		{
			string stNamespace = signature.HasAttribute("namespace") ? signature.GetAttributeValue("namespace") : null;
			return string.IsNullOrEmpty(stNamespace) ? signature.Name : stNamespace + "." + signature.Name;
		}
	}
}
