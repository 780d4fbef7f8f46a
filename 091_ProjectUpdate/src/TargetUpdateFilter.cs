/*
 * Lists the devices a target can be updated to: each repository device that passes the acceptance
 * rules, reduced to its highest version per device id, then limited by
 * OemWizardHelper.GetAllowedPlcs. A candidate must first be a Runtime or PlcLogic type. For a
 * redundant target only the same id qualifies; for a target that IsDevice reports as a device,
 * some registered constraint must accept the pair; otherwise only candidates IsDevice does not
 * report qualify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeBase.Customization.Helpers;
using CommunityToolkit.Diagnostics;
using CodeBase.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace ProjectUpdate
{
    [TypeGuid("{3C97927B-B524-4277-93BA-F9444734512F}")]
    internal class TargetUpdateFilter : ITargetUpdateFilter
    {
        /// <inheritdoc/>
        public IEnumerable<IDeviceDescription> FilterTargets(IDeviceIdentification targetIdentification, bool isRedundant)
        {
            IEnumerable<IDeviceDescription> query = AP.Deps.DeviceRepository.GetAllDevices().Cast<IDeviceDescription>()
                .Where(devDesc => IsDeviceAccepted(devDesc, targetIdentification, isRedundant))
                .GroupBy(entry => entry.DeviceIdentification.Id)
                .Select(g => g.OrderByDescending(dev => ParseVersion(dev.DeviceIdentification.Version)).First());

            // Applying OEM specific restrictions/customization on valid devices.
            IEnumerable<IDeviceDescription> restrictedDevices = OemWizardHelper.GetAllowedPlcs(query).ToArray();

            return restrictedDevices;
        }

        private bool IsDeviceAccepted(IDeviceDescription devDescription, IDeviceIdentification targetIdentification, bool isRedundant)
        {
            if (!AP.Deps.DeviceFilterFactory.Create([DeviceType.Runtime, DeviceType.PlcLogic]).Match(devDescription))
                return false;

            if (isRedundant)
                return targetIdentification.Id.Equals(devDescription.DeviceIdentification.Id, StringComparison.InvariantCulture);

            if (AP.NextoSystem.Looks.Target.IsDevice(targetIdentification))
                return AP.Deps.TargetUpdateConstraints.Any(c => c.IsAcceptedDevice(targetIdentification, devDescription.DeviceIdentification));

            return !AP.NextoSystem.Looks.Target.IsDevice(devDescription.DeviceIdentification);
        }

        internal static Version ParseVersion(string version)
        {
            // TryParse also fails on null or on a single number such as "3", which gives 0.0.
            if (!Version.TryParse(version, out Version? parsedVersion))
                return new Version(0, 0);

            return parsedVersion;
        }
    }
}
