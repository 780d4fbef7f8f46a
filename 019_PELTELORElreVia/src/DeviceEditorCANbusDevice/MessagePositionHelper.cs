/*
 * Packs an editor page selector and a position into one long and unpacks it: the high 32 bits hold
 * bit 15 as a marker plus the selector, and the low 32 bits hold the position.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    public static class MessagePositionHelper
    {
        public static long EncodePosition(byte byEditorPageSelectionIdentifier, uint uiEditorPagePosition)
        {
            // E.g. selector 2 and position 16 give (0x8002 << 32) + 16; decoding shifts back to
            // 0x8002, sees bit 15, and returns 2 and 16.
            return (((long)(1 << 15) + byEditorPageSelectionIdentifier) << 32) + ((long)uiEditorPagePosition);
        }
        public static bool DecodePosition(long lPosition, out byte byEditorPageSelectionIdentifier, out uint uiEditorPagePosition)
        {
            uiEditorPagePosition = 0;
            byEditorPageSelectionIdentifier = 0;
            
            long lPosIdentifier = lPosition >> 32;
            
            // Without bit 15 set, both outputs stay 0 and the method returns false.
            if ((lPosIdentifier & (1 << 15)) != 0)
            { 
                byEditorPageSelectionIdentifier = (byte)lPosIdentifier;
                uiEditorPagePosition = (uint)lPosition;
                return true;  
            }
            return false;
        }
    }
}
