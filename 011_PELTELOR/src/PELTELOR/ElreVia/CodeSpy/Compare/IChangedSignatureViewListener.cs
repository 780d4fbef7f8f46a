using System.Collections.Generic;

using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    /// <summary>
    /// Defines the interface used by a the common (selectable) changed signature view to call
    /// its listener and trigger any model update.
    /// </summary>
    public interface IChangedSignatureViewListener
    {
        /// <summary>
        /// Looks up the table model for a particular variable and passes the variables contained there
        /// to the associated changedvariables view to be displayed.
        /// </summary>
        /// <param name="changedSig">ChangedSignature bearing signature pair, for which variables 
        /// are to be retrieved.</param>
		/// <exception cref="NoChangedSignatureException">thrown if changedSig argument
		/// isn't de-referensable - this should never happen.</exception> 
        void        ProcessChangedSignature         (ChangedSignature changedSig);

		/// <summary>
		/// Export the disassembly information
		/// </summary>
		/// <param name="disassemblyOld"></param>
		/// <param name="disassemblyNew"></param>
		/// <param name="fileNameOld"></param>
		/// <param name="fileNameNew"></param>
		/// <param name="signatureName"></param>
		void ExportDisassembly(List<STCodeLine> disassemblyOld, List<STCodeLine> disassemblyNew, string fileNameOld, string fileNameNew, string signatureName);
    }
}
