// Stands in for the host framework's IAdditionalFileOpenDialogFilter.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IAdditionalFileOpenDialogFilter
	{
		bool Enabled { get; }

		string FileFilter { get; }

		void Open(string stPath);
	}
}
