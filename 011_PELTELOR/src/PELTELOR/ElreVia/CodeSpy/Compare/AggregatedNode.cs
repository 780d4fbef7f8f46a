/*
 * Holds one row of the aggregated code-size comparison: two project or library names, whether
 * their versions match, two code sizes, a delta and a percentage. The table reads cells through
 * GetValue by the COLIDX constants, AggregatedComparer sorts with the same indices and value
 * types, and ExportNodeValues writes the row as delimited text.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    internal class AggregatedNode : AbstractExportableNode, ITreeTableNode
    {
        /// <summary>
        /// Column indices shared by GetValue and AggregatedComparer; changing one needs the other
        /// changed with it.
        /// </summary>
        internal const int COLIDX_PROJLIB1 = 0;
        internal const int COLIDX_PROJLIB2 = 1;
        internal const int COLIDX_SAMEVERSION = 2;
        internal const int COLIDX_CODESIZE1 = 3;
        internal const int COLIDX_CODESIZE2 = 4;
        internal const int COLIDX_DELTA = 5;
        internal const int COLIDX_PERCENTAGE = 6;

        private string _stLibProj1;
        private string _stLibProj2;
        private bool _bSameVersion;
        private int _iCodeSize1;
        private int _iCodeSize2;
        private int _iDelta;
        private double _dPercentage;
        private CompareCompileInfoModelAggregated _model;

        internal AggregatedNode(string stLibProj1, string stLibProj2, bool bSameVersions, int iCodeSize1, int iCodeSize2, int iDelta, double dPercentage, CompareCompileInfoModelAggregated model)
        {
            _stLibProj1 = stLibProj1;
            _stLibProj2 = stLibProj2;
            _bSameVersion = bSameVersions;
            _iCodeSize1 = iCodeSize1;
            _iCodeSize2 = iCodeSize2;
            _iDelta = iDelta;
            _dPercentage = dPercentage;
            _model = model;
        }

        /// <summary>
        /// Each value, including the last, is followed by the delimiter, and no line terminator is
        /// written. Numbers use plain ToString, so the percentage follows the current culture's
        /// format.
        /// </summary>
        internal override void ExportNodeValues(StreamWriter sw, string stDelimiter)
        {
            string stLine = string.Empty;
            stLine += _stLibProj1 + stDelimiter;
            stLine += _stLibProj2 + stDelimiter;
            stLine += _bSameVersion.ToString() + stDelimiter;
            stLine += _iCodeSize1.ToString() + stDelimiter;
            stLine += _iCodeSize2.ToString() + stDelimiter;
            stLine += _iDelta.ToString() + stDelimiter;
            stLine += _dPercentage.ToString() + stDelimiter;

            sw.Write(stLine);
        }


        #region ITreeTableNode Members
        /// <summary>
        /// Returns boxed values whose types AggregatedComparer unboxes exactly: strings for columns
        /// 0 and 1, bool for 2, int for 3 to 5 and double for 6; any other index throws.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_PROJLIB1:
                    return _stLibProj1;
                case COLIDX_PROJLIB2:
                    return _stLibProj2;
                case COLIDX_SAMEVERSION:
                    return _bSameVersion;
                case COLIDX_CODESIZE1:
                    return _iCodeSize1;
                case COLIDX_CODESIZE2:
                    return _iCodeSize2;
                case COLIDX_DELTA:
                    return _iDelta;
                case COLIDX_PERCENTAGE:
                    return _dPercentage;
                default:
                    throw new ArgumentOutOfRangeException(@"nColumnIndex Aggregated");
            }
        }
        #endregion
    }
}
