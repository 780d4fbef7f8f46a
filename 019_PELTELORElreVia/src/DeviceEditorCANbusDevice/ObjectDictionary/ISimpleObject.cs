/*
 * Extends the entry contract for a single-valued object. It adds the data and access type, default
 * and IEC default values, PDO mappability, value limits, the IEC variable and an IO channel
 * description. ParentObject is read-only and refers to the structured object that contains it.
 * CreateDefaultIoChannel builds an IO channel from a channel type and a safety flag.
 */
using System;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Utilities;
using System.ComponentModel;
using System.Drawing.Design;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.IODescriptionStrategies.IOChannel;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Errors;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    public interface ISimpleObject : IODObject, ICloneable, IComparable
    {
        IStructuredObject ParentObject
        {
            get;
        }

        DataTypes DataType
        {
            get;
            set;
        }

        AccessTypes AccessType
        {
            get;
            set;
        }
        string DefaultValue
        {
            get;
            set;
        }

        string IECDefaultValue
        {
            get;
            set;
        }
        bool PDOMapping
        {
            get;
            set;
        }
        ObjectLimits ObjectRange
        {
            get;
            set;
        }
        string IECVariable
        {
            get;
            set;
        }

        IIoChannelDescription IoChannelDescription
        {
            get;
            set;
        }
        void CreateDefaultIoChannel(ChannelType IoChannelType, bool bSafety);
    }
}
