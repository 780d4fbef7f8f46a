/*
 * Registers the object-modification guard and the diagnostic-variable store as singleton services,
 * each factory ignoring its argument and returning the instance held by AP.Deps.
 */
namespace Protocols
{
	using Protocols.PreventModification;
	using PELTELOR.ElreVia.Core.Components;
	using DependencyInjection;
	using Protocols.Diagnostic;

	[TypeGuid("{5A45CEA6-306D-438F-9094-210C5077D6B4}")]
	internal class ServiceInitializerForProtocols : IServiceInitializer
	{
		public void Initialize(IServiceBuilder builder)
		{
			builder.SingletonServices
				.Add<IPreventObjectModification>((_) => AP.Deps.PreventObjectModification)
				.Add<IStoreDiagnosticVariable>((_) => AP.Deps.StoreDiagnosticVariable);
		}
	}
}
