// Stands in for the host framework's CodegeneratorIntProperty.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum CodegeneratorIntProperty
	{
		K_VECTOR_UNIT_ALIGNMENT,
		K_VECTOR_UNIT_REGISTER_SIZE
	}
}
