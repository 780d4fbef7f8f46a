// Stands in for the host framework's InjectActiveProfileAttribute.
namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public class InjectActiveProfileAttribute : InjectionAttribute
	{
	}
}
