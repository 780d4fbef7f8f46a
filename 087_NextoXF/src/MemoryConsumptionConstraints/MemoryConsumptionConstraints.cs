/*
 * Turns the memory consumption feature on only for PLCs matching this family's target look. Any
 * other identification gets false.
 */
namespace NextoXF.MemoryConsumptionConstraints
{
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Device;
	using MemoryConsumption;

	[TypeGuid("{0B778223-933F-4650-B832-F573778B9582}")]
	public class MemoryConsumptionConstraints : IMemoryConsumptionConstraints
	{
		public bool ShouldEnableMemoryConsumptionFeature(IDeviceIdentification plcIdentification) => NextoXF.AP.NextoXF.Looks.Target.IsDevice(plcIdentification);
	}
}
