/*
 * Names of IEC types that OD_IEC_Converter appends to the slave's datatype namespace when it
 * builds array element types for objects, sub-objects, PDO contexts and heartbeat consumer
 * contexts.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    public static class IECConstants
    {
        public static readonly string OBJECT_STRUCT_TYPE = "OD_OBJECT_DATA";
        public static readonly string OBJECT_FB_TYPE = "OD_Object";
        public static readonly string SUBOBJECT_STRUCT_TYPE = "OD_SUBOBJECT_DATA";
        public static readonly string SUBOBJECT_FB_TYPE = "OD_SubObject";
        public static readonly string RPDO_CTX_TYPE = "RPDO_CTX";
        public static readonly string TPDO_CTX_TYPE = "TPDO_CTX";
        public static readonly string HEARTBEATCONSUMER_CTX = "HEARTBEAT_CONSUMER_CTX";
    }
}
