/*
 * Binds a property of an indexed device binding to one item of a parameter list, where a header
 * parameter stores the default and first item ids. An item's parameter id is the header's
 * FirstParameterId plus the binding's Index. GetDataElement reads the default parameter as a
 * template for every item, and AddParameter creates a new item parameter that copies its settings
 * from that default parameter.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Extensions;
using DeviceBinding.ParameterBinding;

namespace DeviceBinding.ParameterBinding
{
	/// <summary>
	/// Binds parameters from '*List' vendor parameter.
	/// </summary>
	internal class ParameterIndexedBind : ParameterBindAbstract
	{
		/// <summary>
		/// parameterHeaderId is the id of the list header parameter, not of any item; the header is
		/// read again from the connector on each call.
		/// </summary>
		public ParameterIndexedBind(IDeviceMatch deviceMatch, long parameterHeaderId, string subElementPath, int? groupId,
			bool ignoreDefaultVerifier, bool ignoreWhenNonExistent, string existPropertyName, object defaultValue)
			: base(deviceMatch, subElementPath, groupId, ignoreDefaultVerifier, ignoreWhenNonExistent, existPropertyName, defaultValue)
		{
			HeaderId = parameterHeaderId;
		}

		public long HeaderId { get; private set; }

		/// <summary>
		/// Returns data element from the <see cref="HeaderId"/> parameter.
		/// </summary>
		public override IDataElement GetDataElement(IConnector connector)
		{
			// Describes the list through its default parameter, so the result does not depend on
			// any item index.
			ParametersListHeader listHeader = ParametersListHeader.GetParametersListHeader(connector, HeaderId);
			return AP.Deps.DeviceEditorWrapperFactory.GetDataElement(connector, listHeader.DefaultParameterId, SubElementPath);
		}

		/// <inheritdoc />
		public override ParameterReference GetParameterReference(IDeviceBinding deviceBinding)
		{
			var indexedDeviceBinding = deviceBinding as IDeviceIndexed;
			// A null deviceBinding passes this check, while a non-null binding that is not
			// IDeviceIndexed is rejected.
			if (deviceBinding != null && indexedDeviceBinding == null)
			{
				throw new ArgumentException("Invalid parameter index. The 'deviceBinding' argument must implement IDeviceIndexed too.");
			}

			var meta = deviceBinding.MetaObject;
			IConnector connector = FindConnector(meta);
			var listHeader = ParametersListHeader.GetParametersListHeader(connector, HeaderId);
			// For example, FirstParameterId 1000 and Index 3 give parameter id 1003.
			long parameterId = listHeader.FirstParameterId + indexedDeviceBinding.Index;
			return new ParameterReference(connector.ConnectorId, parameterId, SubElementPath);
		}

		public void AddParameter(IDeviceEditorWrapper deviceEditor, long parameterId)
		{
			IConnector connector = FindConnector(deviceEditor.GetObjectToModify());
			ParametersListHeader listHeader = ParametersListHeader.GetParametersListHeader(connector, HeaderId);

			// This inverts the id mapping: id 1003 with FirstParameterId 1000 gives index 3.
			long parameterIndex = parameterId - listHeader.FirstParameterId;

			var refParameter = connector.HostParameterSet.GetParameter(listHeader.DefaultParameterId) as IParameter10;
			Debug.Assert(refParameter != null);

			// Pads the index to five digits, so index 3 becomes "Item_00003".
			string parameterName = string.Format(CultureInfo.InvariantCulture, "Item_{0:00000}", parameterIndex);
			// The new parameter takes both access rights and the parameter type from the default
			// parameter, with channel type None.
			var newParameter = connector.HostParameterSet.AddParameter(parameterId, parameterName, refParameter.GetAccessRight(true), refParameter.GetAccessRight(false), ChannelType.None, refParameter.ParamType) as IParameter12;
			Debug.Assert(newParameter != null);

			// Section and download setting are copied after creation, so the new item matches the
			// default parameter.
			newParameter.MoveToSection(refParameter.Section);
			newParameter.SetDownload(refParameter.Download);
		}
	}
}
