namespace ChannelAddressAllocator.Helpers
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using Nexto.CodeObjectExtended;

    /// <summary>
    /// Helper class that facilitates creation of range filters.
    /// </summary>
    [TypeGuid("{433BC9A5-E125-4E20-AD77-7CDF7E7FB856}")]
    public sealed class RangeFilterHelper : IRangeFilterHelper
    {
        private readonly IProjectInformationProvider projectInformation;
        private readonly IRedundantAreaAddressProvider redundantAreaAddress;
        private readonly IRedundantDeviceConstraints redundantDeviceConstraints;
        private readonly ITargetSettingsHelper targetSettingsHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeFilterHelper"/> class.
        /// </summary>
        public RangeFilterHelper()
            : this(
                  AP.Deps.ProjectInformationProvider,
                  AP.Deps.RedundantAreaAddressProvider,
                  AP.Deps.RedundantDeviceConstraints,
                  AP.Deps.TargetSettingsHelper)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeFilterHelper"/> class.
        /// </summary>
        /// <param name="projectInformation">Project information provider.</param>
        /// <param name="redundantAreaAddress">Redundant area address provider.</param>
        /// <param name="redundantDeviceConstraints">Redundant device constraints.</param>
        /// <param name="targetSettingsHelper">Target settings helper.</param>
        public RangeFilterHelper(
            IProjectInformationProvider projectInformation,
            IRedundantAreaAddressProvider redundantAreaAddress,
            IRedundantDeviceConstraints redundantDeviceConstraints,
            ITargetSettingsHelper targetSettingsHelper)
        {
            this.projectInformation = projectInformation;
            this.redundantAreaAddress = redundantAreaAddress;
            this.redundantDeviceConstraints = redundantDeviceConstraints;
            this.targetSettingsHelper = targetSettingsHelper;
        }

        /// <inheritdoc />
        public AddressRange CreateRangeFilter(Mapping mapping)
        {
            var referenceStub = mapping.DeviceStub;
            var isInput = mapping.ChannelType == ChannelType.Input;
            var location = isInput ? 'I' : 'Q';
            // The target setting yields the last usable byte, which is the configured size minus
            // one, so a size of 512 gives 511.
            var endAddress = this.targetSettingsHelper.GetMemoryEndAddress(referenceStub, isInput);

            if (!this.projectInformation.IsClusterRedundancyEnabledFrom(referenceStub))
            {
                // Without redundancy the whole memory from byte 0 is available.
                return this.CreateAddressRange(location, start: 0, end: endAddress);
            }

            var redundantAreaAddress = this.redundantAreaAddress.GetRedundantAreaAddress(referenceStub);
            // Devices that must live in the redundant area are confined to its offset range, and
            // inputs and outputs use separate ranges from the provider.
            if (this.redundantDeviceConstraints.ShouldAllocateInRedundantArea(referenceStub))
            {
                var range = isInput
                   ? redundantAreaAddress.RedundancyIMemoryOffset
                   : redundantAreaAddress.RedundancyQMemoryOffsetDvr;

                return this.CreateAddressRange(location, range.Start.Address, range.End.Address);
            }

            // Other devices start at the provider's memory limit for the area and run up to the
            // last byte.
            var startAddress = isInput
                ? redundantAreaAddress.RedundancyIMemoryLimit
                : redundantAreaAddress.RedundancyQMemoryLimit;

            return this.CreateAddressRange(location, startAddress, endAddress);
        }

        /// <summary>
        /// Builds a bit-level range covering whole bytes, from bit 0 of the start byte through bit
        /// 7 of the end byte, so start 0 and end 511 give %IX0.0 to %IX511.7 for inputs.
        /// </summary>
        private AddressRange CreateAddressRange(char location, int start, int end)
        {
            return new AddressRange(
                new Evsatro.Utilities.IecVar.IecVariable(location, 'X', start, bit: 0),
                new Evsatro.Utilities.IecVar.IecVariable(location, 'X', end, bit: 7));
        }
    }
}
