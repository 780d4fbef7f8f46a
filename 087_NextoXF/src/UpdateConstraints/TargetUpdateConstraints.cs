/*
 * Project update rules for this family. A PLC swap is accepted only when both the old and the new
 * PLC match the target look. A profile is accepted only when the current PLC matches and the
 * profile is an application profile. The redundancy flag is not consulted.
 */
namespace NextoXF.UpdateConstraints
{
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Device;
	using static CodeBase.Customization.Oem;
	using CodeBase.Customization;
	using ProjectUpdate;

	[TypeGuid("{2D02C6FE-CE64-4F6D-A747-74C037BB6343}")]
	internal class TargetUpdateConstraints : ITargetUpdateConstraints
	{
		public bool IsAcceptedDevice(IDeviceIdentification currentPlc, IDeviceIdentification newPlc) =>
			NextoXF.AP.NextoXF.Looks.Target.IsDevice(currentPlc) && NextoXF.AP.NextoXF.Looks.Target.IsDevice(newPlc);

		public bool IsAcceptedProfile(IDeviceIdentification currentPlc, string profileName, bool isClusterRedundancyEnabled) =>
			NextoXF.AP.NextoXF.Looks.Target.IsDevice(currentPlc) && Profiles.IsProfileKind(profileName, ProjectProfileKinds.Application);
	}
}
