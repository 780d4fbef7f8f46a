namespace MemoryConsumption
{
	using PELTELOR.ElreVia.Core.Device;

	/// <summary>
	/// Tells whether the memory consumption feature applies to a PLC.
	/// </summary>
	public interface IMemoryConsumptionConstraints
	{
		bool ShouldEnableMemoryConsumptionFeature(IDeviceIdentification plcIdentification);
	}
}
