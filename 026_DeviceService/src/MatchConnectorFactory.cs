/*
 * Creates connector predicates: a shared one that accepts any connector, null included, and
 * per-module-type ones built by Create.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace DeviceService
{
    [TypeGuid("{d54e2c68-3096-43b8-8bef-b6f9b9d72b55}")]
    public class MatchConnectorFactory : IMatchConnectorFactory
    {
        private static readonly MatchConnectorCriteria MatchAnyConnector =
            explicitConnector => true;

        public MatchConnectorCriteria DefaultMatchAnyConnector
        {
            get { return MatchAnyConnector; }
        }

        /// <summary>
        /// For example, Create(3) accepts a connector whose ModuleType is 3 and rejects one with
        /// ModuleType 5 or a null connector. Zero or negative types are rejected up front.
        /// </summary>
        public MatchConnectorCriteria Create(int expectedModuleType)
        {
            if (expectedModuleType <= 0)
                throw new ArgumentException("Argument must be greater than zero.", "expectedModuleType");

            return explicitConnector => MatchExpectedConnector(explicitConnector, expectedModuleType);
        }

        private static bool MatchExpectedConnector(IExplicitConnector explicitConnector, int expectedModuleType)
        {
            if (explicitConnector == null)
                return false;

            if (explicitConnector.ModuleType != expectedModuleType)
                return false;

            return true;
        }
    }
}
