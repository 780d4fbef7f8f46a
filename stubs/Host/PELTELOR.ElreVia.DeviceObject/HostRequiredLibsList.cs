// Stands in for the host framework's list of the libraries a connector requires.
namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostRequiredLibsList : IRequiredLibsList
	{
		private readonly IRequiredLib[] _libs;

		public HostRequiredLibsList(IRequiredLib[] libs)
		{
			_libs = libs;
		}

		public int Count => _libs.Length;

		public IRequiredLib this[int nIndex] => _libs[nIndex];

		public System.Collections.IEnumerator GetEnumerator() => _libs.GetEnumerator();
	}
}
