// Stands in for the host framework's ETCAliasAddressCommand: the station alias to write to a slave.
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public class ETCAliasAddressCommand
	{
		public ETCAliasAddressCommand(ushort usAliasAddress, bool bAutoIncrementAddress)
		{
			AliasAddress = usAliasAddress;
			AutoIncrementAddress = bAutoIncrementAddress;
		}

		public ushort AliasAddress { get; }

		public bool AutoIncrementAddress { get; }
	}
}
