namespace CodeBase.IoMappings
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using CodeBase.Extensions;

    /// <summary>
    /// Provide all IO mappings.
    /// </summary>
    public static class IoMappingProvider
    {
        /// <summary>
        /// Get all IO MAppings of the project.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>A dictionary where the key is the device and the value a list of the device's IO mappings.</returns>
        [System.Obsolete("MULTI-TARGET.")]
        public static Dictionary<IMetaObject, List<IoMapping>> GetIoMappings(int projectHandle)
        {
            return GetIoMappings(AP.Deps.ObjectMgr.GetAllDevices(projectHandle));
        }

        /// <summary>
        /// Get all IO Mappings of the devices.
        /// </summary>
        /// <param name="deviceObjects">The device objects.</param>
        /// <returns>A dictionary where the key is the device and the value a list of the device's IO mappings.</returns>
        public static Dictionary<IMetaObject, List<IoMapping>> GetIoMappings(IEnumerable<PELTELOR.ElreVia.DeviceObject.IDeviceObject> deviceObjects)
        {
            // A device whose MetaObject equals an earlier one overwrites that device's list rather
            // than merging with it.
            var ioMappingsPerDevice = new Dictionary<IMetaObject, List<IoMapping>>();

            foreach (var deviceObj in deviceObjects)
            {
                var ioMappingsPerMetaObject = new List<IoMapping>();
                // The list is registered before it is filled, so a device with no connectors or
                // mappings still gets a key with an empty list.
                ioMappingsPerDevice[deviceObj.MetaObject] = ioMappingsPerMetaObject;

                // One entry is added per variable mapping, so a sub-element with several mapped
                // variables yields several entries sharing the same offsets.
                foreach (var con in deviceObj.Connectors.Cast<IConnector>())
                {
                    foreach (var par in con.HostParameterSet.Cast<IParameter>())
                    {
                        foreach (var subElement in par.SubElements.Cast<IDataElement7>())
                        {
                            foreach (var varMap in subElement.IoMapping.VariableMappings.Cast<IVariableMapping>())
                            {
                                // The byte offset comes from the parameter's visible name and the
                                // bit offset from the sub-element; both go through the invariant
                                // culture so the result does not depend on the user's locale.
                                ioMappingsPerMetaObject.Add(new IoMapping(
                                    varMap.Variable,
                                    CommonCode.GetByteOffset(par.VisibleName),
                                    int.Parse(subElement.GetBitOffset().ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture),
                                    par.ChannelType,
                                    subElement.LanguageModelPositionId));
                            }
                        }
                    }
                }
            }

            return ioMappingsPerDevice;
        }
    }
}
