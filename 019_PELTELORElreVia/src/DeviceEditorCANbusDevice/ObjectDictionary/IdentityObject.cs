/*
 * Reads the vendor ID, product code and revision from sub-indexes 1, 2 and 3 of the identity
 * object 0x1018 of a dictionary. It keeps both the converted uint values and the sub-objects they
 * came from. A missing 0x1018 or a missing sub-entry leaves the matching fields null and 0.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    public class IdentityObject
    {
        public uint uiVendorID;
        public ISimpleObject VendorObj;
        public uint uiProductCode;
        public ISimpleObject ProductObj;
        public uint uiRevision;
        public ISimpleObject RevisionObj;

        public IdentityObject(CANObjectDictionary OD)
        {
            //Identity Profile Struct object
            IStructuredObject IdentityObj = OD.GetObject(0x1018u) as IStructuredObject;
            // The lookup uses an 'as' cast, so a 0x1018 that is not a structured object counts as
            // absent.
            if (IdentityObj != null)
            {
                this.VendorObj = IdentityObj.SubObjectList.GetSubObject(1);
                if (VendorObj != null)
                {
                    this.uiVendorID = ODValueConverter.GetUIntValue(this.VendorObj, 0);
                }
                this.ProductObj = IdentityObj.SubObjectList.GetSubObject(2);
                if (ProductObj != null)
                {
                    this.uiProductCode = ODValueConverter.GetUIntValue(this.ProductObj, 0);
                }
                this.RevisionObj = IdentityObj.SubObjectList.GetSubObject(3);
                if (RevisionObj != null)
                {
                    this.uiRevision = ODValueConverter.GetUIntValue(this.RevisionObj, 0);
                }
            }
        }
    }

}
