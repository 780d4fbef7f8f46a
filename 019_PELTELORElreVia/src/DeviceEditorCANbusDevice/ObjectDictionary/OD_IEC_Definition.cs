using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>
    /// Result of the conversion; each "_Type" is an IEC array type with zero-based bounds, and an
    /// empty type means the array is not needed.
    /// </summary>
    public class OD_IEC_Definition
    {
        public string stObjectFBArray_Type;   //Type of the OD_Object array
        public string stObjectArray_Type;     //Type of the OD_Object_Data array
        public List<string> lObjectArray_Values; //init values for the OD_Object_Data array

        public string stSubObjectFBArray_Type;   //Type of the OD_SubObject array
        public string stSubObjectArray_Type;     //Type of the OD_SubObject_Data array
        public List<string> lSubObjectArray_Values; //init values for the OD_SubObject_Data array

        public string stLWORDObjectDataImage_Type;          //type of the LWORDObjectDataImage array
        public string stLWORDObjectDefaultDataImage_Type;//type of the LWORDObjectDefaultDataImage array
        public List<string> lLWORDObjectDefaultDataImage_Values; //init values of the LWORDObjectDefaultDataImage array

        public string stRPDOCtx_Type;     //type of the RPDO_CTX
        public string stRPDOCtx_Values;   //init values of the RPDO_CTX
        public string stTPDOCtx_Type;     //type of the TPDO_CTX
        public string stTPDOCtx_Values;   //init values of the TPDO_CTX

        public string stHeartbeatConsumerCtx_Type;     //type of the HEARTBEAT_CONSUMER_CTX
        public string stHeartbeatConsumerCtx_Values;   //init values of the HEARTBEAT_CONSUMER_CTX

        /// <summary>
        /// These two fields are not filled by OD_IEC_Converter.
        /// </summary>
        public string stODData_Type; //type of the complete package
        public string stODData_Values; //init values of the package
    }
}
