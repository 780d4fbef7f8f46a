/*
 * Message types for object dictionary problems in a CAN device. The base class builds a heading
 * that names the device and the affected index, or the index and subindex. It also points the
 * message position at that object on the object dictionary page so the host can jump to it. The
 * invalid-mapping error adds a detail about the mapped IEC variable.
 */
using System;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Errors.ODErrors
{
    public abstract class ODCANErrorBase : CANErrorBase
    {
        protected ODCANErrorBase(
            int nProjectHandle,
            Guid objectGuid,
            IODObject obj)
            : base(nProjectHandle, objectGuid)
        {
            ODObject = obj;
        }

        public IODObject ODObject { get; }

        /// <summary>
        /// Falls back to the localized unknown-device name when no meta object stub exists for this
        /// project and GUID. The subindex form is used only for simple objects with a subindex of
        /// zero or more; all other objects show only their index.
        /// </summary>
        public override string Text
        {
            get
            {
                IMetaObjectStub deviceStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid);
                string stDeviceName = Strings.UnknownDevice;
                if (deviceStub != null)
                {
                    stDeviceName = deviceStub.Name;
                }

                string stObjectHead = Strings.CompileObjectHead;
                string stSubObjectHead = Strings.CompileSubObjectHead;
                string stText;
                ISimpleObject simpleObject = ODObject as ISimpleObject;
                if (simpleObject != null && simpleObject.SubIndex >= 0)
                {
                    stText = string.Format(stSubObjectHead, stDeviceName, simpleObject.Index, simpleObject.SubIndex);
                }
                else
                {
                    stText = string.Format(stObjectHead, stDeviceName, ODObject.Index);
                }
                return stText;
            }
        }

        /// <summary>
        /// Uses the page identifier 0x01, so selecting the message opens the object dictionary page
        /// and selects the object.
        /// </summary>
        public override long Position
        {
            get
            {
                return ObjectDictionaryPage.CalculatePagePosition(ODObject);
            }
        }
    }

    public class InvalidVariableMappingError : ODCANErrorBase
    {
        /// <summary>
        /// Null means the variable could not be resolved. Otherwise the text compares the
        /// variable's type with the object's data type.
        /// </summary>
        private readonly IIdentifierInfo _identifierInfo;

        public InvalidVariableMappingError(
            int nProjectHandle,
            Guid objectGuid,
            IODObject obj,
            IIdentifierInfo identifierInfo)
            : base(nProjectHandle, objectGuid, obj)
        {
            _identifierInfo = identifierInfo;
        }

        public override Severity Severity
        {
            get { return Severity.Error; }
        }

        /// <summary>
        /// Nothing is appended for objects that are not simple objects. Without identifier info the
        /// text reports an invalid mapping. With it, the text names the variable, its type class in
        /// upper case, and the object's data type.
        /// </summary>
        public override string Text
        {
            get
            {
                string stDetail = string.Empty;
                ISimpleObject simpleObject = ODObject as ISimpleObject;
                if (simpleObject != null)
                {
                    if (_identifierInfo == null)
                    {
                        stDetail = string.Format(Strings.CompileInvalidMapping, simpleObject.IECVariable);
                    }
                    else
                    {
                        stDetail = string.Format(Strings.CompileInvalidDatatype,
                            simpleObject.IECVariable,
                            _identifierInfo.Type.Class.ToString().ToUpperInvariant(),
                            simpleObject.DataType.ToString());
                    }
                }
                return base.Text + stDetail;
            }
        }
    }
}
