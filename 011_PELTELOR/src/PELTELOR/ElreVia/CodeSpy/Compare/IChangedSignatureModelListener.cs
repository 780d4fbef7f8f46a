using System.Collections.Generic;

using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
	/// <summary>
	/// Defines a listener interface the common (selectable) display of changed signatures,
	/// which in turn is registered with the view (<see cref="ChangedSignatureView"/>.
	/// </summary>
    public interface IChangedSignatureModelListener
    {
		/// <summary>
		/// Shows or hides the changed variables and disassembly tab pages.
		/// </summary>
		void SetTabpages(bool changedVarsVisible, bool disassemblyVisible);

		/// <summary>
		/// Set the detail log tabpanel's title.
		/// </summary>
		/// <param name="text">Title to be set.</param>
		void SetTitle(string text);

		/// <summary>
		/// Passes the disassembly information
		/// </summary>
		/// <param name="disassemblyOld"></param>
		/// <param name="disassemblyNew"></param>
		/// <param name="fileNameOld"></param>
		/// <param name="fileNameNew"></param>
		void ShowExportDisassemblyDialog(string disassemblyOld, string disassemblyNew, 
			string fileNameOld, string fileNameNew);

		/// <summary>
		/// The old and new disassembly line lists are passed as a pair, so the view can show them
		/// side by side.
		/// </summary>
		void ShowDisassembly(string fileNameOld, string fileNameNew, 
			List<STCodeLine> disassemblyOld, List<STCodeLine> disassemblyNew);
    }
}
