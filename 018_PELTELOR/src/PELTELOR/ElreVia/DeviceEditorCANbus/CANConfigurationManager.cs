/*
 * Reads and writes the CANopen settings of project device objects: node IDs, network ID,
 * granularity, node guarding, redundancy, emergency, heartbeat, time stamp, SYNC, general options
 * and module PDO mappings. Each method first uses CANHelper to decide whether the device is a
 * CANopen slave, manager or module. It then fetches the matching connector and reads or writes its
 * host parameters as IEC literal strings, parsing them with convIEC and formatting them with conv.
 * Most methods catch every exception and report failure as false or as a zero or default result
 * instead of throwing. Changes to node IDs and to the redundancy node ID rerun
 * CheckCANbusSettings. The class also forwards the system CAN notifications for automatic PDO
 * mapping and implicit SDO generation to its own subscribers.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.DeviceEditorCANbus.COBID;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
   
   /// <summary>
   /// Central CANopen configuration service. Every constructed instance subscribes to the two
   /// CANNotification.SystemInstance events, so each instance, including the temporary one made by
   /// GetNodeID, forwards those notifications.
   /// </summary>
   [TypeGuid("{BB721E61-A03E-47e4-9205-FD7F299972ED}")]
   public class CANConfigurationManager : ICANConfigurationManager2, ICANConfigurationManager
   {
      /// <summary>
      /// Lazily created shared instance returned by Instance. The constructor is public, so other
      /// instances can exist beside it.
      /// </summary>
      private static CANConfigurationManager _instance;

      /// <summary>
      /// Parses IEC literal strings from parameter values into an object plus its TypeClass. Every
      /// read method here uses it before Convert.ToUInt32 or GetBoolean.
      /// </summary>
      private readonly IConverterFromIEC convIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
      /// <summary>
      /// Formats numbers and booleans back into IEC literal strings in decimal display mode. Every
      /// write method uses it, passing the TypeClass that sets the literal's type, for example UINT
      /// or UDINT.
      /// </summary>
      private readonly IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, false, DisplayMode.Decimal);
      
      /// <summary>
      /// Subscribes to the system-wide notifications so that OnAutoPDOMappingGeneration and
      /// OnImplicitSDOGeneration can re-raise them to this manager's own subscribers.
      /// </summary>
      public CANConfigurationManager()
      {
         CANNotification.SystemInstance.AutoPDOMappingGeneration +=
            new EventHandler<AutoPDOMappingGenerationEventArgs>(OnAutoPDOMappingGeneration);
         CANNotification.SystemInstance.ImplicitSDOGeneration +=
            new EventHandler<ImplicitSDOGenerationEventArgs>(OnImplicitSDOGeneration);
      }

      /// <summary>
      /// Creates the shared instance on first access. There is no locking, so two threads reading
      /// it at the same time for the first time could each construct one.
      /// </summary>
      public static CANConfigurationManager Instance
      {
         get
         {
            if (_instance == null)
               _instance = new CANConfigurationManager();
            return _instance;
         }
      }

      #region ICANConfigurationManager implementation
      /// <summary>
      /// Holds the subscribers of AutoPDOMappingGeneration. It is built through
      /// WeakMulticastDelegate.CombineUnique and Remove in the event accessors, not through a
      /// normal delegate field.
      /// </summary>
      private WeakMulticastDelegate _ehAutoPDOMappingGeneration;
      
      /// <summary>
      /// Re-raises the system ImplicitSDOGeneration notification with this manager as sender and
      /// the original event args. The null check skips the call when nobody has subscribed.
      /// </summary>
      private void OnImplicitSDOGeneration(object sender, ImplicitSDOGenerationEventArgs e)
      {
         if (_ehImplicitSDOGeneration != null)
            _ehImplicitSDOGeneration.Invoke(new object[] { this, e });
      }

      /// <summary>
      /// Same forwarding as OnImplicitSDOGeneration, for the automatic PDO mapping notification.
      /// </summary>
      private void OnAutoPDOMappingGeneration(object sender, AutoPDOMappingGenerationEventArgs e)
      {
         if (_ehAutoPDOMappingGeneration != null)
            _ehAutoPDOMappingGeneration.Invoke(new object[] { this, e });
      }

      /// <summary>
      /// This event will be fired if in help dialogs the active state of check boxes for 
      /// automated generation of Standard-PDO-Mapping is changed. 
      /// </summary>
      public event EventHandler<AutoPDOMappingGenerationEventArgs> AutoPDOMappingGeneration
      {
         // Custom accessors route subscriptions into the WeakMulticastDelegate field, so the
         // forwarding handler invokes whatever that field holds at the moment of the notification.
         add
         {
            _ehAutoPDOMappingGeneration = WeakMulticastDelegate.CombineUnique(_ehAutoPDOMappingGeneration,
               value);
         }
         remove
         {
            _ehAutoPDOMappingGeneration = WeakMulticastDelegate.Remove(_ehAutoPDOMappingGeneration,
               value);
         }
      }
      /// <summary>
      /// Subscriber store for ImplicitSDOGeneration, managed in the same way as
      /// _ehAutoPDOMappingGeneration.
      /// </summary>
      private WeakMulticastDelegate _ehImplicitSDOGeneration;
      
      /// <summary>
      /// This event will be fired if in help dialogs the active state of check boxes for 
      /// automated generation of Implicit SDOs is changed. 
      /// </summary>
      public event EventHandler<ImplicitSDOGenerationEventArgs> ImplicitSDOGeneration
      {
         add
         {
            _ehImplicitSDOGeneration = WeakMulticastDelegate.CombineUnique(_ehImplicitSDOGeneration,
               value);
         }
         remove
         {
            _ehImplicitSDOGeneration = WeakMulticastDelegate.Remove(_ehImplicitSDOGeneration,
               value);
         }
      }

      /// <summary>
      /// Returns a new SDOManager bound to the given meta object on every call. Nothing is cached.
      /// </summary>
      public ISDOManager CreateSDOManager(IMetaObject metaObject)
      {
         return new SDOManager(metaObject);
      }

      /// <summary>
      /// Returns a new PDOManager for the meta object on every call, like CreateSDOManager.
      /// </summary>
      public IPDOManager CreatePDOManager(IMetaObject metaObject)
      {
         return new PDOManager(metaObject);
      }

      /// <summary>
      /// Guid overload. It rejects an empty Guid and node IDs outside 1..127 before touching the
      /// project. It then loads the object for modification in the primary project, or with handle
      /// 0 when no primary project is open. It delegates to the IDeviceObject overload and always
      /// hands the object back to the object manager.
      /// </summary>
      public bool SetNodeID(Guid deviceguid, uint uiNodeID)
      {
         //---Grenzen definiert nach CiA
         if (deviceguid == Guid.Empty || uiNodeID == 0 || uiNodeID > 127)
            return false;

         int handle = 0;
         if (APEnvironment.Engine.Projects.PrimaryProject != null)
            handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

         // Set when the inner SetNodeID returns false or anything in the try throws. It decides
         // both the return value and what is passed to SetObject.
         bool bErrorFlag = false;
         IMetaObject metaObject = null;
         try
         {
            // Puts the object into modify state. The device overload requires
            // MetaObject.IsToModify, so this step must come first.
            metaObject = APEnvironment.ObjectMgr.GetObjectToModify(handle, deviceguid);
                            
            IDeviceObject device = DeviceObjectHelper.GetDeviceObject(metaObject);
            
            // Here device is whatever DeviceObjectHelper returned. A null result makes the
            // overload return false, which sets the error flag.
            bErrorFlag = !SetNodeID(device, uiNodeID);
         }
         catch
         {
            bErrorFlag = true;
         }
         finally
         {            
            // Runs even after an exception. It releases only an object that was actually obtained
            // and is still in modify state, passing !bErrorFlag so that a failed change is handed
            // back with false.
            if (metaObject != null)
            {
               if (metaObject.IsToModify)
                  APEnvironment.ObjectMgr.SetObject(metaObject, !bErrorFlag, null);
            }
         }
      

         if (bErrorFlag)
            return false;
         else
            return true;
      }

      /// <summary>
      /// Writes the node ID to a CANopen manager or a CANopen slave. The device must already be in
      /// modify state, and the ID must lie in 1..127. Module identifications and objects whose
      /// ObjectType is not an IDeviceObject are refused. A manager check is made first and, if it
      /// matches, the slave check is skipped.
      /// </summary>
      public bool SetNodeID(IDeviceObject device, uint uiNodeID)
      {
         bool bIsSlave = false;
         
         //---Grenzen definiert nach CiA
         if (device == null || device.MetaObject == null || !device.MetaObject.IsToModify || uiNodeID == 0 || uiNodeID > 127
            || device.DeviceIdentification is IModuleIdentification)
            return false;
         
         // The meta object must be a stub exposing ObjectType. The IsAssignableFrom test then
         // confirms it describes a device object, not some other object type.
         IMetaObjectStub metaDevice = device.MetaObject as IMetaObjectStub;
         
         if (metaDevice == null || !typeof(IDeviceObject).IsAssignableFrom(metaDevice.ObjectType))
            return false;
         
         // A device recognised as manager is treated only as manager, even if it would also pass
         // the slave check.
         bool bIsManager = CANHelper.IsCANopenManager(metaDevice);
         
         if (!bIsManager)
            bIsSlave = CANHelper.IsCANopenSlave(metaDevice);

                  
         if (!bIsManager && !bIsSlave)
            return false;

         bool bErrorFlag = false;
         try
         {
            // For a manager only its node-ID parameter is written, and only when present. Nothing
            // else is recomputed.
            if (bIsManager)
            {
               IConnector manager = CANHelper.GetCANManagerConnector(device);
               if (manager.HostParameterSet.Contains(CANConstants.CAN_CANMANAGERNODEID))
                  manager.HostParameterSet.GetParameter(CANConstants.CAN_CANMANAGERNODEID).Value = uiNodeID.ToString();
            }
            else
            {
               // For a slave the new ID is stored first, then COB-IDs that depend on the node ID
               // are checked and changed, then the SDOs are generated again. CheckAndChangeCobIds
               // and the SDO helper run after the write, so they work from the new ID.
               IConnector slave = CANHelper.GetRemoteDeviceConnector(device);
               if (slave.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
               {
                  slave.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value = uiNodeID.ToString();
                  // Runs only when the slave has a node-ID parameter. A slave without it returns
                  // true without any change.
                  CobIdHelper.CheckAndChangeCobIds(uiNodeID, false, slave);
                  SDOHelper sdoHelper = new SDOHelper(device, false, new EDSFileHelper(device.MetaObject));
                  sdoHelper.GenerateAndSaveSDOs();
               }
            }
         }
         catch
         {
            bErrorFlag = true;
         }
         finally
         {
            // Runs the bus settings check after success or failure. The early returns above,
            // however, skip it.
            CheckCANbusSettings chk = new CheckCANbusSettings();
            chk.CheckData();
         }
         
         if (bErrorFlag)
            return false;
         else
            return true;
      }
      
      /// <summary>
      /// Convenience reader that constructs a fresh manager just to call ReadNodeID. The
      /// construction also subscribes that instance to the system notifications.
      /// </summary>
      public static uint GetNodeID(IDeviceObject device)
      {
         CANConfigurationManager cfgMgr = new CANConfigurationManager();
         return cfgMgr.ReadNodeID(device);
      }
      /// <summary>
      /// Reads the network ID from the CAN bus device found above this device. Any failure along
      /// the chain (no bus device, no connector, no parameter, a non-numeric value) returns false,
      /// and networkId stays 0.
      /// </summary>
      public bool ReadNetworkID(IDeviceObject device, out uint networkId)
      {
         bool bSucceeded = true;
         networkId = 0;

         try
         {
            IParameter param = CANHelper.GetCANBusConnector(CANHelper.GetCANBusDevice(device)).HostParameterSet.GetParameter(
               CANConstants.CAN_CANBUS_NETID);
            object oValue;
            TypeClass tc;

            // The value is parsed as an IEC integer literal, so non-decimal literals are accepted
            // here, unlike the plain uint.TryParse in ReadNodeID.
            convIEC.GetInteger(param.Value, out oValue, out tc);
            networkId = Convert.ToUInt32(oValue);
         }
         catch
         {
            bSucceeded = false;
         }

         return bSucceeded;
      }
      /// <summary>
      /// Returns the node ID of a remote device, a safe remote device or a CANopen manager, read
      /// from that type's connector parameter. It returns 0 for any other device type and for a
      /// missing connector, a missing parameter or an empty value. Nothing is caught, so a device
      /// whose DeviceIdentification is null throws.
      /// </summary>
      public uint ReadNodeID(IDeviceObject device)
      {
         uint uiNodeId = 0;
         IConnector deviceConnector;

         // Chooses the branch from DeviceIdentification.Type only, not from the CANHelper checks
         // that the other methods use.
         if (device.DeviceIdentification.Type == CANConstants.REMOTE_DEVICE
            || device.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE)
         {
            deviceConnector = CANHelper.GetRemoteDeviceConnector(device);

            if (deviceConnector != null && deviceConnector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
            {
               string strId = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value;
               if (!String.IsNullOrEmpty(strId))
               {
                  // uint.TryParse accepts only plain decimal text. Any other text, such as an IEC
                  // typed literal, fails and leaves uiNodeId at 0, which is then returned.
                  uint.TryParse(strId, out uiNodeId);
                  return uiNodeId;
               }
            }
         }
         else if (device.DeviceIdentification.Type == CANConstants.CANOPEN_MANAGER)
         {
            deviceConnector = CANHelper.GetCANManagerConnector(device);

            if (deviceConnector != null && deviceConnector.HostParameterSet.Contains(CANConstants.CAN_CANMANAGERNODEID))
            {
               string strId =
                  deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_CANMANAGERNODEID).Value;
               if (!String.IsNullOrEmpty(strId))
               {
                  uint.TryParse(strId, out uiNodeId);
                  return uiNodeId;
               }
            }
         }

         // Reached for unsupported types and for missing or empty parameters. 0 lies outside the
         // 1..127 range that SetNodeID accepts, so callers can tell it apart from a real ID.
         return 0;
      }

      /// <summary>
      /// Returns the granularity of a remote or safe remote device, or 0 for other types, a missing
      /// or empty parameter, or any parse or conversion error. All exceptions are swallowed.
      /// </summary>
      public uint ReadGranularity(IDeviceObject device)
      {
         uint uiGranularity = 0;
         if (device.DeviceIdentification.Type == CANConstants.REMOTE_DEVICE
            || device.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE)
         {
            try
            {
               IConnector deviceConnector = CANHelper.GetRemoteDeviceConnector(device);
               if (deviceConnector != null && deviceConnector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_GRANULARITY))
               {
                  string strGranularity = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GRANULARITY).Value;
                  if (!String.IsNullOrEmpty(strGranularity))
                  {
                     object oValue;
                     TypeClass tc;

                     // Parsed as an IEC integer literal, then converted to uint. A negative or
                     // oversized value makes Convert throw, and the catch then leaves 0.
                     convIEC.GetInteger(strGranularity, out oValue, out tc);
                     uiGranularity = Convert.ToUInt32(oValue);
                  }
               }
            }
            catch
            {
            }
         }
         return uiGranularity;
      }

      /// <summary>
      /// Fills guard time and life time factor for a CANopen slave. Both fields start at 0 and keep
      /// that value on every false return. True is returned only when the node-guarding parameter
      /// exists and both sub-elements parse.
      /// </summary>
      public bool ReadNodeguardingParameter(IDeviceObject device, out NodeguardingParameter NodeguardingParams)
      {
         NodeguardingParams = new NodeguardingParameter();
         NodeguardingParams.uiGuardTime = 0;
         NodeguardingParams.byLifeTimeFactor = 0;

         try
         {
            if (!CANHelper.IsCANopenSlave(device.MetaObject))
               return false;

            IConnector deviceConnector = CANHelper.GetRemoteDeviceConnector(device);

            IParameter nodeguardingPar = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
            if (nodeguardingPar != null)
            {
               object oValue;
               TypeClass tc;

               string strGuardTime =
                  nodeguardingPar.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value;

               convIEC.GetInteger(strGuardTime, out oValue, out tc);
               NodeguardingParams.uiGuardTime = Convert.ToUInt32(oValue);

               string strLifetimeFactor =
                  nodeguardingPar.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value;

               convIEC.GetInteger(strLifetimeFactor, out oValue, out tc);
               // The life time factor is cut to a byte by an unchecked cast, so a stored value of
               // 300 becomes 44 (300 - 256).
               NodeguardingParams.byLifeTimeFactor = (byte)Convert.ToUInt32(oValue);

               return true;
            }
         }
         catch
         {
         }

         return false;
      }

      /// <summary>
      /// Writes guard time as UINT and life time factor as USINT into a slave's node-guarding
      /// sub-elements. A non-slave gives false. When the node-guarding parameter is absent nothing
      /// is written, yet the method still returns true.
      /// </summary>
      public bool SetNodeguardingParameter(IDeviceObject deviceToModify, NodeguardingParameter NodeguardingParams)
      {
         try
         {
            if (!CANHelper.IsCANopenSlave(deviceToModify.MetaObject))
               return false;

            IConnector deviceConnector = CANHelper.GetRemoteDeviceConnector(deviceToModify);

            IParameter nodeguardingPar = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
            if (nodeguardingPar != null)
            {
               nodeguardingPar.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value
                  = conv.GetInteger(NodeguardingParams.uiGuardTime, TypeClass.UINT);
               nodeguardingPar.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value
                  = conv.GetInteger(NodeguardingParams.byLifeTimeFactor, TypeClass.USINT);
            }
            // Reached with or without the write above, so true here only means the device is a
            // slave and no exception occurred.
            return true;
         }
         catch
         {
         }

         return false;
      }

      /// <summary>
      /// Reads the redundancy settings of a CANopen manager. Any other device returns false. For a
      /// manager, true is returned even when the redundancy node-ID parameter is missing, and then
      /// uiNodeID and uiWaitTime stay 0.
      /// </summary>
      public bool ReadRedundancyParameter(IDeviceObject device, out RedundancyParameter RedundancyParams)
      {
         RedundancyParams = new RedundancyParameter();
         RedundancyParams.uiNodeID = 0;
         RedundancyParams.uiWaitTime = 0;
         try
         {
            if (CANHelper.IsCANopenManager(device.MetaObject))
            {
               // The enabled flag comes from the project's redundancy state for this object, not
               // from a connector parameter.
               RedundancyParams.bRedundancyEnabled = DeviceObjectHelper.IsRedundancyActive(device.MetaObject.ProjectHandle,
                  device.MetaObject.ObjectGuid);
               
               IConnector deviceConnector = CANHelper.GetCANManagerConnector(device);

               // The heartbeat wait time is read only inside this block, so its value depends on
               // the redundancy node-ID parameter being present. The wait-time parameter itself is
               // not checked for existence; if it is missing, the exception makes the whole call
               // return false.
               if (deviceConnector.HostParameterSet.Contains(CANConstants.CAN_REDUNDANCY_NODEID))
               {
                  string strValue =
                     deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_REDUNDANCY_NODEID).Value;
                  
                  object oValue;
                  TypeClass tc;

                  convIEC.GetInteger(strValue, out oValue, out tc);
                  RedundancyParams.uiNodeID = Convert.ToUInt32(oValue);

                  strValue = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_REDUNDANCY_HEARTBEAT_WAITTIME).Value;
                  convIEC.GetInteger(strValue, out oValue, out tc);
                  RedundancyParams.uiWaitTime = Convert.ToUInt32(oValue);
                  

               }
               
               return true;
            }
         }
         catch
         {
         }
         return false;
      }

      /// <summary>
      /// Reads the emergency settings of a CANopen slave. It returns true only when the emergency
      /// parameter exists and the enable flag, the EMCY COB-ID and the generic COB-ID formula
      /// parameter are all readable.
      /// </summary>
      public bool ReadEmcyParameter(IDeviceObject device, out EmcyParameters emcyParameter)
      {
         emcyParameter = new EmcyParameters();

         try
         {
            if (CANHelper.IsCANopenSlave(device.MetaObject))
            {
               IConnector deviceConnector = CANHelper.GetRemoteDeviceConnector(device);

               if (deviceConnector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EMERGENCY))
               {
                  IParameter pEmergency = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
                  if (pEmergency != null)
                  {
                     emcyParameter.MetaObject = device.MetaObject;
                     emcyParameter.Enabled = convIEC.GetBoolean(pEmergency.SubElements[CANConstants.CAN_EMERGENCY_ENABLE].Value);

                     object oValue;
                     TypeClass tc;
                     // The COB-ID is parsed with GetLiteralValue instead of GetInteger.
                     // Convert.ToUInt32 then needs a value in uint range.
                     convIEC.GetLiteralValue(pEmergency.SubElements[CANConstants.CAN_EMERGENCY_EMCYCOBID].Value, out oValue, out tc);

                     emcyParameter.CanId = Convert.ToUInt32(oValue);

                     pEmergency = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERICEMCYCOBID);

                     // The formula is stored wrapped in single quotes. Trim removes all leading
                     // and trailing quote characters, so a stored value of 'abc' yields abc.
                     // SetEmcyParameter adds the quotes back.
                     emcyParameter.CobIdFormula = pEmergency.Value.Trim(new char[] { '\'' });
                                          
                     return true;
                  }
               }
            }
         }
         catch
         {
         }
         
         return false;
      }

      /// <summary>
      /// Writes the emergency settings of a CANopen slave. Any other device, or any exception,
      /// returns false.
      /// </summary>
      public bool SetEmcyParameter(IDeviceObject deviceToModify, EmcyParameters emcyParameters)
      {
         try
         {
            if (CANHelper.IsCANopenSlave(deviceToModify.MetaObject))
            {
               uint newId;
               // The COB-ID is computed from the formula and the current node ID from ReadNodeID.
               // If the formula cannot be evaluated, the caller's CanId is written unchanged.
               if (COBIDFormulaParser.CalculateCOBID(
                                ReadNodeID(deviceToModify),
                                emcyParameters.CobIdFormula, out newId))
               {
                  emcyParameters.CanId = newId;
               }

               IConnector deviceConnector = CANHelper.GetRemoteDeviceConnector(deviceToModify);
               IParameter pEmergency = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
               pEmergency.SubElements[CANConstants.CAN_EMERGENCY_ENABLE].Value = conv.GetBoolean(emcyParameters.Enabled);
               pEmergency.SubElements[CANConstants.CAN_EMERGENCY_EMCYCOBID].Value = conv.GetInteger(emcyParameters.CanId, TypeClass.UDINT);

               pEmergency = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERICEMCYCOBID);

               // Wraps the formula in single quotes again, the form that ReadEmcyParameter strips
               // off when it reads.
               pEmergency.Value = '\'' + emcyParameters.CobIdFormula + '\'';
               
               return true;
            }
         }
         catch
         {
         }

         return false;
      }

      /// <summary>
      /// Reads heartbeat producer settings. A CANopen slave takes the producer time from its device
      /// parameter and the node ID from ReadNodeID. Any other device is treated as manager and
      /// reads heartbeat time, node ID and enable flag from the manager connector. Both fields
      /// start at 0.
      /// </summary>
      public bool ReadHeartbeatProducingParameter(IDeviceObject device, out HeartbeatProducingParameter HeartbeatProducingParams)
      {
         HeartbeatProducingParams = new HeartbeatProducingParameter();
         HeartbeatProducingParams.uiNodeID = 0;
         HeartbeatProducingParams.uiProducerTime = 0;

         try
         {
            // Despite its name, this flag holds the result of IsCANopenSlave. Every branch below
            // keyed on it is the slave path.
            bool bIsManager
               = CANHelper.IsCANopenSlave(device.MetaObject);

            IConnector deviceConnector = null;

            long lParID;
            if (bIsManager)
            {
               deviceConnector = CANHelper.GetRemoteDeviceConnector(device);
               lParID = CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME;
            }
            else
            {
               deviceConnector = CANHelper.GetCANManagerConnector(device);
               lParID = CANConstants.CAN_HEARRTBEATTIME;
            }

            IParameter heartbeatPar = deviceConnector.HostParameterSet.GetParameter(lParID);
            if (heartbeatPar != null)
            {
               object oValue;
               TypeClass tc;

               string strProducerTime = heartbeatPar.Value;

               convIEC.GetInteger(strProducerTime, out oValue, out tc);
               HeartbeatProducingParams.uiProducerTime = Convert.ToUInt32(oValue);

               if (bIsManager)
               {
                  HeartbeatProducingParams.uiNodeID = ReadNodeID(device);
               }
               else
               {
                  // Manager path only. The node ID comes from its own heartbeat node-ID parameter.
                  // If the enable parameter reads false, the reported producer time is forced to
                  // 0, so 0 means "not producing" whatever time is stored.
                  strProducerTime = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATNODEID).Value;
                  convIEC.GetInteger(strProducerTime, out oValue, out tc);
                  HeartbeatProducingParams.uiNodeID = Convert.ToUInt32(oValue);

                  strProducerTime = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_HEARTBEATENABLE).Value;

                  if (!convIEC.GetBoolean(strProducerTime))
                     HeartbeatProducingParams.uiProducerTime = 0;
               }

               return true;
            }
         }
         catch
         {
         }
         return false;
      }

      /// <summary>
      /// Collects every heartbeat consumer entry of a CANopen slave. Non-slaves return false with
      /// an empty list. On any exception the list is replaced with an empty one, so callers never
      /// receive a partial list with false.
      /// </summary>
      public bool ReadHeartbeatConsumingParameter(IDeviceObject device,
                     out List<HeartbeatConsumingParameter> lHeartbeatConsuming)
      {
         lHeartbeatConsuming = new List<HeartbeatConsumingParameter>();
         int iCounter = 0;
         try
         {
            if (!CANHelper.IsCANopenSlave(device.MetaObject))
            {
               return false;
            }

            IConnector deviceConnector = CANHelper.GetRemoteDeviceConnector(device);
            IParameter heartbeatPar;
            
            // Consumer parameters are numbered in steps of 0x10 from
            // CAN_DEVICE_HEARTBEATCONSUMER1. The first, second and third are at offsets 0, 16 and
            // 32. Reading stops at the first ID for which GetParameter returns null, so a gap ends
            // the list.
            while ((heartbeatPar = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1
                              + (iCounter * 0x10))) != null)
            {
               HeartbeatConsumingParameter hb = new HeartbeatConsumingParameter();
               object oValue;
               TypeClass tc;

               string strConsumerTime =
                  heartbeatPar.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID].Value;
               convIEC.GetInteger(strConsumerTime, out oValue, out tc);
               hb.uiNodeID = Convert.ToUInt32(oValue);

               strConsumerTime =
                  heartbeatPar.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME].Value;
               convIEC.GetInteger(strConsumerTime, out oValue, out tc);
               hb.uiConsumingTime = Convert.ToUInt32(oValue);

               lHeartbeatConsuming.Add(hb);
               iCounter++;
            }
            
            return true;
         }
         catch
         {
            // Drops any entries added before the failure.
            lHeartbeatConsuming = new List<HeartbeatConsumingParameter>();
         }
         return false;
      }

      /// <summary>
      /// Writes the list to the slave's consumer parameters in order, entry n going to
      /// CAN_DEVICE_HEARTBEATCONSUMER1 + n*0x10, with node ID as USINT and time as UINT. Parameters
      /// beyond the list's length are left unchanged.
      /// </summary>
      public bool SetHeartbeatConsumingParameter(IDeviceObject deviceToModify, List<HeartbeatConsumingParameter> lHeartbeatConsuming)
      {
         int iCounter = 0;
         
         try
         {
            if (!CANHelper.IsCANopenSlave(deviceToModify.MetaObject))
               return false;

            IConnector deviceConnector = CANHelper.GetRemoteDeviceConnector(deviceToModify);

            foreach (HeartbeatConsumingParameter hb in lHeartbeatConsuming)
            {
               // If the list has more entries than the device has consumer parameters, this
               // returns null and the next line throws. The method then returns false, but the
               // entries already written stay written.
               IParameter heartbeatPar = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 +
                  (iCounter * 0x10));

               heartbeatPar.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID].Value =
                           conv.GetInteger(hb.uiNodeID, TypeClass.USINT);

               heartbeatPar.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME].Value =
                           conv.GetInteger(hb.uiConsumingTime, TypeClass.UINT);
               iCounter++;
            }
            return true;
         }
         catch
         {
            return false;
         }
      }

      /// <summary>
      /// Reads time stamp settings. A slave reports producing, consuming or disabled from two
      /// flags, plus the COB-ID. A manager reports its producer interval and COB-ID, and producing
      /// or disabled from the COB-ID parameter's Download flag. MetaObject is set before the try,
      /// so it is filled even on false.
      /// </summary>
      public bool ReadTimeParameter(IDeviceObject device, out TimeParameters timeParameters)
      {
         timeParameters = new TimeParameters();
         timeParameters.MetaObject = device.MetaObject;
         try
         {
            if (CANHelper.IsCANopenSlave(device.MetaObject))
            {

               IConnector deviceConnector = CANHelper.GetRemoteDeviceConnector(device);

               if (deviceConnector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_TIMESTAMP))
               {
                  IParameter ptimeConnector = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_TIMESTAMP);

                  bool bProducing = convIEC.GetBoolean(ptimeConnector.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE].Value);
                  bool bConsuming = convIEC.GetBoolean(ptimeConnector.SubElements[CANConstants.CAN_TIMESTAMP_TIME_CONSUMING_ENABLE].Value);

                  // When both flags are set, producing takes precedence over consuming.
                  if (bProducing)
                     timeParameters.TimeType = TimeType.Producing;
                  else if (bConsuming)
                     timeParameters.TimeType = TimeType.Consuming;
                  else
                     timeParameters.TimeType = TimeType.Disabled;


                  object oValue;
                  TypeClass tc;
                  convIEC.GetLiteralValue(ptimeConnector.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_COBID].Value, out oValue, out tc);

                  timeParameters.CanId = Convert.ToUInt32(oValue);

                  return true;
               }
            }
            else if (CANHelper.IsCANopenManager(device.MetaObject))
            {
               IConnector deviceConnector = CANHelper.GetCANManagerConnector(device);

               IParameter ptime = deviceConnector.HostParameterSet.GetParameter((long)CANConstants.CAN_TIMEPRODUCERINTERVALL);
               if (ptime != null)
               {
                  object oValue;
                  TypeClass tc;
                  convIEC.GetInteger(ptime.Value, out oValue, out tc);

                  timeParameters.ProducerTime = Convert.ToUInt32(oValue);



                  ptime = deviceConnector.HostParameterSet.GetParameter((long)CANConstants.CAN_TIMEPRODUCERCOBID);

                  convIEC.GetInteger(ptime.Value, out oValue, out tc);
                  timeParameters.CanId = Convert.ToUInt32(oValue);
                  // A manager never reports Consuming: only producing or disabled is possible, and
                  // the choice comes from whether the COB-ID parameter is downloaded.
                  timeParameters.TimeType = ptime.Download == true ? TimeType.Producing : TimeType.Disabled;

                  return true;
               }
            }
         }
         catch
         {
         }
         return false;
      }

      /// <summary>
      /// Writes time stamp settings. A slave gets the two enable flags derived from TimeType and
      /// the COB-ID as DWORD. A manager gets the producer interval as WORD and the COB-ID as DWORD.
      /// Devices that are neither, and any exception (including a parameter missing or not an
      /// IParameter4), return false.
      /// </summary>
      public bool SetTimeParameter(IDeviceObject deviceToModify, TimeParameters timeParameters)
      {
         try
         {
            if (CANHelper.IsCANopenSlave(deviceToModify.MetaObject))
            {
               IConnector deviceConnector = CANHelper.GetRemoteDeviceConnector(deviceToModify);

               IParameter4 pTimenstamp =
                  deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_TIMESTAMP) as IParameter4;
               pTimenstamp.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE].Value = conv.GetBoolean(timeParameters.TimeType == TimeType.Producing);
               pTimenstamp.SubElements[CANConstants.CAN_TIMESTAMP_TIME_CONSUMING_ENABLE].Value = conv.GetBoolean(timeParameters.TimeType == TimeType.Consuming);
               pTimenstamp.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_COBID].Value = conv.GetInteger(timeParameters.CanId, TypeClass.DWORD);

               return true;
            }
            else if (CANHelper.IsCANopenManager(deviceToModify.MetaObject))
            {
               IConnector deviceConnector = CANHelper.GetCANManagerConnector(deviceToModify);

               IParameter4 ptimeProducerTime = deviceConnector.HostParameterSet.GetParameter((long)CANConstants.CAN_TIMEPRODUCERINTERVALL) as IParameter4;
               // Both manager parameters are marked for download whenever TimeType's underlying
               // value is non-zero, and they share the same flag. ReadTimeParameter reads that
               // flag back from the COB-ID parameter.
               ptimeProducerTime.SetDownload((uint)timeParameters.TimeType != 0);
               ptimeProducerTime.Value = conv.GetInteger(timeParameters.ProducerTime, TypeClass.WORD);

               IParameter4 ptimeID = deviceConnector.HostParameterSet.GetParameter((long)CANConstants.CAN_TIMEPRODUCERCOBID) as IParameter4;
               ptimeID.SetDownload((uint)timeParameters.TimeType != 0);
               ptimeID.Value = conv.GetInteger(timeParameters.CanId, TypeClass.DWORD);

               return true;
            }
         }
         catch
         {
         }
         
         return false;
      }

      /// <summary>
      /// Writes the heartbeat producer time as UINT. A CANopen slave receives it in its device
      /// producer-time parameter. Every other device receives it in the manager heartbeat-time
      /// parameter. It returns false when that parameter does not exist or anything throws.
      /// </summary>
      public bool SetHeartbeatProducerTime(IDeviceObject deviceToModify, uint uiHeartbeatTime)
      {
         try
         {
            IParameter heartbeatPar;
            IConnector deviceConnector;

            long lParID;
            // The same slave-or-manager split as in ReadHeartbeatProducingParameter, so a value
            // written here is read back from the same parameter.
            if (CANHelper.IsCANopenSlave(deviceToModify.MetaObject))
            {
               deviceConnector = CANHelper.GetRemoteDeviceConnector(deviceToModify);
               
               lParID = CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME;
            }
            else
            {
               deviceConnector = CANHelper.GetCANManagerConnector(deviceToModify);
               
               lParID = CANConstants.CAN_HEARRTBEATTIME;
            }

            heartbeatPar = deviceConnector.HostParameterSet.GetParameter(lParID);

            if (heartbeatPar != null)
            {
               heartbeatPar.Value = conv.GetInteger(uiHeartbeatTime, TypeClass.UINT);
               return true;
            }
            
         }
         catch
         {
         }

         return false;
      }

      /// <summary>
      /// Writes the heartbeat producer node ID as UINT, for non-slave devices only. For a slave it
      /// returns false because the slave's heartbeat node is its own node ID, which
      /// ReadHeartbeatProducingParameter takes from ReadNodeID.
      /// </summary>
      public bool SetHeartbeatProducerNodeID(IDeviceObject deviceToModify, uint uiNodeID)
      {
         try
         {
            if (!CANHelper.IsCANopenSlave(deviceToModify.MetaObject))
            {
               IConnector deviceConnector = CANHelper.GetCANManagerConnector(deviceToModify);

               IParameter heartbeatPar = null;
               long lParID = CANConstants.CAN_HEARRTBEATNODEID;

               heartbeatPar = deviceConnector.HostParameterSet.GetParameter(lParID);

               if (heartbeatPar != null)
               {
                  heartbeatPar.Value = conv.GetInteger(uiNodeID, TypeClass.UINT);
                  return true;
               }
            }
         }
         catch
         {
         }
         return false;
      }

      /// <summary>
      /// Writes the redundancy node ID of a CANopen manager as plain decimal text, not through
      /// conv. It then reruns the bus settings check, as SetNodeID does. The check runs only when
      /// the parameter existed and was written.
      /// </summary>
      public bool SetRedundancyNodeID(IDeviceObject deviceToModify, uint uiNodeID)
      {
         try
         {
            if (CANHelper.IsCANopenManager(deviceToModify.MetaObject))
            {
               IConnector deviceConnector = CANHelper.GetCANManagerConnector(deviceToModify);

               IParameter parNodeID = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_REDUNDANCY_NODEID);

               if (parNodeID != null)
               {
                  parNodeID.Value = uiNodeID.ToString();
                  CheckCANbusSettings chk = new CheckCANbusSettings();
                  chk.CheckData();
                  return true;
               }
            }
         }
         catch
         {
         }
         return false;
      }

      /// <summary>
      /// Writes the redundancy heartbeat wait time of a CANopen manager as UINT. It returns false
      /// for non-managers, a missing parameter or any exception. Unlike SetRedundancyNodeID it does
      /// not rerun the bus check.
      /// </summary>
      public bool SetRedundancyWaitTime(IDeviceObject deviceToModify, uint uiWaitTime)
      {
         try
         {
            if (CANHelper.IsCANopenManager(deviceToModify.MetaObject))
            {
               IConnector deviceConnector = CANHelper.GetCANManagerConnector(deviceToModify);

               IParameter parWaitTime = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_REDUNDANCY_HEARTBEAT_WAITTIME);

               if (parWaitTime != null)
               {
                  parWaitTime.Value = conv.GetInteger(uiWaitTime, TypeClass.UINT);
                  return true;
               }
            }
         }
         catch
         {
         }
         return false;
      }
      /// <summary>
      /// Reads SYNC settings. The slave branch takes the SYNC type from bit 30 of the device's own
      /// SYNC COB-ID and the cycle time from its communication cycle period. The manager branch
      /// takes the type from two enable flags and the cycle time from the SYNC period. Both
      /// branches then fill COB-ID and window length from the manager connector.
      /// </summary>
      public bool ReadSyncParameter(IDeviceObject device, out SyncParameters SyncParams)
      {
         SyncParams = new SyncParameters();
         SyncParams.MetaObject = device.MetaObject;

         try
         {
            IConnector manager;
            if (CANHelper.IsCANopenSlave(device.MetaObject))
            {
               IConnector deviceConnector = CANHelper.GetRemoteDeviceConnector(device);
               manager = CANHelper.GetCANManagerConnector(CANHelper.GetCanOpenManagerDevice(device));
               
               IParameter ptimeConnector = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SYNC);
               
               if (ptimeConnector != null)
               {
                  #region get values for ptimeConnector
                  string strTimeConnector;
                  object oValue;
                  TypeClass tc;

                  strTimeConnector = ptimeConnector.SubElements[CANConstants.CAN_SYNC_SYNCCOBID].Value;

                  convIEC.GetInteger(strTimeConnector, out oValue, out tc);
                  SyncParams.uiSyncCOBID = Convert.ToUInt32(oValue);
                  
                  // Bit 30 (0x40000000) marks a producing device. A device COB-ID of 0x40000080
                  // gives SYNC_PRODUCING and 0x00000080 gives SYNC_CONSUMING; a slave never gets
                  // DISABLED here.
                  SyncParams.eSyncType = (SyncParams.uiSyncCOBID & 0x40000000) != 0
                     ? SyncType.SYNC_PRODUCING : SyncType.SYNC_CONSUMING;

                  strTimeConnector = ptimeConnector.SubElements[CANConstants.CAN_SYNC_COMMCYCLEPERIOD].Value;

                  convIEC.GetInteger(strTimeConnector, out oValue, out tc);
                  SyncParams.uiSyncCycleTime = Convert.ToUInt32(oValue);
                  #endregion

               }
               else
               {
                  return false;
               }
            }
            else
            {
               // Every non-slave device is read as a manager. If one of its SYNC parameters is
               // missing, the exception makes the method return false.
               manager = CANHelper.GetCANManagerConnector(device);
               IParameter ptime;

               ptime = manager.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLE);
               bool bTimeProdEnable = convIEC.GetBoolean(ptime.Value);

               ptime = manager.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLECONSUMER);
               bool bTimeConsEnable = convIEC.GetBoolean(ptime.Value);


               // When both enable flags are set, producing takes precedence, the same rule as in
               // ReadTimeParameter.
               if (bTimeProdEnable)
                  SyncParams.eSyncType = SyncType.SYNC_PRODUCING;
               else if (bTimeConsEnable)
                  SyncParams.eSyncType = SyncType.SYNC_CONSUMING;
               else
                  SyncParams.eSyncType = SyncType.DISABLED;
               
               ptime = manager.HostParameterSet.GetParameter(CANConstants.CAN_SYNCPERIOD);

               string str = ptime.Value;
               
               object oValue;
               TypeClass tc;
               convIEC.GetInteger(str, out oValue, out tc);
               SyncParams.uiSyncCycleTime = Convert.ToUInt32(oValue);
            }

            // This overwrites the COB-ID read in the slave branch with the manager's SYNC COB-ID.
            // For a slave, eSyncType therefore reflects the device's own COB-ID while uiSyncCOBID
            // holds the manager's value.
            IParameter pPar = manager.HostParameterSet.GetParameter(CANConstants.CAN_SYNCCOBID);
            
            string strTime = pPar.Value;

            object oValue2;
            TypeClass tc2;
            convIEC.GetInteger(strTime, out oValue2, out tc2);
            SyncParams.uiSyncCOBID = Convert.ToUInt32(oValue2);

            pPar = manager.HostParameterSet.GetParameter(CANConstants.CAN_SYNCWINDOWLENGTH);

            strTime = pPar.Value;

            convIEC.GetInteger(strTime, out oValue2, out tc2);
            SyncParams.uiWindowLength = Convert.ToUInt32(oValue2);

            return true;
         }
         catch
         {
         }
         return false;
      }

      /// <summary>
      /// Writes SYNC settings. Non-slaves get their enable flags, period, COB-ID and window length
      /// on the manager connector. A slave gets a COB-ID with its producing and frame-format bits
      /// adjusted, plus the cycle period. Its window length is written only when the device has
      /// that parameter.
      /// </summary>
      public bool SetSyncParameter(IDeviceObject deviceToModify, SyncParameters SyncParams)
      {
         try
         {
            if (!CANHelper.IsCANopenSlave(deviceToModify.MetaObject))
            {
               IConnector deviceConnector = CANHelper.GetCANManagerConnector(deviceToModify);

               deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLE).Value
                  = conv.GetBoolean(SyncParams.eSyncType == SyncType.SYNC_PRODUCING);

               deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLECONSUMER).Value
                  = conv.GetBoolean(SyncParams.eSyncType == SyncType.SYNC_CONSUMING);

               deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_SYNCPERIOD).Value
                  = conv.GetInteger(SyncParams.uiSyncCycleTime, TypeClass.DWORD);

               // The manager's COB-ID is taken from SyncParams.CanId, while the slave branch below
               // writes SyncParams.uiSyncCOBID.
               deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_SYNCCOBID).Value
                  = conv.GetInteger(SyncParams.CanId, TypeClass.DWORD);
               
               deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_SYNCWINDOWLENGTH).Value
                  = conv.GetInteger(SyncParams.uiWindowLength, TypeClass.UDINT);
               return true;
            }
            else
            {
               IConnector deviceConnector = CANHelper.GetRemoteDeviceConnector(deviceToModify);
               IParameter pSync = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SYNC);

               SyncParameters syncParamsOld;
               // Reads the current settings only to reuse bit 31 of their COB-ID.
               // ReadSyncParameter fills uiSyncCOBID from the manager's SYNC COB-ID, so that is
               // the value whose bit 31 is copied. Its return value is ignored.
               ReadSyncParameter(deviceToModify, out syncParamsOld);

               // Bit 30 follows eSyncType. The clear mask 0x3FFFFFFF also clears bit 31, and the
               // next step restores bit 31 from the old value. With uiSyncCOBID 0x80,
               // SYNC_PRODUCING and a clear old bit 31, the result is 0x40000080.
               if (SyncParams.eSyncType == SyncType.SYNC_PRODUCING)
                  SyncParams.uiSyncCOBID |= 0x40000000;   // Set signaling About Producing
               else
                  SyncParams.uiSyncCOBID &= 0x3FFFFFFF;   // Unset signaling About Producing
               // Set or Unset 11-Bit-ID / 29-Bit ID
               if ((syncParamsOld.uiSyncCOBID & 0x80000000) != 0)
                  SyncParams.uiSyncCOBID |= 0x80000000;
               else
                  SyncParams.uiSyncCOBID &= 0x7FFFFFFF;

               // The modified uiSyncCOBID is also left in the caller's SyncParams object.
               pSync.SubElements[CANConstants.CAN_SYNC_SYNCCOBID].Value = conv.GetInteger(
                  SyncParams.uiSyncCOBID, TypeClass.UDINT);
               pSync.SubElements[CANConstants.CAN_SYNC_COMMCYCLEPERIOD].Value = conv.GetInteger(
                  SyncParams.uiSyncCycleTime, TypeClass.UDINT);

               // WindowLength available for some devices
               if (deviceConnector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SYNCWINDOWLENGTH))
               {
                  // Some devices keep the window length in a separate top-level parameter instead
                  // of in the SYNC parameter. The pSync variable is reused for it.
                  pSync = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SYNCWINDOWLENGTH);
               
                  pSync.Value = conv.GetInteger(SyncParams.uiWindowLength, TypeClass.UDINT);
               }
               return true;
            }
         }
         catch
         {
         }
         return false;
      }


      /// <summary>
      /// Reads the general option flags of a CANopen slave. A flag whose value is null, empty or
      /// whitespace keeps the default of a new GeneralParameters. It returns false for non-slaves,
      /// for devices without the general-options parameter, and on any exception.
      /// </summary>
      public bool ReadGeneralParameters(IDeviceObject device, out GeneralParameters GeneralParams)
      {
         GeneralParams = new GeneralParameters();

         try
         {
            if (!CANHelper.IsCANopenSlave(device.MetaObject))
               return false;

            IConnector deviceConnector = CANHelper.GetRemoteDeviceConnector(device);

            if (deviceConnector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_GENERALOPTIONS))
            {
               IParameter generalPar = deviceConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);

               string strGeneralCreateSDOs = generalPar.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS].Value;
               // Each flag is parsed only when its text is not blank, so one empty sub-element
               // does not stop the others from being read.
               if (!String.IsNullOrWhiteSpace(strGeneralCreateSDOs))
                  GeneralParams.bCreateAllSDOs = convIEC.GetBoolean(strGeneralCreateSDOs);

               string strGeneralOptional = generalPar.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_OPTIONAL].Value;
               if (!String.IsNullOrWhiteSpace(strGeneralOptional))
                  GeneralParams.bOptionalDevice = convIEC.GetBoolean(strGeneralOptional);

               string strGeneralNoInit = generalPar.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_NOTINITIALIZE].Value;
               if (!String.IsNullOrWhiteSpace(strGeneralNoInit))
                  GeneralParams.bNoInit = convIEC.GetBoolean(strGeneralNoInit);

               string strGeneralResetNode = generalPar.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE].Value;
               if (!String.IsNullOrWhiteSpace(strGeneralResetNode))
                  GeneralParams.bResetNode = convIEC.GetBoolean(strGeneralResetNode);

               return true;
            }
            return false;
         }
         catch
         {
         }
         return false;
      }
      
      /// <summary>
      /// Collects the receive or transmit PDO mappings of a CANopen module. The module check runs
      /// before the try, so an exception thrown there reaches the caller. Each mapping occupies two
      /// consecutive parameter IDs: an even ID with the mapping data and the next odd ID with its
      /// I/O channel description.
      /// </summary>
      public bool ReadModuleMappings(IDeviceObject module, bool bReceivePDOs, out List<PDOMapping> lMappings)
      {
         lMappings = new List<PDOMapping>();
         // A non-module returns false with an empty list.
         if (!CANHelper.IsCANopenModule(module.MetaObject))
            return false;

         try
         {
            IConnector moduleConnector = CANHelper.GetCANModuleConnector(module);

            //---identifier of first parameter
            //---in order to iterate is incremented by 2 because every mapping is a combination
            //---of two parameter with mapping data and io channel descr. from generator
            long lParamID = bReceivePDOs ? 256 : 268435712;
            // The first ID is always read, even when it does not exist; ReadPdoMapping then
            // returns null and nothing is added. The loop continues with 256, 258, 260 and so on
            // (or the transmit start plus 2, 4, ...) while the next even ID exists, so the first
            // gap ends the scan.
            do
            {
               PDOMapping ret = ReadPdoMapping(moduleConnector, lParamID);
               if (ret != null)
                  lMappings.Add(ret);

               // Step of 2 skips the odd I/O-channel parameter that belongs to each mapping.
               lParamID += 2;
            } while (moduleConnector.HostParameterSet.Contains(lParamID));

            return true;
         }
         catch
         {
         }
         return false;
      }
      /// <summary>
      /// Builds one PDOMapping from the mapping parameter at lParamID and the I/O-channel parameter
      /// at lParamID + 1, or returns null when the mapping parameter is missing. The length is
      /// Endbit - Startbit + 1 with both bits inclusive, so Startbit 0 and Endbit 7 give 8. The
      /// name is the parameter's VisibleName.
      /// </summary>
      private PDOMapping ReadPdoMapping(IConnector con, long lParamID)
      {
         IParameter pdoPar = con.HostParameterSet.GetParameter(lParamID);
         // A null result is skipped by ReadModuleMappings instead of being added to the list.
         if(pdoPar == null)
            return null;
         PDOMapping mapping = new PDOMapping();
         
         // Each sub-element is handled in its own try, so a value that fails to parse or does not
         // fit its field leaves only that field at its default.
         foreach (IDataElement subPar in pdoPar.SubElements)
         {
            try
            {
               object oValue;
               TypeClass tc;

               // Every sub-element is parsed as an integer before its identifier is checked, so
               // even an unknown identifier costs a parse. A failed parse only skips that element.
               convIEC.GetInteger(subPar.Value, out oValue, out tc);

               // Only the four identifiers below are used, matched by exact, case-sensitive text.
               // Subindex, Startbit and Endbit must fit a byte or Convert.ToByte throws and the
               // field keeps its default.
               switch (subPar.Identifier)
               {
                  case "Index":
                     mapping.uiIndex = Convert.ToUInt32(oValue);
                     break;
                  case "Subindex":
                     mapping.usSubIndex = Convert.ToByte(oValue);
                     break;
                  case "Startbit":
                     mapping.usStartbit = Convert.ToByte(oValue);
                     break;
                  case "Endbit":
                     mapping.usEndbit = Convert.ToByte(oValue);
                     break;
               }
            }
            catch
            {
            }
         }

         //---calc. length
         mapping.uiLength = (uint)mapping.usEndbit - mapping.usStartbit + 1;
         mapping.stName = pdoPar.VisibleName;
         //---get io channel
         IParameter pioPar = con.HostParameterSet.GetParameter(lParamID + 1);
         // The I/O channel is attached only when the odd parameter exists. Otherwise IoChannel
         // keeps the default of a new PDOMapping.
         if(pioPar != null)
         {
            mapping.IoChannel = new IOChannelDescription();
            mapping.IoChannel.LoadFromConfig(pioPar);
         }
         return mapping;
      }
   }
   #endregion
}
