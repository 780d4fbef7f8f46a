namespace CodeBase.Helper
{
    using System;
    using System.Globalization;

    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Helper Class to get parameter values.
    /// </summary>
    public static class ParameterHelper
    {
        /// <summary>
        /// Modifies the IP parameter value to be able to be interpreted as a IP address.
        /// </summary>
        /// <param name="devDescAddress">The IP value.</param>
        /// <returns>The modified IP string.</returns>
        /// <remarks>EVSATRO sometimes store addresses as "192, 168, 1, 2" instead of "192.168.1.2".</remarks>
        public static string ToIPAddress(this string devDescAddress)
        {
            // the dev desc shows the address as [192.168.1.1], remove the square brackets
            return devDescAddress.Trim('[', ']').Replace(", ", ".").Replace(",", ".");
        }

        /// <summary>
        /// Formats a IP string to be stored at the parameter.
        /// </summary>
        /// <param name="address">The IP value.</param>
        /// <returns>The modified IP string.</returns>
        public static string FromIPAddress(string address)
        {
            ////System.Globalization.CultureInfo.InvariantCulture => culture ignored (no culture dependency)
            return string.Format(CultureInfo.InvariantCulture, "[{0}]", address.Replace(".", ", "));
        }

        /// <summary>
        /// Gets the connector parameter.
        /// </summary>
        /// <param name="lparameterId">Id of the parameter.</param>
        /// <param name="connector">Connector where the parameter should be searched.</param>
        /// <returns>The requested parameter if existent; <code>null</code> otherwise.</returns>
        public static IParameter8 GetConnectorParameter(long lparameterId, IConnector connector)
        {
            // A connector without a host parameter set yields null instead of throwing.
            if (connector == null || connector.HostParameterSet == null)
            {
                return null;
            }

            // A parameter that exists but is not an IParameter8 also yields null.
            return connector.HostParameterSet.GetParameter(lparameterId) as IParameter8;
        }

        /// <summary>
        /// Tells whether a parameter is hidden, that is, it grants no offline access.
        /// </summary>
        /// <param name="parameter">The parameter, or <code>null</code>.</param>
        /// <returns><code>true</code> if the parameter exists and is hidden; <code>false</code> otherwise.</returns>
        public static bool IsHidden(IParameter parameter)
        {
            return parameter != null && parameter.GetAccessRight(false) == AccessRight.None;
        }
    }
}
