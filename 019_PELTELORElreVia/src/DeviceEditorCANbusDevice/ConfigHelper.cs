/*
 * Classifies project objects and connectors of the CAN device editor and turns IEC type names into
 * CANopen data types. IsCANOpenDevice and the connector lookups compare ModuleType and
 * ConnectorRole values against the module type IDs in CANConstants and the CANopen safety
 * constants. A bus is recognised by a parent connector of type CAN_TYPE, and a local device by a
 * child connector of type CAN_LOCALDEVICE_MODULETYPE. GetSizeOfDataType and GetClassDataType each
 * parse the type string with a new scanner and parser from the language model manager, and
 * GetDataType builds on GetClassDataType to choose a CANopen type and its value range. The class
 * holds no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    static public class ConfigHelper
    {
        /// <summary>
        /// check if objectGuid is a CANOpen Device with a configured Configurator
        /// </summary>
        /// <param name="iProjectHandle"></param>
        /// <param name="ObjectGuid"></param>
        /// <returns></returns>
        static public bool IsCANOpenDevice(int iProjectHandle, System.Guid ObjectGuid)
        {
            // Any exception raised while reading the object, its stub or its properties is caught
            // below, and the method then answers false.
            try
            {
                // if object exists
                if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, ObjectGuid))
                {
                    // get object part of the object - there we find the DeviceObject (which is always a sub MetaObject)
                    IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, ObjectGuid);
                    // of the found MetaObject, lets see if it supports the IDeviceObject interface
                    if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                    {
                        // Slot devices are judged by the device object itself: the answer is true
                        // only when a device object is returned and its identification type equals
                        // CAN_LOCALDEVICE_MODULETYPE (17).
                        if (typeof(ISlotDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                        {
                            // this method will return null, if it is not a CANOpen Device definition device
                            IDeviceObject deviceObject = CANopenCommon.DeviceObjectHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, ObjectGuid));
                            if (deviceObject != null && deviceObject.DeviceIdentification.Type == CANConstants.CAN_LOCALDEVICE_MODULETYPE)
                                return true;
                            else
                                return false;
                        }
                        else
                        {
                            // of the found MetaObject (again, as there might be more than 1), lets see if it supports the IDeviceProperty interface
                            foreach (IObjectProperty op in metaObjectStub.Properties)
                            {
                                // The first property that has a non-null device identification, or
                                // the first explicit-connector property, decides the answer at
                                // once. Properties that match neither check are skipped, and no
                                // property after the deciding one is examined.
                                if (op is IDeviceProperty)
                                {
                                    IDeviceProperty dp = op as IDeviceProperty;
                                    // if this MetaObject supports the IDeviceProperty interface, it is important that the DeviceIdentification of the property is present
                                    if (dp.DeviceIdentification != null)
                                    {
                                        if (dp.DeviceIdentification.Type == CANConstants.CAN_LOCALDEVICE_MODULETYPE)
                                            return true;
                                        else
                                            return false;
                                    }
                                }
                                // Also reached when a device property had a null identification,
                                // so a property that implements both interfaces is then judged by
                                // its ModuleType.
                                if (op is IExplicitConProperty)
                                {
                                    // if the module type - which is a sort of ID - is our one, return TRUE. Else, it's not interesting.
                                    if ((op as IExplicitConProperty).ModuleType == CANConstants.CAN_LOCALDEVICE_MODULETYPE)
                                        return true;
                                    else
                                        return false;
                                }
                            }
                            // sometimes, there's no device identification...
                        }
                    }
                }
            }
            catch { }
            // Reached when the object does not exist, is not a device, has no deciding property,
            // or an exception was caught.
            return false;
        }
        
        /// <summary>
        /// Gets the single Can Bus connector object of a given CAN Bus IDeviceObject
        /// </summary>
        /// <param name="canBus">IDeviceObject representing a CAN Bus device</param>
        /// <returns>The single (Provider) CAN Bus connector object of the given CAN Bus</returns>
        public static IConnector GetCanBusConnector(IDeviceObject canBus)
        {
            // Parent CAN connectors with no attached module are collected here as a fallback.
            List<IConnector> freeconnectors = new List<IConnector>();
            if (canBus != null && canBus.Connectors != null)
            {
                foreach (IConnector connector in canBus.Connectors)
                {
                    if (connector.ModuleType == CANConstants.CAN_TYPE && connector.ConnectorRole == ConnectorRole.Parent)
                    {
                        // A connector counts as occupied when any of its adapters has at least one
                        // module whose first entry is a non-empty Guid. The first occupied
                        // connector is returned at once, so a used connector wins over free ones
                        // found before it.
                        if (!connector.Adapters.Cast<IAdapter>().Any(adapter => adapter.ModulesCount > 0 && adapter.Modules[0] != Guid.Empty))
                        {
                            freeconnectors.Add(connector);
                        }
                        else
                        {
                            return connector;
                        }
                    }
                }
            }
            // With no occupied connector, the first free one in connector order is returned. The
            // result is null when the device is null, has no connectors, or has no CAN parent
            // connector.
            if (freeconnectors.Any())
            {
                return freeconnectors[0];
            }
            return null;
        }

        public static IConnector GetCANDeviceConnector(this IDeviceObject device)
        {
            IConnector devicecon = null;
            if (device != null && device.Connectors != null)
            {
                // The loop keeps overwriting the result, so if several child connectors match, the
                // last one in Connectors order is returned; the result is null when none matches.
                foreach (IConnector curcon in device.Connectors.Cast<IConnector>().Where(curcon => IsCANDeviceConnector(curcon)))
                {
                    devicecon = curcon;
                }
            }
            return devicecon;
        }

        public static IConnector GetCANDeviceSafetyConnector(this IDeviceObject device)
        {
            IConnector safetyDevicecon = null;
            if (device != null && device.Connectors != null)
            {
                // As in GetCANDeviceConnector, the last matching safety connector in Connectors
                // order wins, and the result is null when none matches.
                foreach (IConnector curcon in device.Connectors.Cast<IConnector>().Where(curcon => IsCANDeviceSafetyConnector(curcon)))
                {
                    safetyDevicecon = curcon;
                }
            }
            return safetyDevicecon;
        }

        public static bool IsCANDeviceConnector(IConnector con)
        {
            // Only the child role with module type 17 counts, so parent connectors of the same
            // device are not mistaken for its CAN device connector.
            return (con.ModuleType == CANConstants.CAN_LOCALDEVICE_MODULETYPE && con.ConnectorRole == ConnectorRole.Child);
        }

        public static bool IsCANDeviceSafetyConnector(IConnector con)
        {
            // Safety connectors are matched on the parent role, unlike the child-role check in
            // IsCANDeviceConnector.
            return (con.ModuleType == CANopenSafetyConstants.CANOPENSAFETYDEVICE_MODULETYPE && con.ConnectorRole == ConnectorRole.Parent);
        }

        public static uint GetSizeOfDataType(string stDataType)
        {
            if (!string.IsNullOrEmpty(stDataType))
            {
                // The string is parsed as a type declaration by the language model, and the size
                // of the compiled type is returned.
                IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(stDataType, false, false, false, false);
                IParser2 pars = APEnvironment.LanguageModelMgr.CreateParser(scan) as IParser2;
                if (pars != null)
                {
                    ICompiledType decl = pars.ParseTypeDeclaration();
                    return (uint)decl.Size(null);
                }
            }
            // Null or empty input, or a parser that does not implement IParser2, yields 0.
            return 0;
        }

        public static TypeClass GetClassDataType(string stDataType)
        {
            if (!string.IsNullOrEmpty(stDataType))
            {
                IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(stDataType, false, false, false, false);
                IParser2 pars = APEnvironment.LanguageModelMgr.CreateParser(scan) as IParser2;
                if (pars != null)
                {
                    ICompiledType decl = pars.ParseTypeDeclaration();
                    // The class of the parsed type's base type is returned; T_NONE is returned for
                    // null or empty input or when the parser lacks IParser2.
                    return decl.BaseType.Class;
                }
            }
            return TypeClass.T_NONE;
        }

        static internal void GetDataType(string stDatatype, out DataTypes typeClass, out ulong ulMinimum, out ulong ulMaximum)
        {
            // These defaults apply to every type class not listed below, including T_NONE from an
            // empty name: the default case returns early with INTEGER16 and both bounds set to 0.
            typeClass = DataTypes.INTEGER16;
            TypeClass type = GetClassDataType(stDatatype);
            ulMaximum = 0;
            ulMinimum = 0;

            switch (type)
            {
                default:
                    return;
                case TypeClass.T_INT:
                    typeClass = DataTypes.INTEGER16;
                    // The 16-bit signed minimum is stored as its 16-bit two's-complement pattern:
                    // -32768 & 0xffff gives 0x8000 (32768).
                    ulMinimum = (ulong)((long)Int16.MinValue & 0xffff);
                    ulMaximum = (ulong)Int16.MaxValue;
                    break;
                case TypeClass.T_UINT:
                    typeClass = DataTypes.UNSIGNED16;
                    ulMinimum = 0;
                    ulMaximum = UInt16.MaxValue;
                    break;
                case TypeClass.T_SINT:
                    typeClass = DataTypes.INTEGER8;
                    // Likewise, -128 & 0xff gives 0x80 (128) for the 8-bit signed minimum.
                    ulMinimum = (ulong)((long)SByte.MinValue & 0xff);
                    ulMaximum = (ulong)SByte.MaxValue;
                    break;
                case TypeClass.T_USINT:
                    typeClass = DataTypes.UNSIGNED8;
                    ulMinimum = 0;
                    ulMaximum = Byte.MaxValue;
                    break;
                case TypeClass.T_DINT:
                    typeClass = DataTypes.INTEGER32;
                    // The 32-bit minimum is not masked to its width: -2147483648 is sign-extended
                    // to 64 bits, giving 0xFFFFFFFF80000000.
                    ulMinimum = unchecked((ulong)(long)Int32.MinValue);
                    ulMaximum = Int32.MaxValue;
                    break;
                case TypeClass.T_UDINT:
                    typeClass = DataTypes.UNSIGNED32;
                    ulMinimum = 0;
                    ulMaximum = UInt32.MaxValue;
                    break;
                case TypeClass.T_LINT:
                    typeClass = DataTypes.INTEGER64;
                    // Reinterpreting Int64.MinValue without overflow checking gives
                    // 0x8000000000000000.
                    ulMinimum = unchecked((ulong)Int64.MinValue);
                    ulMaximum = Int64.MaxValue;
                    break;
                case TypeClass.T_ULINT:
                    typeClass = DataTypes.UNSIGNED64;
                    ulMinimum = 0;
                    ulMaximum = UInt64.MaxValue;
                    break;
                // REAL and LREAL take the same integer bounds as DINT and LINT.
                case TypeClass.T_REAL:
                    typeClass = DataTypes.REAL32;
                    ulMinimum = unchecked((ulong)(long)Int32.MinValue);
                    ulMaximum = Int32.MaxValue;
                    break;
                case TypeClass.T_LREAL:
                    typeClass = DataTypes.REAL64;
                    ulMinimum = unchecked((ulong)Int64.MinValue);
                    ulMaximum = Int64.MaxValue;
                    break;
            }
        }
    }
}
