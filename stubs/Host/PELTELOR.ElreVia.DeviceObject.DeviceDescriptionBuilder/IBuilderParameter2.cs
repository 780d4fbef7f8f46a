// Stands in for the host framework's IBuilderParameter2.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderParameter2 : IBuilderParameter
	{
		void AddCustomType(string stCustomType);

		void SetAttributeDiag(DiagType diag);
	}
}
