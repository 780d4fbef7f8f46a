/*
 * Creates connector match criteria from an integer type, plus an any-connector default.
 */
namespace DeviceService
{
	public interface IMatchConnectorFactory
    {
		MatchConnectorCriteria DefaultMatchAnyConnector
		{
			get;
		}

		MatchConnectorCriteria Create(int expectedType);
    }
}
