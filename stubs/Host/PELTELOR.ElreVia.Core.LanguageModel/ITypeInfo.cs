// Stands in for the host framework's ITypeInfo.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ITypeInfo
	{
		bool IsInteger(TypeClass typeClass);
	}
}
