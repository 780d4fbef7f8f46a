/*
 * Wraps one ChangedSignature as a row of the changed-POU table. GetValue returns the five column
 * values by index, and ExportNodeValues writes the same five values as a delimited text fragment.
 * The delta is computed on every call as new size minus old size, so it always agrees with the two
 * size columns shown beside it.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Common;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
	
	/// <summary>
	/// Setzt eine ChangedSignature in eine Controls-ITreeTableNode um
	/// </summary>
	public class ChangedNode : AbstractExportableNode, ITreeTableNode
	{
		/// <summary>
		/// Column indices in the same order in which CompareCompileInfoModelChanged adds its
		/// columns. GetValue and the export both emit values in this order, so renumbering one
		/// constant moves data into another column.
		/// </summary>
		internal const int COLIDX_POU = 0;
		internal const int COLIDX_LIBPOU = 1;
		internal const int COLIDX_CODESIZE1 = 2;
		internal const int COLIDX_CODESIZE2 = 3;
		internal const int COLIDX_DELTSIZE = 4;
		ChangedSignature _changedSignature;
		CompareCompileInfoModelChanged _model;

		public ChangedNode(ChangedSignature changedSig, CompareCompileInfoModelChanged model){
			_changedSignature = changedSig;
			_model = model;
		}

		/// <summary>
		/// Every value is followed by the delimiter, the last included, so the fragment ends with a
		/// delimiter and carries no line break. For example, old size 120 and new size 100 end the
		/// fragment with 120, 100 and -20, each followed by the delimiter.
		/// </summary>
		internal override void ExportNodeValues(StreamWriter sw, string stDelimiter){
			string exportString = string.Empty;
			exportString += _changedSignature.FullName;
			exportString += stDelimiter;
			exportString += _changedSignature.Library;
			exportString += stDelimiter;
			exportString += _changedSignature.CodeSizeOld.ToString();
			exportString += stDelimiter;
			exportString += _changedSignature.CodeSizeNew.ToString();
			exportString += stDelimiter;
			exportString += (_changedSignature.CodeSizeNew-_changedSignature.CodeSizeOld).ToString();
			exportString += stDelimiter;
			sw.Write(exportString);
		}

        #region ITreeTableNode Member
    	/// <summary>
    	/// Liefert den Wert des angeforderten Columns dieser ChangedNode
    	/// </summary>
    	/// <param name="nColumnIndex">Der Index des angeforderten columns</param>
    	/// <returns>Der Wert der Spalte des Knotens</returns>
    	public object GetValue(int nColumnIndex){
    		// The sizes and the delta come back as boxed numbers, not text. An index outside 0..4
    		// falls through to the literal string "null", not a null reference.
    		switch(nColumnIndex){
    			case COLIDX_POU:
    				return _changedSignature.FullName;
    			case COLIDX_LIBPOU:
    				return _changedSignature.Library;
    			case COLIDX_CODESIZE1:
    				return _changedSignature.CodeSizeOld;
    			case COLIDX_CODESIZE2:
    				return (_changedSignature.CodeSizeNew);
    			case COLIDX_DELTSIZE:
    				return (_changedSignature.CodeSizeNew - _changedSignature.CodeSizeOld);
    		}
    		return "null";
    	}
        #endregion
        /// <summary>
        /// Der verknüpfte ChangedSignature mit dieser 
        /// Ansicht
        /// </summary>
        public ChangedSignature ChangedSignature{
        	get{return _changedSignature;}
       }
	}
}
