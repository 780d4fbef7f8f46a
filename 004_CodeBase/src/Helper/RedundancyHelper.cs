namespace CodeBase.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Helper for redundancy specific elements.
    /// </summary>
    public static class RedundancyHelper
    {
        /// <summary>
        /// The parameter id for "Enable_CPU_Redundancy" parameter.
        /// </summary>
        public const long EnableCpuRedundancyParameterId = 2231369739;

        /// <summary>
        /// The parameter id for "Enable_Cluster_Redundancy" parameter.
        /// </summary>
        public const long EnableClusterRedundancyParameterId = 2231369733;

        /// <summary>
        /// The parameter id for "Primary_CPU_GUID" parameter.
        /// </summary>
        private const long PrimaryCpuGuidParameterId = 2231369740;

        /// <summary>
        /// The category id for CPU devices.
        /// </summary>
        private const int CpuCategoryId = 43000;

        /// <summary>
        /// The category id for Target devices.
        /// </summary>
        private const int TargetCategoryId = 4096;

        /// <summary>
        /// Gets a value indicating whether the given <paramref name="objectGuid"/> is the primary CPU.
        /// This method simply validates if the passed <paramref name="objectGuid"/> is a CPU,
        /// otherwise, this method returns true.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The object GUID.</param>
        /// <returns>
        ///   <c>true</c> if the GUID is the primary CPU; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsPrimaryCpu(int projectHandle, System.Guid objectGuid)
        {
            // Anything that is not a redundancy-capable CPU, or a project with no primary
            // configured, counts as primary.
            var metaObject = AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
            if (metaObject != null && HasCpuRedundancyParameter(metaObject))
            {
                IMetaObjectStub primaryCpu = GetPrimaryCpu(metaObject.ProjectHandle);

                if (primaryCpu != null)
                {
                    return primaryCpu.ObjectGuid == metaObject.ObjectGuid;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets a value indicating whether the <paramref name="objectGuid"/> is a CPU.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The object GUID.</param>
        /// <returns>
        ///   <c>true</c> if the specified object GUID is CPU; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsCpu(int projectHandle, System.Guid objectGuid)
        {
            var metaObject = AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
            if (metaObject != null)
            {
                IDeviceObject deviceObject = metaObject.Object as IDeviceObject;
                if (deviceObject != null)
                {
                    // DeviceInfo is assumed non-null for any device object.
                    return deviceObject.DeviceInfo.Categories.Contains(CpuCategoryId);
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the device object of the CPU that is primary.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>Null if no primary CPU is found, otherwise an <see cref="IDeviceObject"/> instance.</returns>
        [Obsolete("MULTI-TARGET. Use Evsatro.Devices.NextoDeviceHelper.GetNextoCpuDeviceFrom().")]
        public static IDeviceObject GetPrimaryCpuDeviceObject(int projectHandle)
        {
            IMetaObjectStub primaryCpuMetaObjectStub = GetPrimaryCpu(projectHandle);
            IDeviceObject primaryCpuDeviceObject = null;

            if (primaryCpuMetaObjectStub != null)
            {
                // The primary is matched by GUID among CPU-category devices, so a primary GUID
                // pointing at a non-CPU object gives null.
                primaryCpuDeviceObject = GetDevicesByCategory(projectHandle, CpuCategoryId)
                    .Where(x => x.MetaObject.ObjectGuid == primaryCpuMetaObjectStub.ObjectGuid)
                    .FirstOrDefault();
            }

            return primaryCpuDeviceObject;
        }

        /// <summary>
        /// Gets the device object of the CPU that is not primary.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>Null if no secondary CPU is found, otherwise an <see cref="IDeviceObject"/> instance.</returns>
        [Obsolete("MULTI-TARGET. Use Evsatro.Devices.NextoDeviceHelper.GetNextoSecundaryCpuDeviceFrom().")]
        public static IDeviceObject GetSecondaryCpuDeviceObject(int projectHandle)
        {
            IMetaObjectStub primaryCpuMetaObjectStub = GetPrimaryCpu(projectHandle);
            IDeviceObject secondaryCpuDeviceObject = null;
            if (primaryCpuMetaObjectStub != null)
            {
                // With more than two CPUs, the first non-primary one in object order is returned.
                secondaryCpuDeviceObject = GetDevicesByCategory(projectHandle, CpuCategoryId)
                    .Where(x => x.MetaObject.ObjectGuid != primaryCpuMetaObjectStub.ObjectGuid)
                    .FirstOrDefault();
            }

            return secondaryCpuDeviceObject;
        }

        /// <summary>
        /// Determines whether the specified meta object
        /// has CPu redundancy parameter.
        /// </summary>
        /// <param name="metaObject">The meta object.</param>
        /// <returns> <c>true</c> if the specified meta object
        /// has CPu redundancy parameter. </returns>
        private static bool HasCpuRedundancyParameter(IMetaObject metaObject)
        {
            if (metaObject != null)
            {
                IDeviceObject currentDevice = metaObject.Object as IDeviceObject;
                if (currentDevice != null)
                {
                    foreach (IConnector connector in currentDevice.Connectors)
                    {
                        // HostParameterSet is not checked for null here, unlike in GetPrimaryCpu.
                        if (connector.HostParameterSet.Contains(EnableCpuRedundancyParameterId))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the <see cref="IMetaObjectStub"/> of the configured primary CPU.
        /// Used for detecting the "Redundancy_Target_Device" and
        /// for detecting the "Enable_CPU_Redundancy" parameter value
        /// (NOTE, that the "CPU_Role" parameter is not used since it doesn't
        /// exists at nextos).
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>Primary CPU Stub, else null.</returns>
        [Obsolete("MULTI-TARGET. Use Evsatro.Devices.NextoDeviceHelper.GetNextoCpuDeviceFrom().")]
        private static IMetaObjectStub GetPrimaryCpu(int projectHandle)
        {
            // Only the first target-category device is consulted.
            IDeviceObject targetDevice = GetDevicesByCategory(projectHandle, TargetCategoryId).FirstOrDefault();
            if (targetDevice != null)
            {
                IParameter8 primaryCpuParameter = null;
                foreach (IConnector connector in targetDevice.Connectors)
                {
                    if (connector.HostParameterSet != null)
                    {
                        primaryCpuParameter =
                            connector.HostParameterSet.GetParameter(PrimaryCpuGuidParameterId) as IParameter8;
                    }

                    if (primaryCpuParameter != null)
                    {
                        break;
                    }
                }

                if (primaryCpuParameter != null)
                {
                    // All single quotes are removed, not only the enclosing ones.
                    string primaryCpuParamValue = primaryCpuParameter.Value.Replace("'", string.Empty);

                    // Value is enclosed in single quotes
                    if (!string.IsNullOrEmpty(primaryCpuParamValue))
                    {
                        // The Guid constructor throws FormatException if the remaining text is not
                        // a GUID.
                        var primaryCpuGuid = new Guid(primaryCpuParamValue);
                        return AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, primaryCpuGuid);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the devices of the given category.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="category">The device category.</param>
        /// <returns>The device objects that have the given category.</returns>
        [Obsolete("MULTI-TARGET. Don't use. Re-evaluate the code")]
        private static IEnumerable<IDeviceObject> GetDevicesByCategory(int projectHandle, int category)
        {
            // Lazy: each enumeration walks all project objects again, and callers that stop at
            // FirstOrDefault end the walk early.
            foreach (Guid objectGuid in AP.Deps.ObjectMgr.GetAllObjects(projectHandle))
            {
                var meta = AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);

                if (meta != null)
                {
                    IDeviceObject deviceObject = meta.Object as IDeviceObject;
                    if (deviceObject != null)
                    {
                        // A device listing the category twice would be yielded twice.
                        foreach (int cat in deviceObject.DeviceInfo.Categories)
                        {
                            if (cat == category)
                            {
                                yield return deviceObject;
                            }
                        }
                    }
                }
            }
        }
    }
}
