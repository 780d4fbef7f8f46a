using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Extensions;
using DeviceBinding.ParameterBinding;

namespace DeviceBinding.ParameterBinding
{
	/// <summary>
	/// Represents a binding between parameter(s) and device binding property.
	/// </summary>
	internal abstract class ParameterBindAbstract
	{
		/// <summary>
		/// Returns data element from specified <paramref name="connector"/>.
		/// </summary>
		/// <param name="connector">Connector to be use for data element pointing.</param>
		/// <returns>Data element</returns>
		public abstract IDataElement GetDataElement(IConnector connector);

		/// <summary>
		/// Returns parameter reference to be use for data point access.
		/// </summary>
		/// <param name="deviceBinding">Device binding used as a context for parameter reference creation.</param>
		/// <returns>Parameter reference</returns>
		public abstract ParameterReference GetParameterReference(IDeviceBinding deviceBinding);

		/// <summary>
		/// Shared settings of a parameter bind; the device match locates the connector for a meta
		/// object.
		/// </summary>
		protected ParameterBindAbstract(IDeviceMatch deviceMatch, string subElementPath, int? groupId, bool ignoreDefaultVerifier, bool ignoreWhenNonExistent, string existPropertyName, object defaultValue)
		{
			DeviceMatch = deviceMatch;
			SubElementPath = subElementPath;
			GroupId = groupId;
			IgnoreDefaultVerifier = ignoreDefaultVerifier;
			IgnoreWhenNonExistent = ignoreWhenNonExistent;
			ExistPropertyName = existPropertyName;
			DefaultValue = defaultValue;
		}

		public IDeviceMatch DeviceMatch { get; }


		/// <summary>
		/// Specifies a relation to connector.
		/// </summary>
		public string SubElementPath
		{
			get;
			private set;
		}

		/// <summary>
		/// Specifies a group id to be used for verifier related to a specified group in a device binding. If 
		/// <see langword="null"/> is used, no group id is specified and verifier will not be instantiated
		/// for a device binding, respectivelly it will not be instantiated for a specified property.
		/// </summary>
		public int? GroupId
		{
			get;
			private set;
		}

		/// <summary>
		/// If 'true', no default commands (constructed from element) will be added to command list of verifier. If 'false', default commands
		/// will be added.
		/// </summary>
		public bool IgnoreDefaultVerifier
		{
			get;
			private set;
		}

		/// <summary>
		/// If 'true', the property will be ignored when parameter does not exist.
		/// </summary>
		public bool IgnoreWhenNonExistent { get; private set; }

		/// <summary>
		/// When <see cref="IgnoreWhenNonExistent"/> is <see langword="true"/>, than this name must be specified..
		/// </summary>
		public string ExistPropertyName { get; }

		/// <summary>
		/// When <see cref="IgnoreWhenNonExistent"/> is <see langword="true"/>, than a default value must be specified..
		/// </summary>
		public object DefaultValue { get; }

		/// <summary>
		/// Finds the connector holding the bound parameters for the given meta object.
		/// </summary>
		public IConnector FindConnector(IMetaObject metaObject) => DeviceMatch.FindConnector(metaObject);
	}
}
