// Stands in for the host framework's InjectMultipleInstancesAttribute.
namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public class InjectMultipleInstancesAttribute : InjectionAttribute
	{
	}
}
