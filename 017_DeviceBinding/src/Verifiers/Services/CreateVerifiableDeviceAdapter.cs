/*
 * Creates a device adapter limited to the binding types worth verifying: those that carry mapping
 * fields plus those the binding repository marks as verifiable.
 */
using PELTELOR.ElreVia.Core.Components;
using CommunityToolkit.Diagnostics;
using DeviceBinding.Mappings;
using NetExtensions;
using System.Linq;

namespace DeviceBinding.Verifiers.Services
{
    [TypeGuid("{3A494FB7-53C7-4368-A7BE-2A1FF7BAD5A5}")]
    internal class CreateVerifiableDeviceAdapter : ICreateVerifiableDeviceAdapter
    {
        private readonly IDeviceAdapterFactory deviceAdapterFactory;
        private readonly IDeviceBindingRepository deviceBindingRepository;
        private readonly IMappingRepository mappingRepository;

        /// <summary>
        /// The parameterless form pulls the shared factory and repositories; the other constructor
        /// rejects any null dependency.
        /// </summary>
        public CreateVerifiableDeviceAdapter()
            : this(AP.Deps.DeviceAdapterFactory, AP.Deps.DeviceBindingRepository, AP.Deps.MappingRepository)
        {
        }

        public CreateVerifiableDeviceAdapter(
            IDeviceAdapterFactory deviceAdapterFactory,
            IDeviceBindingRepository deviceBindingRepository,
            IMappingRepository mappingRepository)
        {
            Guard.IsNotNull(deviceAdapterFactory, nameof(deviceAdapterFactory));
            Guard.IsNotNull(deviceBindingRepository, nameof(deviceBindingRepository));
            Guard.IsNotNull(mappingRepository, nameof(mappingRepository));

            this.deviceAdapterFactory = deviceAdapterFactory;
            this.deviceBindingRepository = deviceBindingRepository;
            this.mappingRepository = mappingRepository;
        }

        public IDeviceAdapter Execute()
        {
            var mappingTypes = mappingRepository.GetDeviceBindingTypes();
            var verifiableTypes = deviceBindingRepository.VerifiableDeviceBindingTypes;

            // Union without duplicates, so a type that both has mapping fields and is marked
            // verifiable is passed once. The sequence is lazy, so both sources are read only when
            // the factory enumerates it.
            var verifiableBindingTypes = mappingTypes.Concat(verifiableTypes).Distinct();

            return deviceAdapterFactory.Create(verifiableBindingTypes);
        }
    }
}
