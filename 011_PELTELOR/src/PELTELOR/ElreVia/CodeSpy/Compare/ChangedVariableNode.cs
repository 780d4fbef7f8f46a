/*
 * Presents one ChangedVar as a row of the changed-variables table. GetValue returns name, type,
 * old value, new value and change type by column index, and ChangedVariableComparer reads these as
 * text when sorting. ExportNodeValues writes the same five fields in the same order as one
 * delimited fragment.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Common;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
	
	/// <summary>
	/// Setzt eine ChangedVariable in eine Controls-ITreeTableNode um
	/// </summary>
    internal class ChangedVariableNode : AbstractExportableNode, ITreeTableNode
	{
		/// <summary>
		/// Column indices that ChangedVariableComparer switches on as well. Changing a value here
		/// changes which field each sort key and each table column reads.
		/// </summary>
		internal const int COLIDX_NAME = 0;
		internal const int COLIDX_TYPE = 1;
        internal const int COLIDX_VALUEOLD = 2;
        internal const int COLIDX_VALUENEW = 3;
		internal const int COLIDX_CHANGETYPE = 4;
        ChangedVar _changedVar;
		CompareCompileInfoModelChangedVariables _model;

		public ChangedVariableNode(ChangedVar changedVariable, CompareCompileInfoModelChangedVariables model){
			_changedVar = changedVariable;
			_model = model;
		}

        /// <summary>
        /// Fields are appended in column order, each followed by the delimiter, so the fragment
        /// ends with a delimiter and no line break. ChangeType is written through its ToString().
        /// </summary>
        internal override void ExportNodeValues(StreamWriter sw, string stDelimiter){
            string exportString = string.Empty;
			exportString += _changedVar.Name;
			exportString += stDelimiter;
			exportString += _changedVar.Type;
			exportString += stDelimiter;
            exportString += _changedVar.ValueOld;
            exportString += stDelimiter;
            exportString += _changedVar.ValueNew;
            exportString += stDelimiter;
            exportString += _changedVar.ChangeType.ToString();
            exportString += stDelimiter;
            sw.Write(exportString);
		}

        #region ITreeTableNode Member
        /// <summary>
		/// Liefert den Wert des angeforderten Columns dieser ChangedVariableNode
		/// </summary>
		/// <param name="nColumnIndex">Der Index des angeforderten columns</param>
		/// <returns>Der Wert der angeforderten Spalte dieser ChangedVariableNode</returns>
		public object GetValue(int nColumnIndex){
			// ChangeType is returned in its own type, not as a string; the comparer turns it into
			// text. An index outside 0..4 yields the literal string "null".
			switch(nColumnIndex){
				case COLIDX_NAME:
                    return _changedVar.Name;
				case COLIDX_TYPE:
					return _changedVar.Type;
                case COLIDX_VALUEOLD:
                    return _changedVar.ValueOld;
                case COLIDX_VALUENEW:
                    return _changedVar.ValueNew;
				case COLIDX_CHANGETYPE:
                    return _changedVar.ChangeType;
			}
			return "null";
		}
		#endregion
	}
}
