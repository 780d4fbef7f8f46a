/*
 * Supplies one shared message category named "CANbus" with no icon. It is created on the first
 * read of Instance and returned on every later read.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    [TypeGuid("{20FBC011-8041-406f-BC58-EDBFA04369AA}")]
    public class CANbusMessageCategory : IMessageCategory
    {
        /// <summary>
        /// Null until Instance is first read.
        /// </summary>
        static CANbusMessageCategory s_instance;
        public static CANbusMessageCategory Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new CANbusMessageCategory();
                return s_instance;
            }
        }
        #region IMessageCategory
        public string Text => "CANbus";

        public Icon Icon => null;
        #endregion
    }
}
