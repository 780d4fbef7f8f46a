/*
 * Declares the services that the protocols plug-in reads through AP.Deps instead of building them
 * itself. Single-instance properties cover devices, objects, options, the language model, events
 * and target settings. Sequence properties cover hooks such as mapping adjusters, binding type
 * providers and modification overrides. Three methods hand out provider sequences for data
 * locations, diagnostic forms and server diagnostics.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;

using Protocols.Diagnostic;

namespace Protocols
{
	/// <summary>
	/// The services that the protocols plug-in uses, as <see cref="AP.Deps"/> hands them out.
	/// </summary>
	internal interface IDependencies
	{
		DeviceBinding.IDeviceAdapterFactory DeviceAdapterFactory { get; }
		DeviceBinding.IDeviceEditorWrapperFactory DeviceEditorWrapperFactory { get; }
		PELTELOR.ElreVia.DeviceObject.IDeviceRepository DeviceRepository { get; }
		/// <summary>
		/// Typed as a sequence, so a caller iterates over the providers rather than assuming there
		/// is exactly one.
		/// </summary>
		IEnumerable<IDiagnosticVariableSettings> DiagnosticVariableSettings { get; }
		PELTELOR.ElreVia.Core.IEngine3 Engine { get; }
		CodeBase.CommonInterfaces.IEventManager EventMgr { get; }
		CdsObjectsHelper.Editors.IGroupEditorsManager GroupEditorsMgr { get; }
		PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21 LanguageModelMgr { get; }
		IEnumerable<AdjustingMappings.IMappingAdjusterFactory> MappingAdjusterFactories { get; }
		DeviceBinding.Mappings.IMappingVariableFactory MappingVariableFactory { get; }
		IObjectManager8 ObjectMgr { get; }
		IOptionStorage OptionStorage { get; }
		[System.Obsolete("Legacy code. It was kept only to allow opening of old projects.")]
		IEnumerable<PreventModification.IOverridePreventModificationProperty> OverridePreventModificationProperty { get; }
		IEnumerable<PreventModification.IOverridePreventModification> OverridePreventModifications { get; }
		PreventModification.IPreventObjectModification PreventObjectModification { get; }
		/// <summary>
		/// Null when no plug-in offers it.
		/// </summary>
		ISeparatedDiagnosticVariable SeparatedDiagnosticVariableOrNull { get; }
		IStoreDiagnosticVariable StoreDiagnosticVariable { get; }
		ITargetSettingsManager2 TargetSettingsMgr { get; }
		IEnumerable<UpdateParameters.IBindingTypeProvider> UpdateParameterAddressType { get; }

		/// <summary>
		/// These three are methods rather than properties, so each read calls again; a caller that
		/// iterates the result several times may keep it in a local.
		/// </summary>
		IEnumerable<DataLocation.IDataLocationProvider> TryCreateDataLocationProviders();
		IEnumerable<IDiagnosticVariableFormPluginProvider> TryCreateDiagnosticVariableFormPluginProviders();
		IEnumerable<IServerDiagnosticProvider> TryCreateServerDiagnosticProviders();
	}
}
