using System;
using System.IO;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature;
using PELTELOR.ElreVia.CodeSpy.CodeSpy.DetailViews.Signature;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{
	/// <summary>
	/// Defines a node, that is an item of a context tree.
	/// </summary>
    internal sealed class BreakpointNode : AbstractExportableLinkLabelNode, ITreeTableNode
	{
		#region Constants
		/// <summary>
        /// breakpoint index column index
		/// </summary>
		internal const Int32 COLIDX_BREAKPOINTINDEX = 0;
		
		/// <summary>
        /// code offset column index
		/// </summary>
		internal const Int32 COLIDX_CODEOFFSET = 1;

        /// <summary>
        /// SP column index
        /// </summary>
        internal const Int32 COLIDX_SP_POS = 2;

        /// <summary>
        /// SP offset column index
        /// </summary> 
        internal const Int32 COLIDX_SP_OFFSET = 3;

        /// <summary>
        /// length column index
        /// </summary>
        internal const Int32 COLIDX_LENGTH = 4;

        /// <summary>
        /// assembly successors column index
        /// </summary>
        internal const Int32 COLIDX_ASSEMBLY_SUCCESSORS = 5;

        /// <summary>
        /// successors column index
        /// </summary>
        internal const Int32 COLIDX_SUCCESSORS = 6;

        /// <summary>
        /// stepin successors column index
        /// </summary>
        internal const Int32 COLIDX_STEPINSUCCESSORS = 7;
		#endregion

		#region Avariables
        		       
        /// <summary>
        /// breakpoint index value
        /// </summary>
        private String _stBPIndex;

        /// <summary>
        /// code offset value
        /// </summary>
        private String _stCodeOffset;

        /// <summary>
        /// SP_Pos value
        /// </summary>
        private String _stSP_Pos;

        /// <summary>
        /// SP_Offset value
        /// </summary>
        private String _stSP_Offset;

        /// <summary>
        /// length value
        /// </summary>
        private String _stLength;

        /// <summary>
        /// assembly successors value
        /// </summary>
        private String _stAssembly_Successors;

        /// <summary>
        /// successors value
        /// </summary>
        private String _stSuccessors;

        /// <summary>
        /// stepin successors value
        /// </summary>
        private BreakpointTableEntryStepInSuccessors _stepInSuccessors;

        /// <summary>
        /// Tablemodel
        /// </summary>
        private BreakpointsTableModel _model;
		#endregion

		#region constructor
		/// <summary>
		/// Constructor.
		/// </summary>
        internal BreakpointNode(BreakpointsTableModel model, String stBPIndex, String stCodeOffset, String stSP_Pos, String stSP_Offset, String stLength, String stAssembly_Successors, String stSuccessors, BreakpointTableEntryStepInSuccessors stepInSuccessors)
            : base(new Int32[]{COLIDX_STEPINSUCCESSORS})
		{
            // The model reference is kept but nothing shown in this class reads it.
            _model = model;
            
            _stBPIndex = stBPIndex;
            _stCodeOffset = stCodeOffset;
            _stSP_Pos = stSP_Pos;
            _stSP_Offset = stSP_Offset;
            _stLength = stLength;
            // All values except the step-in successors are plain strings, displayed and exported
            // as given, without parsing.
            _stAssembly_Successors = stAssembly_Successors;
            _stSuccessors = stSuccessors;            
            // Must not be null: both Description and ExportNodeValues dereference or return it
            // without a check.
            _stepInSuccessors = stepInSuccessors;
		}
		#endregion

		#region properties

		/// <summary>
        /// returns the index of this breakpoint
		/// </summary>
		public String Index
		{
			get
			{
                return _stBPIndex;
			}
		}

		/// <summary>
        /// returns the code offset of this breakpoint
		/// </summary>
		public String CodeOffset
		{
			get
			{
                return _stCodeOffset;
			}
		}

        /// <summary>
        /// returns the sp pos of this breakpoint
        /// </summary>
        public String SP_Pos
        {
            get
            {
                return _stSP_Pos;
            }
        }

        /// <summary>
        /// returns the sp offset of this breakpoint
        /// </summary>
        public String SP_Offset
        {
            get
            {
                return _stSP_Offset;
            }
        }

        /// <summary>
        /// returns the length of this breakpoint
        /// </summary>
        public String Length
        {
            get
            {
                return _stLength;
            }
        }

        /// <summary>
        /// returns the assemblysuccessors of this breakpoint
        /// </summary>
        public String Assembly_Successors
        {
            get
            {
                return _stAssembly_Successors;
            }
        }

        /// <summary>
        /// returns the successors of this breakpoint
        /// </summary>
        public String Successors
        {
            get
            {
                return _stSuccessors;
            }
        }

        /// <summary>
        /// returns the stepinsuccessors of this breakpoint
        /// </summary>
        public BreakpointTableEntryStepInSuccessors StepInSuccessors
        {
            get
            {
                return _stepInSuccessors;
            }
        }

		#endregion

		#region ITreeTableNode impl

		public Object GetValue(Int32 nColumnIndex)
		{
			switch (nColumnIndex)
			{
                case COLIDX_BREAKPOINTINDEX:
                    return this._stBPIndex;
				case COLIDX_CODEOFFSET:
                    return this._stCodeOffset;
                case COLIDX_SP_POS:
                    return this._stSP_Pos;
                case COLIDX_SP_OFFSET:
                    return this._stSP_Offset;
                case COLIDX_LENGTH:
                    return this._stLength;
                case COLIDX_ASSEMBLY_SUCCESSORS:
                    return this._stAssembly_Successors;   
                case COLIDX_SUCCESSORS:
                    return this._stSuccessors;
                case COLIDX_STEPINSUCCESSORS:
                    // Returns the entry object rather than a string, since this column is the
                    // link-label column passed to the base constructor.
                    return this._stepInSuccessors;              
				default:
                    // An unknown column index yields "??" rather than an exception, so a model
                    // with more columns than the eight defined shows a placeholder.
                    return "??";
			}
		}
        /// <summary>
        /// Supplies the link-label content for the step-in successors column; it is the same object
        /// shown in that cell.
        /// </summary>
        internal override ILinkLabelControlContentProvider Description
        {
            get { return _stepInSuccessors; }
        }

        /// <summary>
        /// Writes the eight columns in index order, each followed by the delimiter, including the
        /// last. The step-in successors are exported through GetStringRepresentation instead of the
        /// object itself, so that column is text in the output like the others.
        /// </summary>
        internal override void ExportNodeValues(StreamWriter sw, String stDelimiter)
        {
            //_stBPIndex
            sw.Write(_stBPIndex); sw.Write(stDelimiter);
            // _stCodeOffset  
            sw.Write(_stCodeOffset); sw.Write(stDelimiter);
            // _stSP_Pos 
            sw.Write(_stSP_Pos); sw.Write(stDelimiter);
            // _stSP_Offset
            sw.Write(_stSP_Offset); sw.Write(stDelimiter);
            // _stLength
            sw.Write(_stLength); sw.Write(stDelimiter);
            // _stAssembly_Successors
            sw.Write(_stAssembly_Successors); sw.Write(stDelimiter);
            // _stSuccessors
            sw.Write(_stSuccessors); sw.Write(stDelimiter);
            // _stepInSuccessors
            sw.Write(_stepInSuccessors.GetStringRepresentation()); sw.Write(stDelimiter);
        }         
		#endregion	
	}
}
