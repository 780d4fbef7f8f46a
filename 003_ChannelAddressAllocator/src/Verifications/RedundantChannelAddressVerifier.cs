/*
 * Reports a compile error for each IO mapping whose address lies outside the area its device is
 * allowed to use. It acts only when the PLC is high-performance and cluster redundancy is enabled.
 * It then computes four ranges once per run (redundant and non-redundant, for inputs and outputs)
 * and walks every device. Each IO mapping is checked against the range picked by the device's
 * redundancy constraint and the channel type.
 */
namespace ChannelAddressAllocator.Verifications
{
    using System.Linq;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using CdsObjectsHelper.Verifications;
    using CodeObject;
    using Nexto.CodeObjectExtended;
    using AP = ChannelAddressAllocator.AP;
    using PELTELOR.ElreVia.DeviceObject;
    using Evsatro.Utilities.IecVar;

    using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Verifier for checking channel addresses of the bridge device with redundancy enabled.
    /// </summary>
    [TypeGuid("{56D7226A-50FE-438A-8153-59AC87B57065}")]
    public sealed class RedundantChannelAddressVerifier : IOnBeforeCompileVerifier
    {
        private readonly IProjectInformationProvider projectInfoProvider;
        private readonly IRedundantAreaAddressProvider redundantAddrProvider;
        private readonly IRedundantDeviceConstraints redundantDeviceConstraints;
        private readonly IChannelMappingsHelper channelMappingsHelper;
        private readonly ITargetSettingsHelper targetSettingsHelper;
        /// <summary>
        /// These four ranges are state filled by InitializeAddressRanges at the start of each
        /// VerifyChannelAddresses run; ValidateMapping reads them, so it must not run before that
        /// call.
        /// </summary>
        private AddressRange redundantQRange;
        private AddressRange redundantIRange;
        private AddressRange nonRedundantQRange;
        private AddressRange nonRedundantIRange;

        /// <summary>
        /// Initializes a new instance of the <see cref="RedundantChannelAddressVerifier"/> class.
        /// </summary>
        public RedundantChannelAddressVerifier()
            : this(
                  AP.Deps.ProjectInformationProvider,
                  AP.Deps.RedundantAreaAddressProvider,
                  AP.Deps.RedundantDeviceConstraints,
                  AP.Deps.ChannelMappingsHelper,
                  AP.Deps.TargetSettingsHelper)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RedundantChannelAddressVerifier"/> class.
        /// </summary>
        /// <param name="projectInfoProvider">Project information provider.</param>
        /// <param name="redundantAddrProvider">Redundant area address provider.</param>
        /// <param name="redundantDeviceConstraints">Redundant device constraints.</param>
        /// <param name="channelMappingsHelper">Channel mappings helper.</param>
        /// <param name="targetSettingsHelper">Target settings helper.</param>
        public RedundantChannelAddressVerifier(
            IProjectInformationProvider projectInfoProvider,
            IRedundantAreaAddressProvider redundantAddrProvider,
            IRedundantDeviceConstraints redundantDeviceConstraints,
            IChannelMappingsHelper channelMappingsHelper,
            ITargetSettingsHelper targetSettingsHelper)
        {
            this.projectInfoProvider = projectInfoProvider;
            this.redundantAddrProvider = redundantAddrProvider;
            this.redundantDeviceConstraints = redundantDeviceConstraints;
            this.channelMappingsHelper = channelMappingsHelper;
            this.targetSettingsHelper = targetSettingsHelper;
        }

        /// <summary>
        /// Verifies channels before compilation.
        /// </summary>
        /// <param name="context">Verification context.</param>
        public void VerifyBeforeCompile(IVerifyContext context)
        {
            this.VerifyChannelAddresses(context);
        }

        /// <summary>
        /// Verifies channel addresses.
        /// </summary>
        /// <param name="context">Verification context.</param>
        public void VerifyChannelAddresses(IVerifyContext context)
        {
            IMetaObjectStub referenceStub = context.Finder.ReferenceStub;

            var isRedundant = this.projectInfoProvider.IsClusterRedundancyEnabledFrom(referenceStub);
            var isHighPerformance = this.projectInfoProvider.IsHighPerformancePlc(referenceStub);

            // Both conditions are required, so a redundant project or a high-performance PLC alone
            // skips the whole check and leaves the ranges unset.
            if (isHighPerformance is false || isRedundant is false)
            {
                return;
            }

            // Ranges are computed from the reference stub before any device is checked, since
            // every mapping check reads them.
            this.InitializeAddressRanges(referenceStub);
            var devices = context.Finder.GetAllDevices();
            foreach (var device in devices)
            {
                this.ValidateDeviceMappings(context, device);
            }
        }

        private void InitializeAddressRanges(IMetaObjectStub referenceStub)
        {
            var redundantAreaAddress = this.redundantAddrProvider.GetRedundantAreaAddress(referenceStub);
            // Redundant ranges are taken as they are from the provider, with the output side from
            // its Dvr offset, the same properties the range filter uses for redundant devices.
            this.redundantQRange = new AddressRange(redundantAreaAddress.RedundancyQMemoryOffsetDvr);
            this.redundantIRange = new AddressRange(redundantAreaAddress.RedundancyIMemoryOffset);
            this.nonRedundantQRange = this.CreateNonRedundantRange(referenceStub, false);
            this.nonRedundantIRange = this.CreateNonRedundantRange(referenceStub, true);
        }

        private AddressRange CreateNonRedundantRange(
            IMetaObjectStub referenceStub,
            bool isInput)
        {
            // Non-redundant memory runs from the provider's memory limit to the last byte from
            // target settings, the same bounds the range filter uses for non-redundant devices,
            // but expressed here with byte-sized variables rather than bit-level ones.
            var endAddress = this.targetSettingsHelper.GetMemoryEndAddress(referenceStub, isInput);
            var redundantAreaAddress = this.redundantAddrProvider.GetRedundantAreaAddress(referenceStub);
            var location = isInput ? 'I' : 'Q';
            var startAddress = isInput
                ? redundantAreaAddress.RedundancyIMemoryLimit
                : redundantAreaAddress.RedundancyQMemoryLimit;

            return new AddressRange(
                new IecVariable(location, 'B', startAddress),
                new IecVariable(location, 'B', endAddress));
        }

        private void ValidateDeviceMappings(IVerifyContext context, IMetaObjectStub device)
        {
            // Unlike the registry builder, this does not filter out automatic-address parameters,
            // so every IO mapping of the device is checked.
            var allMappingParameterPair = this.channelMappingsHelper
                .GetIoMappingsConnectorParameterPair(device)
                .Select(pair => new Mapping(device, pair.Connector, pair.Parameter))
                .ToList();

            // Devices without IO mappings return early, which also skips the redundancy-constraint
            // query for them.
            if (allMappingParameterPair.Count == 0)
            {
                return;
            }

            // The constraint is read once per device, so all its mappings are judged against the
            // same area kind.
            bool isRedundant = this.redundantDeviceConstraints.ShouldAllocateInRedundantArea(device);

            foreach (var pair in allMappingParameterPair)
            {
                this.ValidateMapping(context, device, pair, isRedundant);
            }
        }

        private void ValidateMapping(
            IVerifyContext context,
            IMetaObjectStub device,
            Mapping mapping,
            bool isRedundant)
        {
            var isInput = mapping.ChannelType == ChannelType.Input;
            var validRange = this.GetValidRange(isRedundant, isInput);

            // A mapping passes when the range reports its start and size in bits as contained.
            if (validRange.IsMappingContainedInRange(
                mapping.StartIecVar, mapping.SizeInBits))
            {
                return;
            }

            var errorStub = device.ToObjectRef();
            var errorMessage = this.GetErrorMessage(isRedundant, isInput);
            // The error is attached to the device's object reference, and the trailing arguments
            // passed with the message text are the mapping's start address, the device name, and
            // the start and end of the allowed range.
            context.Messager.Add(
                errorStub,
                Severity.Error,
                errorMessage,
                mapping.StartIecVar,
                device.Name,
                validRange.StartRange,
                validRange.EndRange);
        }

        private AddressRange GetValidRange(bool isRedundant, bool isInput)
        {
            return isRedundant
                ? isInput ? this.redundantIRange : this.redundantQRange
                : isInput ? this.nonRedundantIRange : this.nonRedundantQRange;
        }

        /// <summary>
        /// Message selection mirrors GetValidRange, so the text names the same area and direction
        /// the mapping was checked against.
        /// </summary>
        private string GetErrorMessage(bool isRedundant, bool isInput)
        {
            return isRedundant
                ? isInput
                    ? Strings.RedundantInputOutsideAreaError
                    : Strings.RedundantOutputOutsideAreaError
                : isInput
                    ? Strings.NonRedundantInputOutsideAreaError
                    : Strings.NonRedundantOutputOutsideAreaError;
        }
    }
}
