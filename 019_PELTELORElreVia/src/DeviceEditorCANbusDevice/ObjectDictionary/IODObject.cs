/*
 * Declares the event delegates for object dictionary changes and the common contract for an object
 * dictionary entry. All six delegates share one signature with ODObjectEventArgs, so a handler
 * method fits any of them. An entry carries its name, address, type, flags and owner, can export
 * itself to an INI file, and links back to its CANObjectDictionary through OD. It is also
 * cloneable and comparable.
 */
using System;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.SRDO;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    public delegate void ODChangedHandler(object sender, ODObjectEventArgs e);
    public delegate void ODObjectAddressChangedHandler(object sender, ODObjectEventArgs e);
    public delegate void ODObjectAddedHandler(object sender, ODObjectEventArgs e);
    public delegate void ODObjectReplacedHandler(object sender, ODObjectEventArgs e);
    public delegate void ODObjectRemovedHandler(object sender, ODObjectEventArgs e);
    public delegate void ODObjectChangedHandler(object sender, ODObjectEventArgs e);


    public interface IODObject : ICloneable, IComparable
    {
        string ParameterName
        {
            get;
            set;
        }

        uint Index
        {
            get;
            set;
        }

        /// <summary>
        /// Signed, unlike the uint subindexes used by IODSubObjectList.
        /// </summary>
        int SubIndex
        {
            get;
            set;
        }

        ObjectTypes ObjectType
        {
            get;
            set;
        }

        ObjectAccessTypes ObjFlags
        {
            get;
            set;
        }

        ObjectOwner Owner
        {
            get;
            set;
        }

        void Export(IniFile iniFile);
        /// <summary>
        /// Returns an IODObject for the requested type.
        /// </summary>
        IODObject ChangeObjectType(ObjectTypes Type);
        CANObjectDictionary OD
        {
            get;
            set;
        }
    }
}
