/*
 * Attribute that picks connectors by interface name or by module type, optionally narrowed to one
 * connector role. IsValidConnector judges a single connector; FindConnectors filters a collection
 * through it lazily, and FindConnector returns the first match or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace DeviceBinding
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public sealed class ConnectorBindAttribute : Attribute
    {
        public ConnectorBindAttribute(string interfaceName)
        {
            // Null and empty both throw ArgumentNullException, so name-based attributes always
            // carry a non-empty InterfaceName.
            if (string.IsNullOrEmpty(interfaceName))
            {
                throw new ArgumentNullException(nameof(interfaceName));
            }

            InterfaceName = interfaceName;
        }

        public ConnectorBindAttribute(string interfaceName, ConnectorRole connectorRole)
            : this(interfaceName)
        {
            ConnectorRole = connectorRole;
        }

        /// <summary>
        /// Module-type constructors leave InterfaceName null, so only the ModuleType test applies.
        /// </summary>
        public ConnectorBindAttribute(int moduleType)
        {
            ModuleType = moduleType;
        }

        public ConnectorBindAttribute(int moduleType, ConnectorRole connectorRole)
            : this(moduleType)
        {
            ConnectorRole = connectorRole;
        }

        /// <summary>
        /// InterfaceName
        /// </summary>
        public string InterfaceName { get; private set; }

        /// <summary>
        /// ModuleType
        /// </summary>
        public int? ModuleType { get; private set; }

        /// <summary>
        /// ConnectorRole
        /// </summary>
        public ConnectorRole? ConnectorRole { get; private set; }

        /// <summary>
        /// Determines whether the specified IConnector instance is valid.
        /// </summary>
        public bool IsValidConnector(IConnector connector)
        {
            IConnector iConnector = null;
            // The name test comes first; ModuleType is only checked when the name is unset or
            // differs, and name-based constructors never set ModuleType, so each attribute uses
            // one criterion.
            if ((!string.IsNullOrEmpty(InterfaceName)) && (InterfaceName == connector.Interface))
            {
                iConnector = connector;
            }
            else if (ModuleType.HasValue)
            {
                if (ModuleType.Value == connector.ModuleType)
                {
                    iConnector = connector;
                }
            }

            if (iConnector == null)
            {
                return false;
            }
            else
            {
                // Example: an attribute for module type 3 without a role accepts every connector
                // of module type 3; with a role, the roles must also be equal.
                if (ConnectorRole.HasValue)
                {
                    return ConnectorRole.Value == connector.ConnectorRole;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// FindConnectors
        /// </summary>
        public IEnumerable<IConnector> FindConnectors(IConnectorCollection connectorCollection)
        {
            // Deferred: the collection is walked only when the result is enumerated, and again on
            // every enumeration.
            foreach (IConnector connector in connectorCollection)
            {
                if (IsValidConnector(connector))
                {
                    yield return connector;
                }
            }
        }

        /// <summary>
        /// FindConnector
        /// </summary>
        public IConnector FindConnector(IConnectorCollection connectorCollection)
        {
            // Null when the collection is empty or nothing matches.
            return FindConnectors(connectorCollection).FirstOrDefault();
        }
    }
}
