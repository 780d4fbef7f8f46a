using System.Linq;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

using CommunityToolkit.Diagnostics;

using NextoSet;

using TargetWizard.TargetModels;

namespace NextoSystem.Wizard.TargetModels
{
    /// <summary>
    /// Offers the wizard every installed controller description that a set of the controller
    /// system (the HX set of 064, the XF set ...) takes as its target, by the description's name,
    /// family and text; the wizard shows the OEM settings of each target beside it.
    /// </summary>
    [TypeGuid("{0C3D58E2-7A41-4F5B-9E16-2B8D4A6C1F07}")]
    internal class TargetWizardModelsInitializerForNextoSystem : ITargetWizardModelsInitializer
    {
        private readonly INextoSetRepository nextoSetRepo;
        private readonly IDeviceRepository deviceRepository;

        public TargetWizardModelsInitializerForNextoSystem()
            : this(ComponentManager.Singleton.InstanceFactory.GetSystemInstance<INextoSetRepository>(), ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>())
        {
        }

        public TargetWizardModelsInitializerForNextoSystem(INextoSetRepository nextoSetRepo, IDeviceRepository deviceRepository)
        {
            Guard.IsNotNull(nextoSetRepo, nameof(nextoSetRepo));
            Guard.IsNotNull(deviceRepository, nameof(deviceRepository));

            this.nextoSetRepo = nextoSetRepo;
            this.deviceRepository = deviceRepository;
        }

        public void Initialize(ITargetWizardModelsBuilder builder)
        {
            Guard.IsNotNull(builder, nameof(builder));

            INextoSet nextoSystem = nextoSetRepo.GetNextoSet<INextoTag>();
            foreach (IDeviceDescription description in deviceRepository.GetAllDevices().Cast<IDeviceDescription>()
                .Where(description => nextoSystem.Looks.Target.IsDevice(description.DeviceIdentification)))
            {
                IDeviceInfo info = description.DeviceInfo;
                builder.AddModel(info.Name, null, info.Name, description.DeviceIdentification, info.Description, info.Families.FirstOrDefault());
            }
        }
    }
}
