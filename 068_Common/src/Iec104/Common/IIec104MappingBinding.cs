using CodeBase.Mappings;
using DeviceBinding;

namespace Iec104.Common
{
    /// <summary>
    /// Defines the properties related to a mapping configuration.
    /// </summary>
    public interface IIec104MappingBinding : IDeviceBinding, IDeviceIndexed, IMapRangeable
    {
        /// <summary>
        /// Gets the type of the information object.
        /// </summary>
        int ObjectType { get; }

        /// <summary>
        /// Gets the number that identifies the information object in which this mapping object is mapping.
        /// The protocol limits this number to 16 777 215 (2<sup>24</sup> -1).
        /// </summary>
        int ObjectAddress { get; }

        /// <summary>
        /// Gets the length in bytes of the information object.
        /// </summary>
        int Size { get; }

        /// <summary>
        /// Gets the range of the mapping information object.
        /// </summary>
        string Range { get; }

        /// <summary>
        /// Gets the access name of the variable.
        /// </summary>
        string AccessName { get; }

        /// <summary>
        /// Gets the type of the variable.
        /// </summary>
        string MappingVariableType { get; }
    }
}
