/*
 * Immutable address of a parameter: connector id, parameter id and an optional sub-element path,
 * null by default.
 */
namespace DeviceBinding
{
    public class ParameterReference
    {
        /// <summary>
        /// Copies the three values only, so a ParameterReference2 argument loses its extra fields.
        /// </summary>
        public ParameterReference(ParameterReference paramRef)
            : this(paramRef.ConnectorId, paramRef.ParameterId, paramRef.SubElementPath)
        {
        }

        public ParameterReference(int connectorId, long parameterId, string subElementPath = null)
        {
            ConnectorId = connectorId;
            ParameterId = parameterId;
            SubElementPath = subElementPath;
        }

        public int ConnectorId { get; private set; }

        public long ParameterId { get; private set; }

        public string SubElementPath { get; private set; }
    }
}
