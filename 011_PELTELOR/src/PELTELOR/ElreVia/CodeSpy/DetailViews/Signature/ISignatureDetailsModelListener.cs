using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.CodeSpy.Common;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{
    /// <summary>
    /// Callbacks by which the signature details model fills its views, including ST code, tables
    /// and the control flow image.
    /// </summary>
    public interface ISignatureDetailsModelListener
    {
        /// <summary>
        /// Shows the ST code.
        /// </summary>
        /// <param name="codeLines">list of CodeLines to display.</param>
        void ShowSTCode (List<STCodeLine> codeLines);

        /// <summary>
        /// Determine which addtional information is to be displayed, based on the given bitest:
        /// SizeInfo, VFTableInfo, LocationInfo, CRCInfo, LibraryInfo and combinations thereof.
        /// </summary>
        /// <param name="eFoundAdditionalInfo">The E found additional info.</param>
        void ShowSTCheckboxes(EEditorPosition eFoundAdditionalInfo);

        /// <summary>
        /// Shows the language model text, which covers also the optional protection of 
        /// certain text spans in the code (depending on the parametrization done in the
        /// DetailsViewModels).
        /// </summary>
        /// <param name="codeLines">The codelines.</param>
        void ShowLanguageModelText(List<STCodeLine> codeLines);

        /// <summary>
        /// Shows the area that corresponds to the breakpoint table line.
        /// </summary>
        /// <param name="iArea">The index of the memory area.</param>
        void ShowArea(int iArea);

        /// <summary>
        /// Shows the offset that corresponds to the breakpoint table line.
        /// </summary>
        /// <param name="iOffset">The memory offset.</param>
        void ShowOffset(int iOffset);

        /// <summary>
        /// Sets the table model.
        /// </summary>
        /// <param name="tableModel">The table model.</param>
        void                        SetTableModel               (MiscTableModel tableModel);

        /// <summary>
        /// Sets the table model.
        /// </summary>
        /// <param name="tableModel">The table model.</param>
        void                        SetTableModel               (VftTableModel tableModel);

        /// <summary>
        /// Sets the table model.
        /// </summary>
        /// <param name="tableModel">The table model.</param>
        void                        SetTableModel               (BreakpointsTableModel tableModel);        

		/// <summary>
		/// Sets the control flow image.
		/// </summary>
		/// <param name="img">The image.</param>
		/// <param name="zoomListener">A reference to the object which handles the zoom operation.</param>
		void SetFlowImage(Image img, IZoomControlListener zoomListener);

		/// <summary>
		/// Takes the new size as an array and the unscaled image, so each zoom step scales from the
		/// original image.
		/// </summary>
		void SetImageSize(int[] newSize, Image originalImage);

		/// <summary>
		/// True if a control flow image is already set.
		/// </summary>
		bool FlowImageExists();

		/// <summary>
		/// Shows messages explaining why no control flow graph could be built.
		/// </summary>
		void SetFlowImageErrorMessages(List<string> errorMessages);

		/// <summary>
		/// The position may combine several flag bits.
		/// </summary>
		void SetVisible(EEditorPosition eEditorPosition, bool bVisible);
    }
}
