// Stands in for the host framework's IVariableMappingCollection.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IVariableMappingCollection : System.Collections.IEnumerable
	{
		int Count { get; }

		IVariableMapping this[int nIndex] { get; }

		void RemoveAt(int nIndex);

		IVariableMapping AddMapping(string stVariable, bool bCreateVariable);
	}
}
