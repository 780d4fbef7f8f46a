/*
 * Static accessors for the redundancy component's services, each resolved through dependency
 * injection. Every APEnvironment member reads s_bag.Value on each call and forwards to one
 * provider property on DependencyBag. Properties return the provider's Value, and methods call
 * Create or CreateFirst on it. DependencyBag's attributes declare how each provider is filled.
 * Nothing in this file assigns the private setters, so injection has to populate the bag before
 * any APEnvironment member is used.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.OnlineUI;
using PELTELOR.ElreVia.Core.Compiler;

namespace PELTELOR.ElreVia.Redundancy
{
    static partial class APEnvironment
    {
        /// <summary>
        /// Reads the form through the injected proxy on every access, so callers get whatever form
        /// the proxy holds at that moment.
        /// </summary>
        public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }
        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
        public static string ProfileName { get { return s_bag.Value.ProfileInformation.ProfileName; } }
        /// <summary>
        /// The backing provider is declared with Optional = true, unlike the address-handler and
        /// select-device providers below.
        /// </summary>
        public static IDeviceCommunicationEditorFactory TryCreateCommunicationEditorFactory() { return s_bag.Value.CommunicationEditorFactoryProvider.Create(); }
        public static IDeviceAddressHandler2 CreateDeviceAddressHandler() { return s_bag.Value.DeviceAddressHandlerProvider.Create(); }
        public static ISelectDeviceService2 CreateSelectDeviceService() { return s_bag.Value.SelectDeviceServiceProvider.Create(); }
        public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }
        public static IRedundancySettings CreateRedundancySettings() { return s_bag.Value.RedundancySettingsProvider.Create(); }
        public static IRedundancySynchService CreateRedundancySynchService() { return s_bag.Value.RedundancySynchServiceProvider.Create(); }
        /// <summary>
        /// CreateFirst picks one implementation out of possibly several, so which one is returned
        /// depends on the order the provider yields them in.
        /// </summary>
        public static ICustomSelectDeviceServiceProvider TryCreateFirstCustomSelectDeviceServiceProvider() { return s_bag.Value.CustomSelectDeviceServiceProvidersProvider.CreateFirst(); }
        public static ICustomImageProvider TryCreateFirstCustomImageProvider() { return s_bag.Value.CustomImageProvidersProvider.CreateFirst(); }    
        /// <summary>
        /// Both enumerable properties come from shared multiple-instance providers. The two Create
        /// methods at the end instead go through non-shared providers.
        /// </summary>
        public static IEnumerable<IRedundancyEditorPageFactory> RedundancyEditorPageFactories { get { return s_bag.Value.RedundancyEditorPageFactoriesProvider.Value; } }
        public static IEnumerable<IRedundancySettingsTabFactory> RedundancySettingsTabFactories { get { return s_bag.Value.RedundancySettingsTabFactoriesProvider.Value; } }
        public static IEnumerable<ICustomRedundancyConnectionSettingsTagProvider> CreateCustomRedundancyConnectionSettingsTagProviders() { return s_bag.Value.CustomRedundancyConnectionSettingsTagProvidersProvider.Create(); }      
    }

    partial class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Holds a proxy rather than the form itself; FrameForm dereferences it lazily.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// Shared = true selects a shared single-instance provider, read through Value, rather than
        /// one read through Create.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// The braces string selects one specific registered implementation. Optional = true lets
        /// injection proceed when none is present.
        /// </summary>
        [InjectSpecificInstance("{9b787fc7-e6d5-4af3-9317-ee531a45193e}", Optional = true)]
        public ISingleInstanceProvider<IDeviceCommunicationEditorFactory> CommunicationEditorFactoryProvider { get; private set; }

        [InjectSpecificInstance("{e4609750-8d7e-4eff-a0c5-98572176c1af}")]
        public ISingleInstanceProvider<IDeviceAddressHandler2> DeviceAddressHandlerProvider { get; private set; }

        [InjectSpecificInstance("{110aa1d5-db85-45c6-845c-7d275a03876f}")]
        public ISingleInstanceProvider<ISelectDeviceService2> SelectDeviceServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        /// <summary>
        /// Not optional, unlike the communication editor factory, so injection expects this
        /// implementation to exist.
        /// </summary>
        [InjectSpecificInstance("{5cd2e929-f4bb-4fa9-9bfc-ee91103ad3a0}")]
        public ISingleInstanceProvider<IRedundancySettings> RedundancySettingsProvider { get; private set; }

        [InjectSpecificInstance("{035f0544-fb89-41eb-abab-9c2faca791b5}")]
        public ISingleInstanceProvider<IRedundancySynchService> RedundancySynchServiceProvider { get; private set; }

        /// <summary>
        /// Supplies the active profile object directly rather than a provider, so ProfileName is
        /// read from it on each access.
        /// </summary>
        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }


        /// <summary>
        /// Multiple-instance providers collect every registered implementation. The two non-shared
        /// ones here feed the TryCreateFirst methods.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ICustomSelectDeviceServiceProvider> CustomSelectDeviceServiceProvidersProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ICustomImageProvider> CustomImageProvidersProvider { get; private set; }

        [InjectMultipleInstances(Optional = true, Shared = true)]
        public ISharedMultipleInstancesProvider<IRedundancyEditorPageFactory> RedundancyEditorPageFactoriesProvider { get; private set; }

        [InjectMultipleInstances(Optional = true, Shared = true)]
        public ISharedMultipleInstancesProvider<IRedundancySettingsTabFactory> RedundancySettingsTabFactoriesProvider { get; private set; }

        /// <summary>
        /// Non-shared multiple-instance provider whose Create result is returned as-is by
        /// CreateCustomRedundancyConnectionSettingsTagProviders.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ICustomRedundancyConnectionSettingsTagProvider> CustomRedundancyConnectionSettingsTagProvidersProvider { get; private set; }
    }
}
