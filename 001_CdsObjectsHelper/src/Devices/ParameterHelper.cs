namespace CdsObjectsHelper.Devices
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;
    using CommunityToolkit.Diagnostics;
    using System;

    /// <summary>
    /// Helper for work with connector parameters.
    /// </summary>
    [TypeGuid("{70AE8C24-7F67-4C3F-8BF1-ECBC238B0682}")]
    public class ParameterHelper : IParameterHelper
    {
        /// <summary>
        /// Conversion of raw parameter text into int and bool goes through this parser, so the
        /// accepted text forms are whatever its converters accept.
        /// </summary>
        private readonly IValueParser valueParser;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterHelper"/> class.
        /// </summary>
        public ParameterHelper()
            : this(CdsObjectsHelper.AP.Deps.ValueParser)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterHelper"/> class.
        /// </summary>
        /// <param name="valueParser">Low level value converter.</param>
        public ParameterHelper(IValueParser valueParser)
        {
            // Rejecting null here means every typed getter can call the parser without a null
            // check.
            Guard.IsNotNull(valueParser, nameof(valueParser));

            this.valueParser = valueParser;
        }

        /// <summary>
        /// Handle boolean value.
        /// </summary>
        /// <param name="connector">Device connector.</param>
        /// <param name="parameterId">Parameter id.</param>
        /// <param name="defaultValue">When boolean value not found return this value.</param>
        /// <returns>Boolean value or default.</returns>
        public bool GetBoolValue(IConnector connector, long parameterId, bool defaultValue)
        {
            return this.TryGetBoolValue(connector, parameterId, out bool result) ? result : defaultValue;
        }

        /// <summary>
        /// Handle data element path navigation.
        /// </summary>
        /// <param name="connector">Device connector.</param>
        /// <param name="parameterId">Parameter id.</param>
        /// <param name="subElementPath">Sub-element path.</param>
        /// <returns>Data element or null.</returns>
        public IDataElement GetDataElement(IConnector connector, long parameterId, string subElementPath)
        {
            // A null connector or an unknown parameter id both end up here as null, so callers
            // cannot tell the two apart.
            var parameter = this.GetParameter(connector, parameterId);
            if (parameter == null)
            {
                return null;
            }

            // A null, empty or whitespace-only path addresses the parameter itself rather than one
            // of its sub-elements.
            if (string.IsNullOrWhiteSpace(subElementPath))
            {
                return parameter;
            }

            // Path segments are separated by '/', e.g. "a/b" walks from the parameter into
            // sub-element "a" and then into its child "b". Segments are not trimmed, so "a/ b"
            // looks for a child named " b".
            var parts = subElementPath.Split('/');
            IDataElement element = parameter;
            foreach (var item in parts)
            {
                // Any segment not found aborts the whole walk with null; a partial match is never
                // returned. An empty segment, as produced by "a//b" or a trailing '/', has to
                // exist as a name to succeed.
                if (element.SubElements.Contains(item))
                {
                    element = element[item];
                }
                else
                {
                    return null;
                }
            }

            return element;
        }

        /// <summary>
        /// Return device connector parameter.
        /// </summary>
        /// <param name="connector">Device connector.</param>
        /// <param name="parameterId">Parameter id.</param>
        /// <returns>Parameter or null if paramter was not found.</returns>
        public IParameter GetParameter(IConnector connector, long parameterId)
        {
            // The Contains check comes before GetParameter so an unknown id yields null instead of
            // relying on how GetParameter treats a missing id.
            if (connector == null || !connector.HostParameterSet.Contains(parameterId))
            {
                return null;
            }

            return connector.HostParameterSet.GetParameter(parameterId);
        }

        /// <summary>
        /// Parse int32 value from connector parameter.
        /// </summary>
        /// <param name="connector">Device connector.</param>
        /// <param name="parameterId">Parameter id.</param>
        /// <param name="defaultValue">When value not found or nor parsable return this value.</param>
        /// <returns>Int32 value or default.</returns>
        public int GetInt32Value(IConnector connector, long parameterId, int defaultValue)
        {
            return this.TryGetInt32Value(connector, parameterId, out int result) ? result : defaultValue;
        }

        /// <summary>
        /// Low level value access support.
        /// </summary>
        /// <param name="connector">Device connector.</param>
        /// <param name="parameterId">Parameter id.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>A string that represents value of data element.</returns>
        public string GetValue(IConnector connector, long parameterId, string defaultValue)
        {
            return this.GetValue(connector, parameterId, null, defaultValue);
        }

        /// <summary>
        /// Low level value access support.
        /// </summary>
        /// <param name="connector">Device connector.</param>
        /// <param name="parameterId">Parameter id.</param>
        /// <param name="subElementPath">Sub-element path.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>A string that represents value of data element.</returns>
        public string GetValue(IConnector connector, long parameterId, string subElementPath, string defaultValue)
        {
            // A found element whose value is null also returns null here, not the default, because
            // TryGetValue still reports success.
            return this.TryGetValue(connector, parameterId, subElementPath, out string result) ? result : defaultValue;
        }

        /// <summary>
        /// Parse int32 value from connector parameter.
        /// </summary>
        /// <param name="connector">Device connector.</param>
        /// <param name="parameterId">Parameter id.</param>
        /// <param name="result">Parameter value.</param>
        /// <returns>If true, parse was success.</returns>
        public bool TryGetInt32Value(IConnector connector, long parameterId, out int result)
        {
            var parameter = this.GetParameter(connector, parameterId);
            if (parameter == null)
            {
                result = 0;
                return false;
            }

            // A parameter that exists but whose text does not parse reports false, so
            // GetInt32Value falls back to its default in that case too.
            return this.valueParser.TryParseInt32(parameter.Value, out result);
        }

        /// <summary>
        /// Parse boolean value from connector parameter.
        /// </summary>
        /// <param name="connector">Device connector.</param>
        /// <param name="parameterId">Parameter id.</param>
        /// <param name="result">Parameter value.</param>
        /// <returns>If true, parse was success.</returns>
        public bool TryGetBoolValue(IConnector connector, long parameterId, out bool result)
        {
            var parameter = this.GetParameter(connector, parameterId);
            if (parameter == null)
            {
                result = false;
                return false;
            }

            // Which texts count as true or false is decided by the bool converter, for example
            // "TRUE", "false", "0" or "1".
            return this.valueParser.TryParseBool(parameter.Value, out result);
        }

        /// <summary>
        /// Low level value access support.
        /// </summary>
        /// <param name="connector">Device connector.</param>
        /// <param name="parameterId">Parameter id.</param>
        /// <param name="result">Value of data element.</param>
        /// <returns>If true, value of data element was successfully read.</returns>
        public bool TryGetValue(IConnector connector, long parameterId, out string result)
        {
            return this.TryGetValue(connector, parameterId, null, out result);
        }

        /// <summary>
        /// Low level value access support.
        /// </summary>
        /// <param name="newValue">Sets the A string value of data element.</param>
        /// <param name="connector">Device connector.</param>
        /// <param name="parameterId">Parameter id.</param>
        /// <returns>If true, value of data element was successfully set.</returns>
        public bool TrySetInt32Value(int newValue, IConnector connector, long parameterId)
        {
            // The int is written as plain decimal text with no quotes, e.g. -5 becomes "-5".
            return this.TrySetValue($"{newValue}", connector, parameterId);
        }

        /// <summary>
        /// Low level value access support.
        /// </summary>
        /// <param name="newValue">Sets the A string value of parameter.</param>
        /// <param name="connector">Device connector.</param>
        /// <param name="parameterId">Parameter id.</param>
        /// <returns>If true, value of data element was successfully set.</returns>
        public bool TrySetValue(string newValue, IConnector connector, long parameterId)
        {
            return this.TrySetValue(newValue, connector, parameterId, null);
        }

        /// <summary>
        /// Low level value access support.
        /// </summary>
        /// <param name="newValue">Sets the A string value of data element.</param>
        /// <param name="connector">Device connector.</param>
        /// <param name="parameterId">Parameter id.</param>
        /// <param name="subElementPath">Sub-element path.</param>
        /// <returns>If true, value of data element was successfully set.</returns>
        public bool TrySetValue(string newValue, IConnector connector, long parameterId, string subElementPath)
        {
            // A null value is refused up front and never reaches the element, so nothing is
            // written.
            if (newValue == null)
            {
                return false;
            }

            var dataElement = this.GetDataElement(connector, parameterId, subElementPath);
            if (dataElement == null)
            {
                return false;
            }

            // Only this line changes state; a false result from this method guarantees nothing was
            // written.
            dataElement.Value = newValue;
            return true;
        }

        private bool TryGetValue(IConnector connector, long parameterId, string subElementPath, out string result)
        {
            var dataElement = this.GetDataElement(connector, parameterId, subElementPath);
            if (dataElement == null)
            {
                result = null;
                return false;
            }

            // Success means the element was found, even when its value is null or empty.
            result = dataElement.Value;
            return true;
        }
    }
}
