/*
 * Turns a device or module identification into the positional string array used as creation
 * arguments. The entries are the type as decimal text, the id and the version, plus a fourth
 * module id entry for modules.
 */
namespace CdsObjectsHelper.Devices.Services
{
    using System;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;

    using CommunityToolkit.Diagnostics;

    [TypeGuid("{B67934D6-0E37-40FA-A874-E99A8B5A9B92}")]
    internal class CreateDeviceArguments
        : ICreateDeviceArguments
    {
        public string[] Execute(IDeviceIdentification deviceIdentification)
        {
            Guard.IsNotNull(deviceIdentification, nameof(deviceIdentification));
            // Checked first so that a module identification yields four entries; a plain
            // identification yields three.
            if (deviceIdentification is IModuleIdentification moduleId)
            {
                return this.Execute(moduleId.Type, moduleId.Id, moduleId.Version, moduleId.ModuleId);
            }

            return this.Execute(deviceIdentification.Type, deviceIdentification.Id, deviceIdentification.Version);
        }

        public string[] Execute(int type, string id, string version)
        {
            // Type must be above zero and the strings must be non-blank, or Guard throws before
            // any array is built.
            Guard.IsGreaterThan(type, 0, nameof(type));
            Guard.IsNotNullOrWhiteSpace(id, nameof(id));
            Guard.IsNotNullOrWhiteSpace(version, nameof(version));

            return new[]
                   {
                       string.Format("{0}", type),
                       id,
                       version
                   };
        }

        public string[] Execute(int type, string id, string version, string moduleId)
        {
            Guard.IsGreaterThan(type, 0, nameof(type));
            Guard.IsNotNullOrWhiteSpace(id, nameof(id));
            Guard.IsNotNullOrWhiteSpace(version, nameof(version));
            Guard.IsNotNullOrWhiteSpace(moduleId, nameof(moduleId));

            // Same layout, with the module id appended as the fourth element.
            return new[]
                   {
                       string.Format("{0}", type),
                       id,
                       version,
                       moduleId
                   };
        }
    }
}
