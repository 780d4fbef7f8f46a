using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature.BPStepIns;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature.BPStepIns
{
    /// <summary>
    /// Interface defining all methods needed by a child class of a COdeSpyModel to update its listening panel GUI.
    /// </summary>
    public interface IBPStepInsModelListener
    {
        /// <summary>
        /// Passes the model for the breakpoint and step-in table.
        /// </summary>
        void SetTableModel (BPStepInsModel bpStepInsModel);

		/// <summary>
		/// Enables or disables the breakpoint and step-in panel.
		/// </summary>
		void SetEnabled(bool bEnabled);
    }
}
