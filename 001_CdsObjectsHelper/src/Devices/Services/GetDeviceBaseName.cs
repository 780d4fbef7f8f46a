/*
 * Derives an identifier-style base name for a device from its device info. It chooses a candidate
 * name and passes it through the identifier rebuilding service.
 */
namespace CdsObjectsHelper.Devices.Services
{
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;

    using CdsObjectsHelper.Objects.Services;

    using CommunityToolkit.Diagnostics;

    [TypeGuid("{0C973E32-171E-45D9-8B5C-A42521706F75}")]
    internal class GetDeviceBaseName
        : IGetDeviceBaseName
    {
        private readonly IRebuildAsIdentifierName rebuildAsIdentifierName;

        public GetDeviceBaseName()
            : this(
                AP.Deps.RebuildAsIdentifierName)
        {
        }

        public GetDeviceBaseName(IRebuildAsIdentifierName rebuildAsIdentifierName)
        {
            Guard.IsNotNull(rebuildAsIdentifierName, nameof(rebuildAsIdentifierName));
            this.rebuildAsIdentifierName = rebuildAsIdentifierName;
        }

        public string Execute(IDeviceInfo deviceInfo)
        {
            Guard.IsNotNull(deviceInfo, nameof(deviceInfo));

            // DefaultInstanceName is used when the info implements IDeviceInfo2 and that name is
            // non-null. An empty string still wins over Name, since only null falls through.
            string candidateName = (deviceInfo as IDeviceInfo2)?.DefaultInstanceName ?? deviceInfo.Name;
            return this.rebuildAsIdentifierName.Execute(candidateName);
        }
    }
}
