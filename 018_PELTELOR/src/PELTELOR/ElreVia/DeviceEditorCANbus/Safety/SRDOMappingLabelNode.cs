/*
 * Root row of the SRDO mapping tree that labels either the plain or the inverse half of a mapping
 * and owns one child row showing that object. Mapping picks the matching half of the shared
 * SRDOMapping on each read, so the row follows the mapping's current object. The row itself is
 * read-only: column 0 holds the label text, the other columns are empty, and SetValue and
 * SwapChildren throw.
 */
using System;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CANopenCommon;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    class SRDOMappingLabelNode : ITreeTableNode, ISrdoMappingLabelDecorator
    {
        /// <summary>
        /// GetIndex recognises only the instance last created by the constructor or by GetChild.
        /// </summary>
        private SRDOMappingNode _child;
        
        public SRDOMapping SRDOMapping 
        {
            get;
        }
        
        public PDOMapping Mapping
        {
            get
            {
                // This is null when there is no mapping or when the selected half is not set.
                PDOMapping map = null;
                if (this.SRDOMapping != null)
                {
                    if (this.IsPlainObject)
                    {
                        map = this.SRDOMapping.PlainObject;
                    }
                    else
                    {
                        map = this.SRDOMapping.InverseObject;
                    }
                }
                return map;
            }
        }

        public SRDOMappingLabelNode(SRDOMappingNodeModel model, bool bPlainObject, SRDOMapping item)
        {
            this.SRDOMapping = item;
            this.Model = model;
            this.IsPlainObject = bPlainObject;
            // Model and IsPlainObject must be set before this, because the child's constructor
            // reads the editor's object dictionary and this row's Mapping.
            this._child = new SRDOMappingNode(this);
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return 1; }
        }

        public bool HasChildren
        {
            get { return true; }
        }

        public SRDOMappingNodeModel Model
        {
            get;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            if (nIndex == 0)
            {
                // A new child is built on every call, so its data type is read again for the
                // mapping's current object.
                this._child = new SRDOMappingNode(this);
                return this._child;
            }

            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            if (node.Equals(this._child))
            {
                return 0;
            }
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                if (this.IsPlainObject)
                {
                    return Strings.PlainDataObject;
                }
                else
                {
                    return Strings.InvertedDataObject;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new NotSupportedException();
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new NotSupportedException();
        }

        #endregion
        #region ISrdoMappingLabelDecorator Members

        public bool IsPlainObject
        {
            get;
        }

        #endregion
    }
}
