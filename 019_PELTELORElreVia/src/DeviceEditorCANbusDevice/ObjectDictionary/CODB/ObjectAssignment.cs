/*
 * One "$destination=source" line, where the destination index copies the source object.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB
{
    public class ObjectAssignment
    {
        public uint uiSourceIndex;

        public uint uiDestinationIndex;
    }
}
