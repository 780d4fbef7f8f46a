// Stands in for the host framework's ITypeInfo3.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ITypeInfo3 : ITypeInfo
	{
		bool IsReal(TypeClass typeClass);

		bool IsNumber(TypeClass typeClass);

		bool IsBoolean(TypeClass typeClass);

		bool IsSigned(TypeClass typeClass);
	}
}
