// Stands in for the host framework's IProject6.

namespace PELTELOR.ElreVia.Core
{
	public interface IProject6 : IProject5
	{
		ProjectWriteProtectionMode GetWriteProtectionMode();

		void MakeWriteable(ProjectWriteProtectionMode mode);

		void SetReadOnlyAttribute();
	}
}
