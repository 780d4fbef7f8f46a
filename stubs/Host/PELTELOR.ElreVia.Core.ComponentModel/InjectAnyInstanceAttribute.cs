// Stands in for the host framework's InjectAnyInstanceAttribute.
namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public class InjectAnyInstanceAttribute : InjectionAttribute
	{
	}
}
