using System;
using System.IO;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.CodeSpy.DetailViews.PreCompileSet.TableModel;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.PreCompileSet.Nodes
{
	/// <summary>
	/// Defines a node, that is an item of a context tree.
	/// </summary>
    internal sealed class StatisticsNode : AbstractExportableNode, ITreeTableNode
	{
		#region Constants
		/// <summary>
		/// type column index
		/// </summary>
		internal const Int32 COLIDX_TYPE = 0;
        /// <summary>
        /// Count column index; also the column StatisticsComparer breaks ties for by type.
        /// </summary>
        internal const Int32 COLIDX_COUNT = 1;
		#endregion

		#region Avariables

		/// <summary>
        /// type value
        /// </summary>
        private String _stType;

		/// <summary>
        /// count value
        /// </summary>
        private Int32 _iCount;

        /// <summary>
        /// Built once per node from the named icon, so every row can carry a different image.
        /// </summary>
        private Bitmap _bmp;

		#endregion

		#region constructor
		/// <summary>
		/// Constructor.
		/// </summary>
        internal StatisticsNode(String stType, Int32 iCount, String stIconName)			
		{            
			_stType = stType;          
            _iCount = iCount;

            // The icon name must resolve in Utils.GetIcon, or construction fails before the node
            // exists.
            System.Drawing.Icon icon = Utils.GetIcon(stIconName);
            _bmp = Bitmap.FromHicon(icon.Handle);
		}                   

		#endregion

		#region properties

		/// <summary>
        /// returns the type of node
        /// </summary>
        internal String Type
		{
			get
			{
                return _stType;
			}
		}

        /// <summary>
        /// returns the node count
        /// </summary>
        internal Int32 Count
        { 
            get
            {
                return _iCount;
            }
        }
		#endregion



		#region ITreeTableNode impl

		public Object GetValue(Int32 nColumnIndex)
		{
			switch (nColumnIndex)
			{
                case COLIDX_TYPE:
                    return new IconLabelTreeTableViewCellData(_bmp, _stType);
                case COLIDX_COUNT:
                    // Returned as Int32, not string, so the count cell holds the number itself.
                    return _iCount;
				default:
					return "??";
			}
		}

		#endregion

        /// <summary>
        /// Writes type then count, each followed by the delimiter, in the same order as
        /// ExportColumnTitles.
        /// </summary>
        internal override void ExportNodeValues(StreamWriter sw, String stDelimiter)
        {
            sw.Write(_stType); sw.Write(stDelimiter);
            sw.Write(_iCount); sw.Write(stDelimiter);
        }
	}
}
