/*
 * Keeps a caller-supplied base name and derives one from the device info only when the supplied
 * name is null, empty or whitespace.
 */
namespace CdsObjectsHelper.Devices.Services
{
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;

    using CommunityToolkit.Diagnostics;

    [TypeGuid("{EF7EEE2B-7273-4184-A857-777E65D5A71D}")]
    internal class ResolveDeviceBaseName
        : IResolveDeviceBaseName
    {
        private readonly IGetDeviceBaseName getDeviceBaseName;

        public ResolveDeviceBaseName()
            : this(
                AP.Deps.GetDeviceBaseName)
        {
        }

        public ResolveDeviceBaseName(IGetDeviceBaseName getDeviceBaseName)
        {
            Guard.IsNotNull(getDeviceBaseName, nameof(getDeviceBaseName));
            this.getDeviceBaseName = getDeviceBaseName;
        }

        public string Execute(string candidateName, IDeviceInfo deviceInfo)
        {
            // deviceInfo is consulted only on this path. A null info goes unnoticed when a real
            // name is given, but throws ArgumentNullException here.
            if (string.IsNullOrWhiteSpace(candidateName))
            {
                return this.getDeviceBaseName.Execute(deviceInfo);
            }

            return candidateName;
        }
    }
}
