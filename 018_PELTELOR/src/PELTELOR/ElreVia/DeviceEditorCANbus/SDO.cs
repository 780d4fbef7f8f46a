/*
 * Presents an ODObject through the ISDO interface by passing every property read and write to one
 * wrapped ODObject, so an SDO and its ODObject always show the same values. The static helpers
 * convert between the two forms: they wrap an ODObject, unwrap an SDO, or copy the fields of
 * another ISDO implementation into a new ODObject.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    internal class SDO : ISDO
    {
        /// <summary>
        /// Starts with a freshly created ODObject, so a new SDO owns its own storage.
        /// </summary>
        public SDO()
        {
            this.ODObj = new ODObject();
        }

        /// <summary>
        /// Wraps obj itself without copying it, so later property sets change obj as seen by any
        /// other holder.
        /// </summary>
        public SDO(ODObject obj)
        {
            this.ODObj = obj;
        }

        /// <summary>
        /// No setter, so the wrapped object cannot be swapped after construction.
        /// </summary>
        internal ODObject ODObj { get; }

        public bool AbortIfError
        {
            get
            {
                return this.ODObj.bAbortWhenError;
            }
            set
            {
                this.ODObj.bAbortWhenError = value;
            }
        }

        public string Comment
        {
            get
            {
                return this.ODObj.sComment;
            }
            set
            {
                this.ODObj.sComment = value;
            }
        }

        public PELTELOR.ElreVia.Core.LanguageModel.TypeClass DataType
        {
            get
            {
                return this.ODObj.eDataType;
            }
            set
            {
                this.ODObj.eDataType = value;
            }
        }

        public uint Index
        {
            get
            {
                return this.ODObj.uiIndex;
            }
            set
            {
                this.ODObj.uiIndex = value;
            }
        }

        public uint JumpToLine
        {
            get
            {
                return this.ODObj.uiJumpLine;
            }
            set
            {
                this.ODObj.uiJumpLine = value;
            }
        }

        public bool JumpToLineIfError
        {
            get
            {
                return this.ODObj.bJumpLineWhenError;
            }
            set
            {
                this.ODObj.bJumpLineWhenError = value;
            }
        }

        public string Name
        {
            get
            {
                return this.ODObj.sName;
            }
            set
            {
                this.ODObj.sName = value;
            }
        }

        public ushort SubIndex
        {
            get
            {
                return this.ODObj.usSubIndex;
            }
            set
            {
                this.ODObj.usSubIndex = value;
            }
        }

        public SDOType Type
        {
            get
            {
                return this.ODObj.eSDOType;
            }
            set
            {
                this.ODObj.eSDOType = value;
                // Choosing the Comment type resets the access rights to the AccessType default.
                // Setting any other type leaves the access rights unchanged.
                if (value == SDOType.Comment)
                {
                    this.ODObj.eAccessRights = default(EdsFiles.AccessType);
                }
            }
        }

        public string Value
        {
            get
            {
                return this.ODObj.sValue;
            }
            set
            {
                this.ODObj.sValue = value;
            }
        }

        /// <summary>
        /// Returns null for ISDO implementations other than SDO. Unlike SDOToODObject, it never
        /// builds a copy.
        /// </summary>
        internal static ODObject ISDOToODObject(ISDO sdo)
        {
            var sdo1 = sdo as SDO;
            if (sdo1 != null)
            {
                return sdo1.ODObj;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Shares obj rather than copying it; LoadSDOs relies on this to hand out wrappers over the
        /// helper's objects.
        /// </summary>
        internal static SDO ODObjectToSDO(ODObject obj) => new SDO(obj);

        internal static ODObject SDOToODObject(ISDO sdo)
        {
            ODObject oDObject;
            // For an SDO, the wrapped instance itself is returned, so callers that edit the result
            // also change the SDO.
            if (sdo is SDO)
            {
                oDObject = (sdo as SDO).ODObj;
            }
            else
            {
                // Other ISDO implementations are copied field by field into a new ODObject. Only
                // the ten ISDO properties are carried over; access rights and ReferenceSDO are not
                // set here.
                oDObject = new ODObject();
                oDObject.uiIndex = sdo.Index;
                oDObject.usSubIndex = sdo.SubIndex;
                oDObject.eDataType = sdo.DataType;
                oDObject.eSDOType = sdo.Type;
                oDObject.sName = sdo.Name;
                oDObject.sValue = sdo.Value;
                oDObject.sComment = sdo.Comment;
                oDObject.bAbortWhenError = sdo.AbortIfError;
                oDObject.bJumpLineWhenError = sdo.JumpToLineIfError;
                oDObject.uiJumpLine = sdo.JumpToLine;
            }
            return oDObject;
        }
    }
}
