namespace CodeBase.Extensions
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Defines the <see cref="ConnectorCollectionExtension"/> class used to customize standard ELREVIA <see cref="IConnectorCollection"/> object.
    /// </summary>
    public static class ConnectorCollectionExtension
    {
        /// <summary>
        /// Get the specific <see cref="IConnector"/> from the <see cref="IConnectorCollection"/>.
        /// </summary>
        /// <param name="cc">The object to cast the first model of.</param>
        /// <param name="interfaceName">The interface to compare to.</param>
        /// <param name="connectorRole">The connector role to compare to.</param>
        /// <returns>
        /// Returns the found <see cref="IConnector"/>, returns null if not found.
        /// </returns>
        public static IConnector GetConnector(this IConnectorCollection cc, string interfaceName, ConnectorRole? connectorRole = null)
        {
            // The first connector in collection order wins; when no role is given, the role is
            // ignored.
            foreach (IConnector connector in cc)
            {
                if (connectorRole is ConnectorRole actualConnectorRole)
                {
                    // Interface names are compared with ordinal, case-sensitive string equality.
                    if (connector.Interface == interfaceName && connector.ConnectorRole == actualConnectorRole)
                    {
                        return connector;
                    }
                }
                else if (connector.Interface == interfaceName)
                {
                    return connector;
                }
            }

            return null;
        }

        /// <summary>
        /// Get the specific <see cref="IConnector"/> from the <see cref="IConnectorCollection"/>.
        /// </summary>
        /// <param name="cc">The object to cast the first model of.</param>
        /// <param name="moduleType">The module type to compare to.</param>
        /// <param name="connectorRole">The connector role to compare to.</param>
        /// <returns>
        /// Returns the found <see cref="IConnector"/>, returns null if not found.
        /// </returns>
        public static IConnector GetConnector(this IConnectorCollection cc, int moduleType, ConnectorRole? connectorRole = null)
        {
            // The role rule and first-match order are the same as in the interface-name overload.
            foreach (IConnector connector in cc)
            {
                if (connectorRole is ConnectorRole actualConnectorRole)
                {
                    if (connector.ModuleType == moduleType && connector.ConnectorRole == actualConnectorRole)
                    {
                        return connector;
                    }
                }
                else if (connector.ModuleType == moduleType)
                {
                    return connector;
                }
            }

            return null;
        }

        /// <summary>
        /// Get the first connector from the <see cref="IConnectorCollection"/>.
        /// </summary>
        /// <param name="cc">The object to cast the first model of.</param>
        /// <returns>
        /// Returns the first <see cref="IConnector"/>, returns null if not found.
        /// </returns>
        public static IConnector GetFirstConnector(this IConnectorCollection cc)
        {
            return cc.Cast<IConnector>().FirstOrDefault();
        }

        /// <summary>
        /// Get the specific <see cref="IConnector"/> by its ID.
        /// </summary>
        /// <param name="cc">The object to cast the first model of.</param>
        /// <param name="connectorId">The wanted connector Id.</param>
        /// <returns>
        /// Returns the <see cref="IConnector"/>.
        /// </returns>
        [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1000:KeywordsMustBeSpacedCorrectly", Justification = "TODO: Fix and remove this when possible")]
        public static IConnector GetById(this IConnectorCollection cc, int connectorId)
        {
            // Id lookup needs IConnectorCollection2; any other collection throws instead of
            // returning null.
            if (cc is IConnectorCollection2 connectorCollection2)
            {
                return connectorCollection2.GetById(connectorId);
            }

            throw new ArgumentException("Couldn't be able to cast cc to IConnectorCollection2.", nameof(cc));
        }
    }
}
