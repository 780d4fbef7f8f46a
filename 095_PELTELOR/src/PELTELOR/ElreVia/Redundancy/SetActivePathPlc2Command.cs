/*
 * Implements the redundancy command that points the second PLC's communication settings at a
 * chosen gateway and device. ExecuteBatch resolves the redundancy object, then gets a gateway and
 * device address. In interactive mode they come from a select-device dialog; in batch mode they
 * come from a gateway name plus a scan for a named device. The device address is wrapped in
 * brackets, classified into a tracking mode, and applied in one of two ways. If a RedundancyEditor
 * is open on the object, its communication page applies it. Otherwise SetActivePath writes the
 * settings into the device object directly. SetActivePath uses GetDeviceAddress, which queries the
 * target for its identity and scan info, and the string-matching helpers decide how an identifier
 * is interpreted.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceCommunicationEditor;

namespace PELTELOR.ElreVia.Redundancy
{
    [TypeGuid("{A128FAA3-7FD6-4DE9-AB26-E034FF8474B9}")]
    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_using_redundancy.htm")]
    public class SetActivePathPlc2Command : AbstractRedundancyCommand, IStandardCommand2
    {
        /// <summary>
        /// Whether the context menu invoked the command makes no difference; both overloads yield
        /// the same arguments.
        /// </summary>
        public override string[] CreateBatchArguments(bool bInvokedByContextMenu)
        {
            return this.CreateBatchArguments();
        }

        /// <summary>
        /// Produces the interactive form: the marker "&lt;interactive&gt;" followed by the selected
        /// redundancy object's text, which ExecuteBatch parses as a guid.
        /// </summary>
        public override string[] CreateBatchArguments()
        {
            return new string[] {
                "<interactive>",
                GetSelectedRedundancyObject().ToString()}; 
        }
        
        public override string Name
        {
            get
            {
                return Properties.Resources.SetActivePathPlc2CommandName;
            }
        }

        public override string Description
        {
            get
            {
                return Properties.Resources.SetActivePathPlc2CommandDescription;
            }
        }

        public override string[] BatchCommand
        {
            get
            {
                return BATCH_CMD;
            }
        }

        /// <summary>
        /// Guid of the device-object plugin, whose version constraint in the project profile is
        /// compared to REQUIRED_VERSION before scan info is stored.
        /// </summary>
        private static readonly Guid PLUGIN_DEVICE_OBJECT = new Guid("{2A785A6D-F546-47d1-9107-6BCAA0F232CF}");
        private static readonly Version REQUIRED_VERSION = new Version("3.5.4.0");
        private static readonly string[] BATCH_CMD = new string[] { "redundancy", "setactivepathplc2" };

        /// <summary>
        /// Accepts two argument shapes: ["&lt;interactive&gt;", objectGuid], or [objectGuid,
        /// gatewayName, deviceName] for non-interactive batch use. Any other count throws a too-few
        /// or too-many arguments exception.
        /// </summary>
        public override void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length < 2)
                throw new BatchTooFewArgumentsException(
                    BatchCommand, arguments.Length, 2);            

            // The marker at position 0 selects the two-argument form; anything else must be the
            // three-argument batch form, and the checks below enforce each count separately.
            bool bInteractiveSet = arguments[0] == "<interactive>";

            if (bInteractiveSet)
            {
                if (arguments.Length > 2)
                    throw new BatchTooManyArgumentsException(
                        BatchCommand, arguments.Length, 2);
            }
            else if (arguments.Length > 3)
            {
                throw new BatchTooManyArgumentsException(
                    BatchCommand, arguments.Length, 3);
            }
            else if (arguments.Length < 3)
            {
                throw new BatchTooFewArgumentsException(
                    BatchCommand, arguments.Length, 3);
            }

            // Without a primary project there is nothing to act on, so the command ends silently
            // rather than failing.
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return;

            // First arg: object guid
            Guid guidObject;
            // The guid sits at index 1 after the interactive marker and at index 0 in batch form,
            // and the error reports that index.
            if (bInteractiveSet)
            {
                if (!Guid.TryParse(arguments[1], out guidObject))
                    throw new BatchWrongArgumentTypeException(
                        BatchCommand, 1, "Guid");
            }
            else if (!Guid.TryParse(arguments[0], out guidObject))
                throw new BatchWrongArgumentTypeException(
                    BatchCommand, 0, "Guid");                

            int nProjectHandle =
                APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // Objects that are missing, or that are not redundancy objects, are ignored without an
            // error.
            if (!APEnvironment.ObjectMgr.ExistsObject(
                     nProjectHandle, guidObject))
                return;

            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(
                nProjectHandle, guidObject);

            if (!typeof(IRedundancyObject).IsAssignableFrom(stub.ObjectType))
                return;


            // Get gateway and device address or permitting scan for gateways and devices
            
            string selectedGatewayName = string.Empty;
            IDeviceAddress selectedDeviceAddress = null;

            if (bInteractiveSet)
            {
                // Default implementation
                ISelectDeviceService2 selectDeviceService = null;               
                // A custom select-device service from an OEM provider takes precedence; the
                // default service is created only when none is available or it lacks the second
                // interface.
                selectDeviceService = GetCustomSelectDeviceProvider() as ISelectDeviceService2;
                if (selectDeviceService == null)
                {
                    selectDeviceService = APEnvironment.CreateSelectDeviceService();
                }

                IDeviceIdentification selectedDeviceIdent;
                selectDeviceService.Invoke(APEnvironment.FrameForm, out selectedGatewayName, out selectedDeviceAddress, out selectedDeviceIdent);

                // All three outputs being null is treated as the user cancelling the dialog, so
                // the command returns without error.
                if (selectedGatewayName == null && selectedDeviceAddress == null && selectedDeviceIdent == null)
                    return;
            }
            else
            {
                // Batch mode: Expecting Gateway name, if gateway exists set device name, else error
                selectedGatewayName = arguments[1];
                // Batch mode looks up the gateway by exact name, scans it, and takes the first
                // scanned device whose name matches exactly. The address is rebuilt from the
                // scanned address text by the gateway's driver; if nothing matches, the address
                // stays null and the check below throws.
                string selectedDeviceName = arguments[2];
                var gateways = APEnvironment.OnlineMgr.GetGateways();
                foreach (IGateway gateway in gateways)
                {
                    if (gateway.Name == selectedGatewayName)
                    {
                        var scannedDevices = Scan(gateway);
                        foreach (var scannedDevice in scannedDevices)
                        {
                            if (scannedDevice.Name == selectedDeviceName)
                            {
                                selectedDeviceAddress = gateway.Driver.CreateDeviceAddress(scannedDevice.Address.ToString());
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            
            // Check, if error occured
            
            if (String.IsNullOrWhiteSpace(selectedGatewayName) || selectedDeviceAddress == null)
                throw new RedundancyException(Properties.Resources.ErrorSetActivePathPlc2Failed);


            // Set once an open communication page has applied the path; otherwise the device
            // object is changed directly after the editor search.
            bool bSuccess = false;
            // Find selected gateway
            foreach (IGateway gateway in APEnvironment.OnlineMgr.GetGateways())
            {
                if (gateway.Name == selectedGatewayName)
                {
                    Guid guidGateway = gateway.GatewayGuid;

                    // Determine kind of device content                        
                    string identifier = "[" + selectedDeviceAddress.ToString() + "]";
                    // The address text is wrapped in brackets so that DetermineAddDeviceMode and
                    // GetDeviceAddress can recognise it as a system address.
                    DeviceTrackingMode devTrackModeDetermined = DetermineAddDeviceMode(identifier);

                    string stVolatileNodeName = string.Empty;
                    // The volatile node name is passed on only when the address supports it;
                    // otherwise an empty string is used.
                    if (selectedDeviceAddress is IDeviceAddress2 && ((IDeviceAddress2)selectedDeviceAddress).VolatileNodeName != null)
                        stVolatileNodeName = ((IDeviceAddress2)selectedDeviceAddress).VolatileNodeName;
                    

                    // Check, if device page editor is already open

                    IEnumerable<IEditor> editors = APEnvironment.Engine.EditorManager.GetEditors(nProjectHandle, guidObject);

                    // Only the first RedundancyCommunicationPage of each open RedundancyEditor is
                    // triggered. A failure there throws right away instead of falling back to the
                    // direct update below.
                    foreach (IEditor editor in editors)
                    {
                        if (editor is RedundancyEditor)
                        {                                
                            foreach (IEditorPage page in ((RedundancyEditor)editor).Pages)
                            {
                                if (page is RedundancyCommunicationPage)
                                {
                                    if ((page as RedundancyCommunicationPage).TriggerActivePath(bInteractiveSet, 
                                                                                                guidGateway, 
                                                                                                identifier, 
                                                                                                devTrackModeDetermined, 
                                                                                                stVolatileNodeName))                                                        
                                        bSuccess = true;
                                    else
                                        throw new RedundancyException(Properties.Resources.ErrorSetActivePathPlc2Failed);

                                    break;
                                }
                            }
                       }
                    }

                    if (!bSuccess)
                    {
                        // PLC2 device page is closed: Change communication settings of first device in stacked device list
                        IRedundancyObject redundancyObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject).Object as IRedundancyObject;
                        Exception exception = null;
                        // With no editor open, the settings are written straight into the device
                        // object referenced by the redundancy object, with scan-info updates
                        // allowed. The exception output is discarded, and any failure becomes a
                        // RedundancyException.
                        if (!SetActivePath(null, false, true, nProjectHandle, redundancyObject.DeviceObjectGuid, guidGateway, identifier, devTrackModeDetermined, stVolatileNodeName, out exception))
                            throw new RedundancyException(Properties.Resources.ErrorSetActivePathPlc2Failed);                        
                    }                    
                }
            }
        }
        
        /// <summary>
        /// Connects to the gateway and starts an asynchronous enumeration whose callback collects
        /// each target description. It then polls every 10 ms, pumping UI messages with DoEvents so
        /// the UI stays responsive while it waits. Any error is rethrown as a RedundancyException,
        /// and the finally block disconnects whenever the gateway is still connected.
        /// </summary>
        internal static List<ITargetDescription> Scan(IGateway gateway)
        {
            List<ITargetDescription> descriptions = new List<ITargetDescription>();

            try
            {
                gateway.Connect();

                if (gateway.IsConnected)
                {
                    EnumDevicesCallback enumDevicesCallback = delegate(ITargetDescription description, IAsyncResult asyncResult)
                    {                        
                        descriptions.Add(description);
                    };
                    IAsyncResult asyncResult = gateway.BeginEnumDevices(enumDevicesCallback, null, gateway);

                    while (!asyncResult.IsCompleted)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        System.Threading.Thread.Sleep(10);
                    }

                    // EndEnumDevices completes the asynchronous call and surfaces any error from
                    // the enumeration into the catch below.
                    gateway.EndEnumDevices(asyncResult);
                }
                return descriptions;
            }
            catch (Exception)
            {
                throw new RedundancyException(Properties.Resources.ErrorScanForDevices);
            }
            finally
            {
                if (gateway.IsConnected)
                {
                    gateway.Disconnect();
                }
            }            
        }
                
        #region Set active path (from SetActivePathDeviceCommand)

        /// <summary>
        /// Works on the editor's device object when editor is given, and on the stored object for
        /// guidDevice when editor is null. GetDeviceAddress resolves the address, node name and
        /// identity first. Failures come back through the exception output and a false result. When
        /// the target is identified, the address, gateway, node name and tracking mode are written,
        /// and the change is committed in the finally block.
        /// </summary>
        internal static bool SetActivePath(RedundancyEditor editor, bool bInteractive, bool bAllowScanInfoUpdate, int nProjectHandle,
                                            Guid guidDevice, Guid guidGateway, string stIdentifier, DeviceTrackingMode trackingMode,
                                            string stVolatileNodeName, out Exception exception)
        {
            exception = null;
            // Check parameters given from interactive or batch mode
            string stNodeName = string.Empty;
            IGateway gateway = APEnvironment.OnlineMgr.GetGateway(guidGateway);
            if (gateway != null)
            {                
                IMetaObject mo = null;
                IDeviceObject device;
                if (editor != null)
                    device = editor.GetDeviceObject(false);
                else
                {
                    mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidDevice);
                    device = mo.Object as IDeviceObject;
                }
                if (device != null && device.CommunicationSettings is ICommunicationSettings5)
                {
                    LocalScanInfo scaninfo = null;
                    IDeviceIdentification deviceIdent = null;
                    IDeviceAddress deviceAddress = GetDeviceAddress(editor, nProjectHandle, guidDevice, gateway, stIdentifier, trackingMode, stVolatileNodeName, 
                                                                    out scaninfo, out stNodeName, out deviceIdent, out exception);
                    // Errors from GetDeviceAddress are not thrown here; the caller receives them
                    // through the exception output.
                    if (exception != null)
                        return false; // Error occured, exception will be displayed as error message by caller.

                    // Only interactive runs ask about an identity mismatch; declining produces a
                    // SilentOperationCancelledException so the caller can end without showing an
                    // error.
                    if (bInteractive && deviceIdent != null && !CheckDeviceIdent(device.DeviceIdentification, deviceIdent))
                    {
                        if (APEnvironment.MessageService.Prompt(Properties.Resources.PromptWrongTargetID, PromptChoice.YesNo, PromptResult.Yes, "PromptWrongTargetID") != PromptResult.Yes)
                        {
                            exception = new SilentOperationCancelledException();
                            return false;
                        }
                    }

                    if (deviceAddress != null)
                    {                        
                        // If gateway, node name, address (compared case-insensitively) and
                        // tracking mode already match, nothing is written and the call reports
                        // success.
                        if (device.CommunicationSettings.Address != null &&
                            device.CommunicationSettings.Gateway == guidGateway &&
                            ((ICommunicationSettings2)device.CommunicationSettings).Name == stNodeName &&
                            device.CommunicationSettings.Address.ToString().ToUpperInvariant() == deviceAddress.ToString().ToUpperInvariant() &&
                            ((ICommunicationSettings5)device.CommunicationSettings).TrackingMode == trackingMode)
                        {
                            
                            return true;
                        }

                        // The OEM safety dialog can veto the change; in that case nothing is
                        // written.
                        if (EnsureSafeOperation())
                        {
                            try
                            {                                
                                // The object is fetched again in writable form because the earlier
                                // read-only copy cannot be modified.
                                if (editor != null)
                                    device = editor.GetDeviceObject(true);                                
                                else 
                                {
                                    // Get serialized device object:
                                    mo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidDevice);
                                    device = mo.Object as IDeviceObject;
                                }
                                if (device == null)
                                    return false;

                                device.CommunicationSettings.Address = deviceAddress;
                                device.CommunicationSettings.Gateway = guidGateway;
                                ((ICommunicationSettings2)device.CommunicationSettings).Name = stNodeName;

                                // Scan info and tracking mode are set only if
                                // UpdateScanInfoAndTrackingMode allows it; its result is not
                                // checked here.
                                UpdateScanInfoAndTrackingMode(scaninfo, device, trackingMode, bAllowScanInfoUpdate);

                                if (device.CommunicationSettings is IGenericInterfaceExtensionProvider
                                    && ((IGenericInterfaceExtensionProvider)device.CommunicationSettings).IsFunctionAvailable("SetName"))
                                {
                                    // Settings that expose a "SetName" function receive the node
                                    // name as an XML document of the form
                                    // <Input><value>name</value></Input>.
                                    var xmlDocSetName = new XmlDocument();
                                    xmlDocSetName.AppendChild(xmlDocSetName.CreateElement("Input"));
                                    xmlDocSetName.DocumentElement.AppendChild(xmlDocSetName.CreateElement("value"));
                                    xmlDocSetName.DocumentElement["value"].InnerText = stNodeName;

                                    ((IGenericInterfaceExtensionProvider)device.CommunicationSettings).CallFunction(
                                        "SetName", xmlDocSetName);
                                }
                            }
                            finally
                            {
                                // The commit runs even if a step above throws. Through the editor,
                                // Save(true) is used; otherwise the meta object is stored only
                                // when it was fetched for modification.
                                if (editor != null)
                                    editor.Save(true);
                                else 
                                {
                                    // Finally commit changes like in editor device page -> Save()                                    
                                    if (mo != null && mo.IsToModify)
                                        APEnvironment.ObjectMgr.SetObject(mo, true);
                                }                                 
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }                
            }
            return true;
        }
        
        /// <summary>
        /// Two identities match only when neither is null and both Id and Type are equal; the
        /// version is not compared.
        /// </summary>
        internal static bool CheckDeviceIdent(IDeviceIdentification devidToMatch, IDeviceIdentification devidToCheck)
        {
            bool bMatch = false;
            if (devidToMatch != null && devidToCheck != null && devidToMatch.Id == devidToCheck.Id && devidToMatch.Type == devidToCheck.Type)
                bMatch = true;

            return bMatch;
        }

        /// <summary>
        /// Update scaninfo and set device tracking mode
        /// </summary>
        /// <param name="scaninfo">Scaninfo for the new Tracking mode</param>
        /// <param name="device">device</param>
        /// <param name="trackingMode">trackingmode</param>
        /// <returns>Scaninfo was updated or not</returns>        
        internal static bool UpdateScanInfoAndTrackingMode(LocalScanInfo scaninfo, IDeviceObject device, DeviceTrackingMode trackingMode, bool bAllowScanInfoUpdate)
        {
            bool bUpdateScanInfo = false;
            // All three conditions are required: scan info must exist, the device object must
            // support IDeviceObject12, and the caller must allow the update. Otherwise the method
            // returns false without changing anything.
            if (scaninfo != null && device is IDeviceObject12 && bAllowScanInfoUpdate)
            {
                try
                {
                    // First, upgrade to Storage Profile containing meta object for device storage if neccessary,
                    // else updating scaninfo fails:
                    if (((ICommunicationSettings5)device.CommunicationSettings).ScanInformation == null)
                    {
                        Profile projectProfile = null;
                        string stCurrentProfileName = string.Empty;
                        APEnvironment.ObjectMgr.GetProfile(device.MetaObject.ProjectHandle, out projectProfile, out stCurrentProfileName);
                        VersionConstraint constraint = projectProfile.GetVersionConstraint(PLUGIN_DEVICE_OBJECT);
                        if ((constraint is ExactVersionConstraint && ((ExactVersionConstraint)constraint).Version < REQUIRED_VERSION) || stCurrentProfileName != APEnvironment.ProfileName)
                        {
                            bAllowScanInfoUpdate = APEnvironment.ObjectMgr.UpgradeStorageProfileWithUserInteraction(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
                        }
                        else
                        {
                            APEnvironment.ObjectMgr.ForceUpgradeStorageProfile(device.MetaObject.ProjectHandle);
                            bAllowScanInfoUpdate = true;
                        }
                    }

                    // The tracking mode is set only together with the scan info, so a refused
                    // upgrade leaves both unchanged.
                    if (bAllowScanInfoUpdate)
                    {
                        // Then, update scaninfo.
                        ((IDeviceObject12)device).UpdateScanInformation(scaninfo);

                        // Then, set the requested tracking mode.
                        ((ICommunicationSettings5)device.CommunicationSettings).TrackingMode = trackingMode;
                        bUpdateScanInfo = true;
                    }
                }
                catch
                {
                    bAllowScanInfoUpdate = false;
                }
            }
            return bUpdateScanInfo;
        }

        internal static DeviceTrackingMode DetermineAddDeviceMode(string stInput)
        {
            IPAddress ip = null;
            UInt16 usPort = 0;

            if (IsValidSystemAddress(stInput))
                return DeviceTrackingMode.SystemAddress;

            if (IsValidIPAddress(stInput, out ip, out usPort))
                return DeviceTrackingMode.IpAddressPublic;

            if (IsValidName(stInput))
                return DeviceTrackingMode.DeviceName;

            return DeviceTrackingMode.Error;
        }

        /// <summary>
        /// Returns null when no OEM provider exists or when the provider throws, so callers fall
        /// back to the default service.
        /// </summary>
        internal static ISelectDeviceService GetCustomSelectDeviceProvider()
        {
            ICustomSelectDeviceServiceProvider provider = APEnvironment.TryCreateFirstCustomSelectDeviceServiceProvider();
            try
            {
                return provider != null ? provider.GetCustomSelectDeviceService() : null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// An OEM customization may supply a form under "OnlineConnection"/"SafetyPopup". Only a
        /// result other than OK blocks the operation; if showing the form throws, the operation
        /// goes ahead.
        /// </summary>
        internal static bool EnsureSafeOperation()
        {
            Form frmCheck = APEnvironment.Engine.OEMCustomization.GetValue("OnlineConnection", "SafetyPopup") as Form;
            if (frmCheck != null)
            {
                try
                {
                    if (frmCheck.ShowDialog() != DialogResult.OK)
                        return false;
                }
                catch
                {
                }
            }
            return true;
        }

        /// <summary>
        /// Picks the address strategy from the identifier. A bracketed system address is used only
        /// when the tracking mode also says SystemAddress; otherwise the IP format is tried, then
        /// name lookup. The target is then connected briefly to read its identity, node name and
        /// description for LocalScanInfo. Exceptions from name lookup or from talking to the device
        /// are returned through the exception output with a null address.
        /// </summary>
        internal static IDeviceAddress GetDeviceAddress(RedundancyEditor editor, int nProjectHandle, Guid guidDevice,
                                                        IGateway gateway, string stIdentifier, DeviceTrackingMode addDeviceMode, 
                                                        string stVolatileNodeName, 
                                                        out LocalScanInfo scaninfo, out string stNodeName, out IDeviceIdentification devid, out Exception exception)
        {
            //Init
            IDeviceAddress deviceAddress = null;
            IPAddress ip = null;
            UInt16 usPort = 0;

            stNodeName = string.Empty;
            bool bIpAddress = false;
            scaninfo = null;
            devid = null;
            exception = null;

            if (gateway != null)
            {
                if (IsValidSystemAddress(stIdentifier) && addDeviceMode == DeviceTrackingMode.SystemAddress)
                {
                    // The brackets added by ExecuteBatch are removed before the driver parses the
                    // address.
                    if (stIdentifier.StartsWith("[") && stIdentifier.EndsWith("]"))
                        stIdentifier = stIdentifier.Substring(1, (stIdentifier.Length - 2));

                    deviceAddress = gateway.Driver.CreateDeviceAddress(stIdentifier);
                    if (deviceAddress is IDeviceAddress2 && stVolatileNodeName != null)
                        ((IDeviceAddress2)deviceAddress).VolatileNodeName = stVolatileNodeName;
                }
                else if (IsValidIPAddress(stIdentifier, out ip, out usPort))
                {
                    deviceAddress = GetDeviceAddressForIpAddressString(gateway, ip, usPort);
                    bIpAddress = true;
                }
                else if (IsValidName(stIdentifier))
                {
                    try
                    {
                        //Address from the system
                        deviceAddress = GetDeviceAddressForName(gateway, stIdentifier);
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                        deviceAddress = null;
                    }
                }

                if (deviceAddress != null)
                {
                    IOnlineDevice16 onlineDevice = null;
                    IDeviceObject curDevice;
                    if (editor != null)
                        curDevice = editor.GetDeviceObject(false);
                    else
                    {
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidDevice);
                        curDevice = mo.Object as IDeviceObject;
                    }
                    // The existing online device is reused only when the stored settings already
                    // point at this gateway and address; otherwise a fresh one is created.
                    if (curDevice != null &&
                        curDevice.CommunicationSettings.Gateway == gateway.GatewayGuid &&
                        curDevice.CommunicationSettings.Address != null &&
                        curDevice.CommunicationSettings.Address.ToString() == deviceAddress.ToString())
                    {
                        // try to use the already existing online device
                        onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(curDevice.MetaObject.ObjectGuid) as IOnlineDevice16;
                        if (onlineDevice == null)
                        {
                            onlineDevice = APEnvironment.OnlineMgr.CreateOnlineDevice(gateway.Name, deviceAddress) as IOnlineDevice16;
                            if (onlineDevice != null && curDevice != null && curDevice.DeviceIdentification != null)
                                onlineDevice.SetDeviceIdentification(curDevice.DeviceIdentification);
                        }
                    }
                    else // always use a new online device in this case, because otherwise we could override configured parameters in existing online device
                    {
                        onlineDevice = APEnvironment.OnlineMgr.CreateOnlineDevice(gateway.Name, deviceAddress) as IOnlineDevice16;
                        if (onlineDevice != null && curDevice != null && curDevice.DeviceIdentification != null)
                            onlineDevice.SetDeviceIdentification(curDevice.DeviceIdentification);
                    }

                    if (onlineDevice != null)
                    {
                        try
                        {
                            onlineDevice.Connect();

                            string stDescription;
                            string stAddress;
                            // The target's node name is read here and becomes stNodeName, which
                            // SetActivePath later writes into the communication settings.
                            devid = onlineDevice.GetTargetIdent(out stDescription, out stAddress, out stNodeName);
                                
                            onlineDevice.Disconnect();

                            if (devid != null)
                            {
                                string stIpAddress = string.Empty;
                                // The IP text goes into the scan info only when the identifier was
                                // parsed as an IP address; for other modes it stays empty.
                                if (bIpAddress) {
                                    stIpAddress = stIdentifier;
                                }
                                scaninfo = new LocalScanInfo(stNodeName, stIpAddress, devid.Id, stDescription, devid.Type.ToString(), stAddress, devid.Version);
                            }
                        }
                        catch (Exception ex)
                        {
                            exception = ex;
                            deviceAddress = null;
                        }
                    }
                }
            }
            return deviceAddress;
        }

        #region String matching
        /// <summary>
        /// Works on upper-cased input, so lowercase hex digits are accepted. After the brackets are
        /// removed, up to 4 characters must contain a 4-digit hex group. For longer input, the
        /// number of ".XXXX" groups required is the length divided by 5. For example, "0001.0002"
        /// has length 9, and 9/5 = 1 requires one extra group. The 74-character limit allows 15
        /// groups joined by 14 dots.
        /// </summary>
        private static bool IsValidSystemAddress(string stInput)
        {
            stInput = stInput.ToUpperInvariant();

            // A device system address is enclosed in brackets
            if (!(stInput.StartsWith("[")) && !(stInput.EndsWith("]")))
                return false;

            // Strip off brackets
            stInput = stInput.Substring(1, stInput.Length - 2);
            if (stInput.Length <= 4)
            {
                Regex matcher = new Regex(@"\b[A-F0-9]{4}\b");
                if (matcher.IsMatch(stInput))
                    return true;
            }
            else if (stInput.Length <= 74)
            {
                Regex matcher = new Regex(@"\b[A-F0-9]{4}([.]{1}[A-F0-9]{4}){" + (stInput.Length / 5) + @"}\b");
                if (matcher.IsMatch(stInput))
                    return true;
            }                              
            return false;
        }

        private static bool IsValidIPAddress(string stInput, out IPAddress ip, out UInt16 usPort)
        {
            usPort = 0;
            ip = null;

            string stPort = string.Empty;
            int nPosColon = 0;

            if (stInput.Contains(":"))
            {
                nPosColon = stInput.IndexOf(":");
                stPort = stInput.Substring(nPosColon + 1);
                stInput = stInput.Substring(0, nPosColon);

                // Check, if there is another colon left
                if (stPort.Contains(":"))
                    return false;

                if (!UInt16.TryParse(stPort, out usPort))
                    return false;
            }

            // Check format including dots as ".", e.g. "###.###.###.###"
            int nCountDots = 0;
            foreach (char c in stInput.ToCharArray())
            {
                if (c == '.')
                    nCountDots++;
            }
            // At least three dots are required because IPAddress.TryParse also accepts short forms
            // such as "10.1"; such input falls through to name handling instead.
            if (nCountDots < 3)
                return false;

            if (IPAddress.TryParse(stInput, out ip))
                return true;

            return false;
        }

        /// <summary>
        /// Any text from 1 to 64 characters long counts as a name, which is why
        /// DetermineAddDeviceMode checks it last.
        /// </summary>
        private static bool IsValidName(string stInput)
        {
            if ((stInput.Length <= 64) && (stInput.Length > 0))
                return true;

            return false;
        }

        #endregion // String matching

        private static IDeviceAddress GetDeviceAddressForName(IGateway gateway, string stIdentifier)
        {
            return APEnvironment.CreateDeviceAddressHandler().GetDeviceAddressForName(stIdentifier, gateway);
        }

        /// <summary>
        /// Errors are reported to the user and a null address is returned instead of throwing.
        /// GWNumRequestsException gets the scan-already-in-progress message, and any other
        /// exception shows its own message.
        /// </summary>
        private static IDeviceAddress GetDeviceAddressForIpAddressString(IGateway gateway, IPAddress ip, UInt16 usPort)
        {
            IDeviceAddress deviceAddress = null;
            try
            {
                deviceAddress = APEnvironment.CreateDeviceAddressHandler().GetDeviceAddressForIPAddress(ip, usPort, gateway);
            }
            catch (GWNumRequestsException)
            {
                APEnvironment.MessageService.Error(Properties.Resources.ErrorScanAlreadyInProgress, "ErrorGetDeviceAddressForIPAddress");
            }
            catch (Exception e)
            {
                APEnvironment.MessageService.Error(e.Message, "ErrorGetDeviceAddressForIPAddress");
            }
            return deviceAddress;
        }

        #endregion // Set active path
    }
}
