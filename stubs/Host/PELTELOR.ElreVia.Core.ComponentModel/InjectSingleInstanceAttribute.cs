// Stands in for the host framework's InjectSingleInstanceAttribute.
namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public class InjectSingleInstanceAttribute : InjectionAttribute
	{
	}
}
