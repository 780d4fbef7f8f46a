/*
 * A library row in a sortable, exportable table, with title, version and company columns. The
 * column index constants are shared with LibraryComparer, which sorts on the same three values.
 * GetValue maps a column index to cell content, and the title cell pairs a single shared icon with
 * the text. ExportNodeValues writes the same values in column order.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Common;
using System.IO;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.PreCompileSet.Nodes
{
    internal sealed class LibraryNode : AbstractExportableNode, ITreeTableNode
    {
        /// <summary>
        /// title column index
        /// </summary>
        internal const int COLIDX_TITLE = 0;

        /// <summary>
        /// version column index
        /// </summary>
        internal const int COLIDX_VERSION = 1;

        /// <summary>
        /// company column index
        /// </summary>
        internal const int COLIDX_COMPANY = 2;       
       
        /// <summary>
        /// Shared by all instances and loaded once by the static constructor, so nodes do not each
        /// build their own bitmap.
        /// </summary>
        private static Bitmap IMAGE_LIBRARY = null;

        private String _stTitle = null;
        private String _stVersion = null;
        private String _stCompany = null;

        /// <summary>
        /// The first argument becomes the title, which column 0 shows and sorts on.
        /// </summary>
        internal LibraryNode(String stType, String stVersion, String stCompany)			
        {          
            this._stTitle = stType;
            this._stVersion = stVersion;
            this._stCompany = stCompany;
        }

        static LibraryNode()
        {  
            IMAGE_LIBRARY = Bitmap.FromHicon(Utils.GetIcon(Utils.ICON_LIBRARY).Handle);
        }

        #region Properties

        internal String Title
        {
            get
            {
                return _stTitle;
            }
        }

        internal String Version
        {
            get
            {
                return _stVersion;
            }
        }

        internal String Company
        {
            get
            {
                return _stCompany;
            }
        }      

        #endregion

        #region ITreeTableNode impl

        public Object GetValue(Int32 nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_TITLE:
                    // The icon is for display only; LibraryComparer sorts on the plain Title
                    // string.
                    return new IconLabelTreeTableViewCellData(LibraryNode.IMAGE_LIBRARY, _stTitle);

                case COLIDX_VERSION:
                    return this._stVersion;

                case COLIDX_COMPANY:
                    return this._stCompany;

                default:
                    // An unknown index shows "??" instead of throwing, whereas LibraryComparer
                    // throws ArgumentOutOfRangeException for the same index.
                    return "??";
            }
        }      

        #endregion

        internal override void ExportNodeValues(StreamWriter sw, String stDelimiter)
        {
            // Every value, the last included, is followed by the delimiter, so each row ends with
            // one; ExportColumnTitles in the table models uses the same layout.
            sw.Write(_stTitle); sw.Write(stDelimiter);
            sw.Write(_stVersion); sw.Write(stDelimiter);
            sw.Write(_stCompany); sw.Write(stDelimiter);
        }
    }
}
