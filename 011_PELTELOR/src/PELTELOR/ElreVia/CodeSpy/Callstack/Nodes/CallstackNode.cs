/*
 * A single row of the callstack table. It holds an address, the signature found for it, the offset
 * inside that POU and the library path. GetValue turns these into cell contents by column index.
 * Editing the address cell asks the controller to parse the text and resolve it again, then
 * notifies the owning table model. ExportNodeValues writes the same four fields, separated by a
 * delimiter.
 */
using System;
using System.Drawing;
using System.IO;

using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.CodeSpy.Callstack.TableModel;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy.Callstack.Nodes
{
    internal sealed class CallstackNode : AbstractExportableNode, ITreeTableNode
    {
        internal const int                  COLIDX_ADDRESS          = 0;
        internal const int                  COLIDX_POU              = 1;
        internal const int                  COLIDX_OFFSET_IN_POU    = 2;
        internal const int                  COLIDX_LIBRARY          = 3;

		/// <summary>
		/// Built once by the static constructor and shared by every node that shows a library path.
		/// </summary>
		private static Bitmap               IMAGE_LIBRARY           = null;
        private int                         _iAddress               = 0;
        private string                      _stSignatureName        = string.Empty;
        private int                         _iOffsetInPou           = 0;
        private string                      _stLibraryPath          = string.Empty;
        private ISignature                  _sign                   = null;
        /// <summary>
        /// Used only by SetValue, to parse edited addresses and look up their signature.
        /// </summary>
        private CallstackController         _controller             = null;
        /// <summary>
        /// Raises the change event for this row once an edit has resolved.
        /// </summary>
        private CallstackTableModel         _owningTableModel       = null;
        /// <summary>
        /// Needed to look up the parent signature whenever a signature has one.
        /// </summary>
        private ILMCompiledApplicationSet   _compiledApplicationSet = null;

        /// <summary>
        /// Created again on each Initialize from the POU type of the current signature.
        /// </summary>
        private Bitmap                      _bmpSign                = null;

        static CallstackNode()
        {
			// Needed because passing a Icon from Ressource to the ImageList produces wrong colors
			IMAGE_LIBRARY = Bitmap.FromHicon(PELTELOR.ElreVia.CodeSpy.Common.Utils.GetIcon(PELTELOR.ElreVia.CodeSpy.Common.Utils.ICON_LIBRARY).Handle);
        }

        internal CallstackNode(CallstackController controller, CallstackTableModel owningTableModel, ILMCompiledApplicationSet compiledApplicationSet, int iAddress, ISignature sign, int iOffsetWithinPou)
        {
            _controller = controller;
            _owningTableModel = owningTableModel;
            _compiledApplicationSet = compiledApplicationSet;
            Initialize(iAddress, sign, iOffsetWithinPou);
        }

        /// <summary>
        /// Leaves the node empty until FillEmptyNode is called. Until then GetValue shows "0x0" for
        /// address and offset, and a blank POU cell with no image.
        /// </summary>
        internal CallstackNode(CallstackController controller, CallstackTableModel owningTableModel, ILMCompiledApplicationSet compiledApplicationSet)
        {
            _controller = controller;
            _owningTableModel = owningTableModel;
            _compiledApplicationSet = compiledApplicationSet;
        }

        internal void FillEmptyNode(int iAddress, ISignature sign, int iOffsetWithinPou)
        {
            Initialize(iAddress, sign, iOffsetWithinPou);
        }

        /// <summary>
        /// The sign argument must not be null, because its OrgName is read at once.
        /// </summary>
        private void Initialize(int iAddress, ISignature sign, int iOffsetWithinPou)
        {
            _iAddress = iAddress;
            _iOffsetInPou = iOffsetWithinPou;
            _sign = sign;
            string stName = sign.OrgName;
            // A ParentSignatureId of -1 means there is no parent. Otherwise the name is qualified
            // as parent.child, so a parent "FB_A" with a member "Init" displays as "FB_A.Init".
            if (sign.ParentSignatureId != -1)
            {
                stName = _compiledApplicationSet.GetSignatureById(sign.ParentSignatureId).OrgName + "." + sign.OrgName;
            }
            // Turns a null library path into an empty string, so the display and export code never
            // sees null.
            _stLibraryPath = (string.IsNullOrEmpty(sign.LibraryPath)) ? string.Empty : sign.LibraryPath;
            _stSignatureName = stName;

            Icon i = PELTELOR.ElreVia.CodeSpy.Common.Utils.GetIcon(sign.POUType);
            _bmpSign = Bitmap.FromHicon(i.Handle);
        }

        internal ISignature Signature
        {
            get
            {
                return _sign;
            }
        }

        internal int OffsetInPOU
        {
            get
            {
                return _iOffsetInPou;
            }
        }

        /// <summary>
        /// Address and offset are shown as uppercase hex with a "0x" prefix. For example, 255
        /// becomes "0xFF", and a negative value such as -1 becomes "0xFFFFFFFF". A column index
        /// outside the four constants returns "??".
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_ADDRESS:
					return string.Format("0x{0:X}", _iAddress);
                case COLIDX_POU:
                    return new IconLabelTreeTableViewCellData(_bmpSign, _stSignatureName);
                case COLIDX_OFFSET_IN_POU:
                    return string.Format("0x{0:X}", _iOffsetInPou);
                case COLIDX_LIBRARY:
                    if (string.IsNullOrEmpty(_stLibraryPath))
                    {
                        return new IconLabelTreeTableViewCellData(null, string.Empty);
                    }
                    return new IconLabelTreeTableViewCellData(IMAGE_LIBRARY, _stLibraryPath);
            }
            return "??";
        }

        /// <summary>
        /// An address edit changes the node only when the text parses and the controller finds a
        /// signature for it. If either step fails, the row keeps its old values, no event is raised
        /// and the base class is not called.
        /// </summary>
        public override void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == COLIDX_ADDRESS)
            {
                string stIP = Convert.ToString(value);
                int iValue = 0;
                if (_controller.TryParseAddress(stIP, out iValue))
                {
                    ISignature sign = null;
                    int iOffsetWithinPou = -1;

                    if (_controller.FindSignatureAndOffset(iValue, out sign, out iOffsetWithinPou) == true)
                    {
                        Initialize(iValue, sign, iOffsetWithinPou);
                        // The event carries this node's index under the sentinel, which tells the
                        // view which row changed.
                        _owningTableModel.RaiseChanged(new TreeTableModelEventArgs(_owningTableModel.Sentinel, _owningTableModel.Sentinel.GetIndex(this), this));
                        return;
                    }
                }
            }
            else
            {
                base.SetValue(nColumnIndex, value);
            }
        }

        /// <summary>
        /// Only the address column can be edited, because every other cell is derived from the
        /// address.
        /// </summary>
        public override bool IsEditable(int nColumnIndex)
        {
            return (nColumnIndex == COLIDX_ADDRESS) ? true : false;
        }

        /// <summary>
        /// Every field, the last one included, is followed by the delimiter. No line break is
        /// written here, so the caller has to end the record.
        /// </summary>
        internal override void ExportNodeValues(StreamWriter sw, string stDelimiter)
        {
			sw.Write(string.Format("0x{0:X}", _iAddress));
            sw.Write(stDelimiter);
            sw.Write(_stSignatureName);
            sw.Write(stDelimiter);
            sw.Write(string.Format("0x{0:X}", _iOffsetInPou));
            sw.Write(stDelimiter);
            sw.Write(_stLibraryPath);
            sw.Write(stDelimiter);
        }
    }
}
