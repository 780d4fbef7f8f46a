using System.Collections.Generic;

namespace CdsObjectsHelper.Devices
{
    /// <summary>
    /// Creates the criteria that tell which device identifications a rule applies to.
    /// </summary>
    public interface IMatchDeviceFactory
    {
        MatchDeviceCriteria DefaultMatchAnyDevice { get; }

        MatchDeviceCriteria Create(int expectedType, string expectedId, string expectedVersion);

        MatchDeviceCriteria Create(int expectedType, string expectedId);

        MatchDeviceCriteria CreateAny(IEnumerable<MatchDeviceCriteria> matchesCriteria);
    }
}
