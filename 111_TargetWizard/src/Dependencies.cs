/*
 * Declares the contracts the target wizard works through: a monitor setting that takes the wizard
 * XML through Setup and drops it through Clear, a handler with one Execute entry point, and an
 * internal aggregate of upstream services. The aggregate exposes each service as a get-only
 * property and has three TryCreate methods that return sequences of page, model-initializer and
 * fieldbus providers, so code that holds one instance can reach all of them.
 */
using CdsObjectsHelper.Devices.Services;
using DependencyInjection.Services;
using DeviceService.Services;
using TargetWizard.Fieldbuses;
using TargetWizard.Messages;
using TargetWizard.Programs.Services;
using TargetWizard.Services;
using TargetWizard.TargetModels;
using TargetWizard.TargetPages;
using TargetWizard.TargetPages.PageService;
using TargetWizard.TargetPages.SelectTargetPage.Factories;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using System.Collections.Generic;

namespace TargetWizard
{
    /// <summary>
    /// Extends ITargetWizardMonitor, so a single object acts as the monitor and also accepts the
    /// XML; IDependencies hands it out as TargetWizardXmlMonitorSetting.
    /// </summary>
    public interface ITargetWizardXmlMonitorSetting : ITargetWizardMonitor
    {
        /// <summary>
        /// Set-up the target wizard XML
        /// </summary>
        void Setup(System.Xml.Linq.XElement wizardXml);

        /// <summary>
        /// Clear the target wizard XML.
        /// </summary>
        void Clear();
    }

    /// <summary>
    /// Handle target wizard.
    /// </summary>
    public interface ITargetWizardHandler
    {
        /// <summary>
        /// Execute the target wizard.
        /// </summary>
        void Execute();
    }

    /// <summary>
    /// Provides upstream dependencies
    /// </summary>
    internal interface IDependencies
    {
        /// <summary>
        /// Every member here is get-only, so consumers can read these services through this
        /// interface but cannot replace them.
        /// </summary>
        IAddDevice AddDevice { get; }
        IAddTarget AddTarget { get; }
        IAddNewDeviceToProject AddNewDeviceToProject { get; }
        ICreateMatchDeviceCriteria CreateMatchDeviceCriteria { get; }
        ICreateProject CreateProject { get; }
        IEngine Engine { get; }
        IGetProgramGroups GetPouGroups { get; }
        IGetIecLanguages GetLanguages { get; }
        IGetNewestDeviceDescription GetNewestDeviceDescription { get; }
        IWizardFieldbusManager WizardFieldbusManager { get; }
        IIecLanguages IecLanguages { get; }
        OEMSettings.IOEMSettingsManager OEMSettingsManager { get; }
        IOpenWizardDialog OpenWizardDialog { get; }
        IMessageStorage MessageStorage { get; }
        IObjectManager ObjectMgr { get; }
        IRunReferencedScope RunReferencedScope { get; }
        IRunScope RunScope { get; }
        IMessageCategory TargetWizardMessageCategory { get; }
        ITargetWizardMessageStorage TargetWizardMessageStorage { get; }
        ITargetWizardXmlMonitorSetting TargetWizardXmlMonitorSetting { get; }
        IWinFormWrapper FrameForm { get; }
        ITargetInfoFactory TargetInfoFactory { get; }
        ITargetWizardEntriesFactory TargetWizardEntriesFactory { get; }
        ITargetWizardXmlUpdater TargetWizardXmlUpdater { get; }
        IWizardPageValueStoreFactory WizardPageValueStoreFactory { get; }

        /// <summary>
        /// Returning sequences lets any number of providers or initializers be supplied, including
        /// none.
        /// </summary>
        IEnumerable<IWizardPagesProvider> TryCreateWizardPagesProviders();

        IEnumerable<ITargetWizardModelsInitializer> TryCreateTargetWizardModelsInitializers();

        IEnumerable<IWizardFieldbusProvider> TryCreateWizardFieldbusProviders();
    }
}
