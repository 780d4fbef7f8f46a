namespace PELTELOR.ElreVia.DeviceEditorModbusTCPSlave
{
	/// <summary>
	/// The system interface under which the slave initializer is created with the other system
	/// instances.
	/// </summary>
	public interface IModbusTCPSlaveInitializer
	{
	}
}
