using System;
using PELTELOR.ElreVia.DeviceObject;

namespace DeviceBinding.ParameterBinding
{
	/// <summary>
	/// Class mainly use for binding non-vendor parameters (typically MapTo on
	/// some vendor property). Can be also use for binding list header, where access
	/// is specified by 'firstParameterId'.
	/// </summary>
	internal class ParameterBind : ParameterBindAbstract
	{
		public ParameterBind(IDeviceMatch deviceMatch, long parameterId, string subElementPath, int? groupId,
			bool ignoreDefaultVerifier, bool ignoreWhenNonExistent, string existPropertyName, object defaultValue)
			: base(deviceMatch, subElementPath, groupId, ignoreDefaultVerifier, ignoreWhenNonExistent, existPropertyName, defaultValue)
		{
			Id = parameterId;
		}

		/// <summary>
		/// Returns id of a Parameter or ParameterListHeader.
		/// </summary>
		public long Id { get; private set; }

		/// <inheritdoc />
		public override IDataElement GetDataElement(IConnector connector)
		{
			return AP.Deps.DeviceEditorWrapperFactory.GetDataElement(connector, Id, SubElementPath);
		}

		/// <inheritdoc />
		public override ParameterReference GetParameterReference(IDeviceBinding deviceBinding)
		{
			// Indexed bindings need the list header to compute the item id, so they are rejected
			// here.
			if (deviceBinding is IDeviceIndexed)
			{
				throw new ArgumentException("The 'deviceBinding' can not be IDeviceIndexed. In this case must be use ParameterIndexedBind.", nameof(deviceBinding));
			}
			var meta = deviceBinding.MetaObject;
			return new ParameterReference(FindConnector(meta).ConnectorId, Id, SubElementPath);
		}
	}
}
