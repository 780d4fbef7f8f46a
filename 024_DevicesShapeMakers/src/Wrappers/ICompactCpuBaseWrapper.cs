namespace DevicesShapeMakers.Wrappers
{
	/// <summary>
	/// A compact CPU adds nothing to the device contract; the type tells its shape maker apart.
	/// </summary>
	public interface ICompactCpuBaseWrapper : IDeviceBaseWrapper
	{
	}
}
