// Stands in for the host framework's EDS access type (the AccessType entry of an object in an EDS/DCF file).
namespace PELTELOR.ElreVia.EdsFiles
{
	/// <summary>
	/// Numbered as the object dictionary's AccessTypes (ro 0 ... const 5); the long names are the same values.
	/// </summary>
	public enum AccessType
	{
		ro = 0,
		wo = 1,
		rw = 2,
		rwr = 3,
		rww = 4,
		@const = 5,
		ReadOnly = ro,
		WriteOnly = wo,
		ReadWrite = rw,
		ReadWriteOnReset = rwr,
		ReadWriteOnWrite = rww,
		Const = @const,
		Constant = @const
	}
}
