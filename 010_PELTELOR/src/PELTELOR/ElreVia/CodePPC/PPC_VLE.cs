/*
 * A PPC variant that calls base setup first, then sets m_bVLE, forces Motorola byte order and
 * turns off FPU64.
 */
namespace PELTELOR.ElreVia.CodePPC
{
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.TargetSettings;
	
	[TypeGuid("{EC55BA00-43D6-40B9-86D8-5BF72BE2DB16}")]
	public class PPC_VLE : PPC
	{
		public override void Setup(ITargetSettings targetSettings)
		{
			base.Setup(targetSettings);
			m_bVLE = true;
			m_Options.MotorolaByteOrder = true;
			m_Options.FPU64 = false;
		}

	}
}
