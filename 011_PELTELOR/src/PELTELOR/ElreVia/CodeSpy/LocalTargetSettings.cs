using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.CodeSpy
{
	/// <summary>
	/// Reads code-generator settings of the current target through the environment's settings
	/// provider.
	/// </summary>
	[TypeGuid("{A4345B50-9EAA-4F5C-8D04-CAA742E8C9AB}")]
	internal class LocalTargetSettings : PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsUser
	{
		/// <summary>
		/// Settings key for the GUID of the CmpCodeGenFactory component to use with this target.
		/// </summary>
		internal static PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting BackendGuid
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\backend-guid");
			}
		}
		/// <summary>
		/// Settings key for the runtime version.
		/// </summary>
		internal static PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting RuntimeVersion
		{
			get
			{
				return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version");
			}
		}
	}
}
