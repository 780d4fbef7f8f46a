// Stands in for the host framework's ConverterMessage, one message of a device description converter.
namespace PELTELOR.ElreVia.DeviceObject
{
	public class ConverterMessage
	{
		public ConverterMessage(DeviceDescriptionMessageSeverity severity, string message, string position)
		{
			Severity = severity;
			Message = message;
			Position = position;
		}

		public DeviceDescriptionMessageSeverity Severity { get; private set; }

		public string Message { get; private set; }

		public string Position { get; private set; }
	}
}
