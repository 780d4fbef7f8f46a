/*
 * Predicate delegate over an explicit connector, used as a connector match criterion.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace DeviceService
{
	public delegate bool MatchConnectorCriteria(IExplicitConnector explicitConnector);
}
