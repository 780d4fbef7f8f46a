/*
 * Leaf row for one project object, identified by project handle and Guid, holding a check state
 * and a flag for whether that state may change. GetValue resolves the object again on each call:
 * it fetches the icon and dotted full name, drops the second name segment and picks the checked,
 * unchecked or disabled image. It greys the text for locked rows and returns everything as
 * RedundancyTreeTableNodeData for column 0. The node is read-only: SetValue throws and it has no
 * children.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;

namespace PELTELOR.ElreVia.Redundancy
{
    class RegisteredVariablesTreeTableNode : ITreeTableNode
    {
        private int _nProjectHandle;
        private Guid _objGuid;

        private bool _bCheckable = true;
        private bool _bChecked = true;

        internal RegisteredVariablesTreeTableNode(int nProjectHandle, Guid objGuid, bool bCheckable, bool bChecked)
        {
            _nProjectHandle = nProjectHandle;
            _objGuid = objGuid;
            _bCheckable = bCheckable;
            _bChecked = bChecked;
        }
        internal int ProjectHandle
        {
            get { return _nProjectHandle; }
        }
        internal Guid ObjGuid
        {
            get { return _objGuid; }
        }
        internal bool Checkable
        {
            get { return _bCheckable; }
        }
        /// <summary>
        /// The setter ignores writes while the row is not checkable, so a locked row keeps the
        /// value it was constructed with.
        /// </summary>
        internal bool Checked
        {
            get
            {
                return _bChecked;
            }
            set
            {
                if (_bCheckable)
                {
                    _bChecked = value;
                }
            }
        }
        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        /// <summary>
        /// Returns -1 for any node, since this row has no children.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objGuid);

                System.Drawing.Icon icon = APEnvironment.Engine.Frame.GetIconForObject(mos, false);
                string sName = APEnvironment.ObjectMgr.GetDottedFullName(mos.ProjectHandle, mos.ObjectGuid);

                // Removes the second dot-separated segment together with the dot before it. For
                // "A.B.C", index is 1 and index2 is 3, so Remove(1, 2) deletes ".B" and gives
                // "A.C". A name with one dot or none is left unchanged.
                int index = sName.IndexOf('.');

                if (index > -1)
                {
                    int index2 = sName.IndexOf('.', index + 1);
                    if (index2 > -1)
                    {
                        sName = sName.Remove(index, index2 - index);
                    }
                }

                Icon[] rgIcons = new Icon[] { icon };
                Image imgCheck;
                // A locked row always shows the disabled image, whatever _bChecked holds.
                if (_bCheckable)
                {
                    if (_bChecked)
                    {
                        imgCheck = Common.IMAGE_CHECKED;
                    }
                    else
                    {
                        imgCheck = Common.IMAGE_UNCHECKED;
                    }
                }
                else
                {
                    imgCheck = Common.IMAGE_UNCHECKEDDISABLED;
                }
                Color cForColor = Color.Black;
                Color cBackColor = Color.Transparent;
                FontStyle fsStyle = FontStyle.Regular;

                // Locked rows get grey text; checkable rows keep black on transparent.
                if (!_bCheckable)
                {
                    cForColor = Color.Gray;
                    cBackColor = Color.Transparent;
                }

                return new RedundancyTreeTableNodeData(imgCheck, null, rgIcons, sName, sName,
                                                        cForColor, cBackColor, fsStyle, _bCheckable, true);
            }
            else
            {
                // Only column 0 exists, matching the single column the model creates; any other
                // index throws.
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Throws instead of ignoring the call; the check state changes only through the
            // Checked property.
            throw new InvalidOperationException("This node is read-only.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {

        }  
    }
}
