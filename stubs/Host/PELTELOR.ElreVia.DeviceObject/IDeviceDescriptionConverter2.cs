// Stands in for the host framework's IDeviceDescriptionConverter2.
using System;
using System.IO;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceDescriptionConverter2 : IDeviceDescriptionConverter
	{
		uint[] ResponsibleDeviceTypes { get; }

		bool CheckUpdateImportFile(Version PluginVersionInstalled, IDeviceDescription devdesc);

		void StartReImport();

		void EndReImport();

		Version GetImportPluginVersion(IDeviceDescription devdesc);

		bool ReImport(Stream stream, string stStreamName, IDeviceDescription devdesc);
	}
}
