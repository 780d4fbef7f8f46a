// Stands in for a converter of the host framework whose device description format the stand-in does not read (EtherCAT ESI, GSDML):
// it refuses every file with a message that names the format.
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostUnavailableDeviceDescriptionConverter : IDeviceDescriptionConverter, IDeviceDescriptionConverterMessages
	{
		private readonly string _stFormat;

		public HostUnavailableDeviceDescriptionConverter(string stFormat)
		{
			_stFormat = stFormat;
		}

		public List<ConverterMessage> Messages { get; } = new List<ConverterMessage>();

		public bool Import(Stream stream, string stStreamName)
		{
			Messages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.FATALERROR, "The host stand-in reads no " + _stFormat + " files.", stStreamName));
			return false;
		}

		public int DeviceDescriptionCount => 0;

		public string GetDeviceDescription(int nIndex, Stream stream)
		{
			return null;
		}

		public void CleanUp()
		{
		}
	}
}
