// Stands in for the host framework's InjectSingleTypeInformationAttribute (injects the type of the single implementation of an interface).
namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public class InjectSingleTypeInformationAttribute : InjectionAttribute
	{
	}
}
