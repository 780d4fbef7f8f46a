// Stands in for the host framework's InjectAnyTypeInformationAttribute.
namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public class InjectAnyTypeInformationAttribute : InjectionAttribute
	{
	}
}
