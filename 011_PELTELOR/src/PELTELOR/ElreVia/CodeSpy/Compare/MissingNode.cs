/*
 * One row of the three-column table built by CompareCompileInfoModelMissing: a POU name, a library
 * name and a code size. GetValue reads them by column index, and ExportNodeValues writes them as
 * delimited text.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    internal class MissingNode : AbstractExportableNode, ITreeTableNode
    {
        internal const int COLIDX_POU = 0;
        internal const int COLIDX_LIB = 1;
        internal const int COLIDX_CODES = 2;

        private string _stPOU;
        private string _stLib;
        private int _iCodeSize;
        private CompareCompileInfoModelMissing _model;

        internal MissingNode(string stPOU, string stLib, int iCodeSize, CompareCompileInfoModelMissing model)
        {
            _stPOU = stPOU;
            _stLib = stLib;
            _iCodeSize = iCodeSize;
            _model = model;
        }

        /// <summary>
        /// Values follow the column order with a delimiter after each, including the last, and no
        /// line terminator is written.
        /// </summary>
        internal override void ExportNodeValues(StreamWriter sw, string stDelimiter)
        {
            string stLine = string.Empty;
            stLine += _stPOU + stDelimiter;
            stLine += _stLib + stDelimiter;
            stLine += _iCodeSize.ToString() + stDelimiter;

            sw.Write(stLine);

        }


        #region ITreeTableNode Members
        /// <summary>
        /// Indices 0 and 1 return strings and index 2 a boxed int; any other index throws.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_POU:
                    return _stPOU;
                case COLIDX_LIB:
                    return _stLib;
                case COLIDX_CODES:
                    return _iCodeSize;
                default:
                    throw new ArgumentOutOfRangeException(@"nColumnIndex Missing");
            }
        }
        #endregion

    }
}
