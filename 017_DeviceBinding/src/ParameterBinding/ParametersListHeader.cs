using System.Globalization;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Extensions;
using DeviceBinding.ParameterBinding;

namespace DeviceBinding.ParameterBinding
{
	/// <summary>
	/// Represents generic header of list of parameters.
	/// </summary>
	/// <remarks>
	/// Note that assumes the header (and generic item header too) has following
	/// structure of sub-elements (but not necesarry in given order):
	///
	/// v MaxCount
	///		v Value: Int /* This sub-element will present only at generic header */
	/// v Count
	///		v Value: Int
	/// v DefaultParameterId
	///		v Value: Int
	///	v FirstParameterId
	///		v Value: Int
	///	v {@ItemIdentification}
	///		v Value: VendorSpecific
	/// </remarks>
	public class ParametersListHeader : IParametersListHeader
	{
		private const string CountElementName = "Count";
		private const string MaxCountElementName = "MaxCount";
		private const string DefaultParameterIdElementName = "DefaultParameterId";
		private const string FirstParameterIdElementName = "FirstParameterId";

		#region Private constructor

		/// <summary>
		/// Instances are only created by GetParametersListHeader.
		/// </summary>
		private ParametersListHeader()
		{
		}

		#endregion

		#region Public properties

		public int Count
		{
			get;
			set;
		}

		public int MaxCount
		{
			get;
			set;
		}

		public long DefaultParameterId
		{
			get;
			set;
		}

		public long FirstParameterId
		{
			get;
			set;
		}

		public int ConnectorId { get; private set; }

		#endregion

		#region Private properties

		/// <summary>
		/// Id of header.
		/// </summary>
		private long HeaderId
		{
			get;
			set;
		}

		#endregion

		/// <summary>
		/// Creates new list header based on parameter with specified <paramref name="parameterListHeaderId"/>.
		/// </summary>
		/// <returns>
		/// If parameter with specified <paramref name="parameterListHeaderId"/> does not exist <see langword="null"/>
		/// returned.
		/// </returns>
		public static ParametersListHeader GetParametersListHeader(IConnector connector, long parameterListHeaderId)
		{
			// Every sub-element is parsed with the invariant culture; a missing sub-element or a
			// non-numeric value throws rather than returning null.
			IParameter parameter = connector.HostParameterSet.GetParameter(parameterListHeaderId);
			if (parameter != null)
			{
				return new ParametersListHeader
				{
					HeaderId = parameterListHeaderId,
					Count = int.Parse(parameter.SubElements[CountElementName].Value, CultureInfo.InvariantCulture),
					MaxCount = int.Parse(parameter.SubElements[MaxCountElementName].Value, CultureInfo.InvariantCulture),
					DefaultParameterId = long.Parse(parameter.SubElements[DefaultParameterIdElementName].Value, CultureInfo.InvariantCulture),
					FirstParameterId = long.Parse(parameter.SubElements[FirstParameterIdElementName].Value, CultureInfo.InvariantCulture),
					ConnectorId = connector.ConnectorId
				};
			}

			return null;
		}

		/// <summary>
		/// Writes all four values back to the header parameter through the editor, formatted with
		/// the invariant culture to match the parsing.
		/// </summary>
		public void Save(IDeviceEditorWrapper deviceEditor)
		{
			string count = Count.ToString(CultureInfo.InvariantCulture);
			string maxCount = MaxCount.ToString(CultureInfo.InvariantCulture);
			string defaultParameter = DefaultParameterId.ToString(CultureInfo.InvariantCulture);
			string firstParameterId = FirstParameterId.ToString(CultureInfo.InvariantCulture);

			deviceEditor.SetDataElementValue(count, ConnectorId, HeaderId, CountElementName);
			deviceEditor.SetDataElementValue(maxCount, ConnectorId, HeaderId, MaxCountElementName);
			deviceEditor.SetDataElementValue(defaultParameter, ConnectorId, HeaderId, DefaultParameterIdElementName);
			deviceEditor.SetDataElementValue(firstParameterId, ConnectorId, HeaderId, FirstParameterIdElementName);
		}
	}
}
