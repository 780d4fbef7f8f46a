/*
 * Picks one device description from the repository for a type and id, optionally with a semantic
 * version. It turns the inputs into a match criteria and scans every repository device. Among the
 * matches, the highest parseable version wins. Both convenience overloads end in the criteria
 * overload.
 */
namespace CdsObjectsHelper.Devices.Services
{
    using System;
    using System.Linq;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;

    using CdsObjectsHelper.Devices;

    using CommunityToolkit.Diagnostics;

    [TypeGuid("{3D7E4937-DAA8-477A-8A2A-8381AA60FE8A}")]
    internal class GetNewestDeviceDescription
        : IGetNewestDeviceDescription
    {
        private readonly IDeviceRepository deviceRepository;
        private readonly IMatchDeviceFactory matchDeviceFactory;

        public GetNewestDeviceDescription()
            : this(
                AP.Deps.DeviceRepository,
                AP.Deps.MatchDeviceFactory)
        {
        }

        public GetNewestDeviceDescription(
            IDeviceRepository deviceRepository,
            IMatchDeviceFactory matchDeviceFactory)
        {
            Guard.IsNotNull(deviceRepository, nameof(deviceRepository));
            Guard.IsNotNull(matchDeviceFactory, nameof(matchDeviceFactory));
            this.deviceRepository = deviceRepository;
            this.matchDeviceFactory = matchDeviceFactory;
        }

        public IDeviceDescription Execute(int deviceType, string deviceId)
        {
            MatchDeviceCriteria criteria = this.matchDeviceFactory.Create(deviceType, deviceId);
            return this.Execute(criteria);
        }

        public IDeviceDescription Execute(int deviceType, string deviceId, string deviceSemanticVersion)
        {
            MatchDeviceCriteria criteria = this.matchDeviceFactory.Create(deviceType, deviceId, deviceSemanticVersion);
            return this.Execute(criteria);
        }

        public IDeviceDescription Execute(MatchDeviceCriteria criteria)
        {
            Guard.IsNotNull(criteria, nameof(criteria));

            Version versionHolder = new Version();
            IDeviceDescription matchingDevice = null;
            // Cast throws InvalidCastException if the repository yields an element that is not an
            // IDeviceDescription.
            foreach (IDeviceDescription candidate in this.deviceRepository.GetAllDevices().Cast<IDeviceDescription>())
            {
                IDeviceIdentification newIdentification = candidate.DeviceIdentification;
                // The criteria is a predicate over the identification; non-matching devices are
                // skipped.
                if (!criteria(newIdentification))
                {
                    continue;
                }

                string version = newIdentification.Version;
                if (Version.TryParse(version, out Version convertedVersion))
                {
                    if (matchingDevice == null || convertedVersion > versionHolder)
                    {
                        versionHolder = convertedVersion;
                        matchingDevice = candidate;
                    }
                }
                else if (matchingDevice == null)
                {
                    // An unparseable version is accepted only as the very first match, and it ends
                    // the scan, so later devices are not examined. Once a match exists,
                    // unparseable versions are ignored.
                    matchingDevice = candidate;
                    break;
                }
            }

            // Null when no device matches.
            return matchingDevice;
        }
    }
}
