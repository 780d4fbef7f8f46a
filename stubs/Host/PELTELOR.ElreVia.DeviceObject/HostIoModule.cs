// Stands in for the host framework's I/O module of the module tree: a connector, and the editor helper that hands it out.
namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostIoModule : IIoModule, IIoModuleEditorHelper
	{
		private readonly IConnector _connector;

		public HostIoModule(IConnector connector)
		{
			_connector = connector;
		}

		public bool IsConnector => true;

		public IIoModuleEditorHelper CreateEditorHelper() => this;

		public IConnector GetConnector(bool bCreateIfNotExists) => _connector;

		public void Dispose()
		{
		}
	}
}
