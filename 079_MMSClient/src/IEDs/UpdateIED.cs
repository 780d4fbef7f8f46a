/*
 * Writes an IED's data onto its device object and then renames the device. Execute first changes
 * and saves the device through the editor helper, writing six string parameters and the TCP port
 * onto one connector. The string parameters are the IP address, name, type, manufacturer,
 * description and config version. After the save it renames the object to an identifier-form,
 * unique version of the IED name. The IP address and port are not read from the IED object; they
 * are looked up by IED name against the stub.
 */
using CdsObjectsHelper.Editors;
using CodeBase.Extensions;
using CodeObject;
using MMS.Client.Serializers;
using System.Collections.Generic;
using System.Linq;

namespace MMS.Client.IEDs
{
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{30AE15CF-719A-4215-ACA4-DB15DA35FECE}")]
	public class UpdateIED : IUpdateIED
	{
		public void Execute(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub iedStub, IED ied)
		{
			AP.Deps.EditorHelper.TryModifyAndSaveDevice(iedStub, editor =>
			{
				var deviceObject = editor.GetObject<PELTELOR.ElreVia.DeviceObject.IDeviceObject>(needsToChange: true);
				// The connector is fetched by a fixed id. If deviceObject is null, the connector
				// is null and both updates still run with it.
				var iedConnector = deviceObject?.Connectors.GetConnector(43512, null);

				UpdateStringParameterValues(iedStub, iedConnector, ied);
				UpdateIntParameterValues(iedStub, iedConnector, ied);
			});

			// The rename runs after the save callback. The name is first rebuilt as an identifier,
			// then made unique using the stub's object reference.
			var newIEDName = AP.Deps.RebuildAsIdentifierName.Execute(ied.Name);
			var uniqueName = AP.Deps.GetUniqueDeviceName.Execute(ObjectRef.ToObjectRef(iedStub), newIEDName);

			AP.Deps.ObjectMgr.RenameObject(iedStub.ProjectHandle, iedStub.ObjectGuid, uniqueName);
		}

		private void UpdateStringParameterValues(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub referenceStub, PELTELOR.ElreVia.DeviceObject.IConnector connector, IED ied)
		{
			var properties = GetProperties(referenceStub, ied);

			var filtered = GetFilteredProperties(properties);
			foreach(var property in filtered)
			{
				// Keys are cast to long to serve as parameter ids. The result of each TrySetValue
				// is not checked.
				AP.Deps.ParameterHelper.TrySetValue(property.Value, connector, (long)property.Key);
			}
		}

		private void UpdateIntParameterValues(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub referenceStub, PELTELOR.ElreVia.DeviceObject.IConnector connector, IED ied)
		{
			var port = GetPort(referenceStub, ied);
			// The port goes through the Int32 setter, apart from the string dictionary.
			AP.Deps.ParameterHelper.TrySetInt32Value(port, connector, MmsConstants.IEDTcpPortParameterId);
		}

		private Dictionary<int, string> GetFilteredProperties(Dictionary<int, string> properties)
		{
			return properties.ToDictionary(kv => kv.Key, kv => kv.Value);
		}

		/// <summary>
		/// Null IED fields become empty strings, so every parameter entry has a non-null value to
		/// write.
		/// </summary>
		private Dictionary<int, string> GetProperties(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub referenceStub, IED ied)
			=> new Dictionary<int, string>
			{
				{ MmsConstants.IEDIpAddressParameterId, GetParseIpAddress(referenceStub, ied) },
				{ MmsConstants.IEDNameParameterId, ied.Name ?? string.Empty },
				{ MmsConstants.IEDTypeParameterId, ied.Type ?? string.Empty },
				{ MmsConstants.IEDManufacturerParameterId, ied.Manufacturer ?? string.Empty },
				{ MmsConstants.IEDDescriptionParameterId, ied.Description ?? string.Empty },
				{ MmsConstants.IEDVersionParameterId, ied.ConfigVersion ?? string.Empty }
			};

		private string GetParseIpAddress(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub referenceStub, IED ied)
		{
			// The address found for this IED name is converted to a string by FromIPAddress before
			// it is stored.
			return CodeBase.Helper.ParameterHelper.FromIPAddress(AP.Deps.GetIpAddress.GetIpByIEDName(referenceStub, ied.Name));
		}

		private int GetPort(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub referenceStub, IED ied)
		{
			return AP.Deps.GetTcpPort.Execute(referenceStub, ied.Name);
		}
	}
}
