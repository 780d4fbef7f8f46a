// Stands in for the host framework's IEnumerationDataElement.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IEnumerationDataElement : IDataElement
	{
		IEnumerationValue[] EnumerationValues { get; }

		string GetValueForEnumeration(IEnumerationValue enumValue);

		IEnumerationValue GetEnumerationValue(string stValue, out int nIndex);

		int GetValueEnumerationIndex();
	}
}
