/*
 * Pairs a connector-matching delegate with a device filter: MatchConnector forwards to the
 * delegate, and MatchChild accepts a child when the filter returns an include for it.
 */
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
namespace DeviceService
{
	internal class ConnectorRelationship : IConnectorRelationship
	{
		private readonly MatchConnectorCriteria _matchConnector;

		private readonly IDeviceFilter _filter;

		public IDeviceFilter Filter => _filter;

		public ConnectorRelationship(MatchConnectorCriteria matchConnector, IDeviceFilter filter)
		{
			_ = matchConnector ?? throw new ArgumentNullException("matchConnector");
			_matchConnector = matchConnector;
			// A null filter falls back to the factory's default any-device filter instead of
			// failing.
			_filter = filter ?? AP.Deps.DeviceConstraintsFactory.DefaultFilterAnyDevice;
		}

		public bool MatchConnector(IExplicitConnector explicitConnector)
		{
			return _matchConnector(explicitConnector);
		}

		public bool MatchChild(IDeviceIdentification childIdentification)
		{
			return Filter.GetInclude(childIdentification) != null;
		}
	}
}
