// Stands in for the host framework's IDeviceDescriptionConverter.
using System.IO;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceDescriptionConverter
	{
		bool Import(Stream stream, string stStreamName);

		int DeviceDescriptionCount { get; }

		string GetDeviceDescription(int nIndex, Stream stream);

		void CleanUp();
	}
}
