// Stands in for the host framework's IObjectManager.
using System.IO;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObjectManager
	{
		bool ExistsAuxiliaryFileEntry(int nProjectHandle, string stName);

		void GetAuxiliaryFileEntry(int nProjectHandle, string stName, Stream stream);

		void PutAuxiliaryFileEntry(int nProjectHandle, string stName, Stream stream);

		event ProjectClosingEventHandler ProjectClosing;

		event ProjectLoadFinishedEventHandler ProjectLoadFinished;

		event ProjectSavingEventHandler ProjectSaving;
	}
}
