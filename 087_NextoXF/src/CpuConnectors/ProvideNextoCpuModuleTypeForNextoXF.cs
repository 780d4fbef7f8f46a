/*
 * Maps a CPU identification to a module type for the shared CPU connector logic: 63004 when it
 * matches this family's CPU look, otherwise -1.
 */
namespace NextoXF.CpuConnectors
{
	using CommunityToolkit.Diagnostics;
	using PELTELOR.ElreVia.Core.Device;
	using CodeObject;
	using NextoSet;
	using NextoSystem.CpuConnectors;

	internal class ProvideNextoCpuModuleTypeForNextoXF : INextoCpuModuleTypeProvider
	{
		private readonly IDeviceLook nextoCpuLook;

		public ProvideNextoCpuModuleTypeForNextoXF(INextoSetRepository nextoSetRepository)
		{
			Guard.IsNotNull(nextoSetRepository, nameof(nextoSetRepository));
			// The CPU look is read once here and reused for every later call.
			nextoCpuLook = nextoSetRepository.GetNextoSet<INextoXFTag>().Looks.Cpu;
		}

		public int GetModuleType(IDeviceIdentification cpuIdentification)
		{
			if (!nextoCpuLook.IsDevice(cpuIdentification))
				return -1;

			return 63004;
		}
	}
}
