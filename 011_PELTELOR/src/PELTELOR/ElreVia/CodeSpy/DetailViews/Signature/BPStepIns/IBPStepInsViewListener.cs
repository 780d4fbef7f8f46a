using PELTELOR.ElreVia.CodeSpy.Nodes;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature.BPStepIns
{
    /// <summary>
    /// Defines the interface, available to view so call methods in their underlying models.
    /// </summary>
    public interface IBPStepInsViewListener
    {
		/// <summary>
		/// Commands from the breakpoint and step-in panel.
		/// </summary>
		void NodeSelected(ILanguageModelNode node);

		void OpenSignature();

		void Sort(int iColumn);
    }
}
