/*
 * Minimal device binding for the connected-client module of the IEC 104 server; its attributes tie
 * it to that device, module and connector, and SetDeviceBinding only stores the meta object it
 * receives.
 */
namespace Iec104.Server.Bindings
{
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using DeviceBinding;
	using DeviceBinding.Mappings.Verifiers;

	[TypeGuid("{3517742C-56BD-46DF-B4CB-53FB4736499C}")]
	[DeviceBind(Iec104ServerCommon.DeviceId, Iec104ServerCommon.ConnectedClientModuleId)]
	[ConnectorBind(Iec104ServerCommon.ConnectorInterfaceName)]
	[OverlapIndexVerifier(typeof(ClientConnectedMappingBinding), "ObjectAddress")]
	public sealed class ClientConnectedBinding : IDeviceBinding
	{
		#region IDeviceBinding implementation

		public IMetaObject MetaObject { get; private set; }

		public void SetDeviceBinding(IMetaObject metaObject)
		{
			MetaObject = metaObject;
		}

		#endregion
	}
}
