/*
 * Holds fixed GUIDs that identify the standard edit commands: undo, redo, cut, copy, paste, delete
 * and select all. Being static readonly, each Guid is parsed once when the class is first used and
 * can't be reassigned.
 */
using System;
using PELTELOR.ElreVia.CanEdsFile;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.ControlsContrib;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Parameters;
using super = PELTELOR.ElreVia.Core.Parameters;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    #region Command Ids
    public static class CommandGuids
    {
        public static readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
        public static readonly Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");

        /// <summary>
        /// Each literal is the command's identity; changing one gives a different command id.
        /// </summary>
        public static readonly Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
        public static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
        public static readonly Guid GUID_EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
        public static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
        public static readonly Guid GUID_EDITSELECTALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");
    }
    #endregion
}
