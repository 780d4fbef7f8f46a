/*
 * Sends CANopen NMT, emergency-subscribe and SDO read, write and abort requests as FDT diagnosis
 * services to the online device of the gateway found above a root device in the project tree. Each
 * request method fills a fieldbus service object and wraps it with CreateService together with a
 * writer delegate that serializes the request, a reader delegate that parses the reply, and an end
 * callback, then hands it to SendAsyncService. SDO transfers longer than one packet move in chunks
 * of at most 255 bytes: SdoReader advances the offset and re-sends the same service object until
 * the total size is reached. Connect and Disconnect share state through _connectObject and
 * _bShared, so Disconnect releases a shared connection and closes the device only when Connect had
 * to open it.
 */
using System;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class CANopenOnlineService
    {
        /// <summary>
        /// Created in the constructor and null if creation failed; every request method sends
        /// nothing while it is null, and Disconnect closes it and sets it to null.
        /// </summary>
        private IFdtAsyncService _asyncservice;
        /// <summary>
        /// May be handed in by the caller or resolved later from the gateway by GetOnlineService.
        /// </summary>
        private IOnlineDevice _onlineDevice;
        /// <summary>
        /// Token passed to SharedConnect; non-null means this instance holds a shared connection
        /// that Disconnect must release with the same token.
        /// </summary>
        private object _connectObject;
        private readonly Guid _guidRootDevice;
        private readonly int _nProjectHandle;
        private readonly uint _uiNetworkID;
        /// <summary>
        /// Starts at the root device and walks up parent objects until one is a device whose
        /// communication settings name a non-empty gateway, returning that object's guid.
        /// Non-device ancestors are skipped. Guid.Empty comes back when the root is not a device or
        /// the chain ends without a gateway. Example: root without gateway, parent with gateway, so
        /// the parent's guid is returned.
        /// </summary>
        private Guid GetGatewayGuid(Guid guidRootDevice, int nProjectHandle)
        {
            Guid parentGuid = guidRootDevice;
            IMetaObjectStub metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, parentGuid);
            // The type is checked on the stub first, so a root that is not a device returns before
            // any object is loaded.
            if (!typeof(IDeviceObject).IsAssignableFrom(metaObjStub.ObjectType))
            {
                return Guid.Empty;
            }

            bool bReturn = false;
            do
            {
                IMetaObject metaobj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, parentGuid);
                IDeviceObject deviceObject = DeviceObjectHelper.GetDeviceObject(metaobj);
                if (deviceObject != null && deviceObject.CommunicationSettings.Gateway != Guid.Empty)
                {
                    bReturn = true;
                }
                if (!bReturn)
                {
                    // No gateway here yet, so the search moves one level up.
                    parentGuid = metaobj.ParentObjectGuid;
                    // Top of the tree reached; the loop ends and the empty guid makes
                    // GetOnlineService report that no gateway exists.
                    if (parentGuid == Guid.Empty)
                    {
                        bReturn = true;
                    }
                }
            } while (!bReturn);

            return parentGuid;
        }

        /// <summary>
        /// True while the connection is only a shared one; Connect sets it false after opening the
        /// connection itself, which makes Disconnect also call Disconnect on the device.
        /// </summary>
        private bool _bShared = true;
        /// <summary>
        /// Only the project handle and root guid are kept for the gateway search, which runs later
        /// and only when no online device was given.
        /// </summary>
        public CANopenOnlineService(IDeviceObject device, uint uiNetworkID, IOnlineDevice onlineDevice)
        {
            _nProjectHandle = device.MetaObject.ProjectHandle;
            _guidRootDevice = device.MetaObject.ObjectGuid;
            _uiNetworkID = uiNetworkID;
            _onlineDevice = onlineDevice;
            _asyncservice = APEnvironment.TryCreateFdtCommunication();
            // The error is reported but construction still completes, leaving a service that
            // cannot send requests.
            if (_asyncservice == null)
            {
                APEnvironment.MessageService.Error(Strings.Error_Plugin_Missing, MessageKeys.Error_Plugin_Missing);
            }
        }

        /// <summary>
        /// Tries to create an online device for the gateway and, if that gives nothing, fetches an
        /// existing one; exceptions from both calls are swallowed, so _onlineDevice can stay null.
        /// </summary>
        private void GetOnlineService()
        {
            Guid guidGatewayDevice = GetGatewayGuid(_guidRootDevice, _nProjectHandle);
            if (guidGatewayDevice != Guid.Empty)
            {
                try
                {
                    _onlineDevice = APEnvironment.OnlineMgr.CreateOnlineDevice(guidGatewayDevice);
                }
                catch { }

                if (_onlineDevice == null)
                {
                    try
                    {
                        _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(guidGatewayDevice);
                    }
                    catch { }
                }
            }
            else
            {
                APEnvironment.MessageService.Error(Strings.No_Gateway, MessageKeys.No_Gateway);
            }
        }


        /// <summary>
        /// Returns false only when no online device could be resolved or a connect call threw; a
        /// device that is not IOnlineDevice3 yields true without any connect call.
        /// </summary>
        public bool Connect()
        {
            if (_onlineDevice == null)
            {
                GetOnlineService();
            }
            if (_onlineDevice == null)
            {
                return false;
            }
            IOnlineDevice3 ld3 = _onlineDevice as IOnlineDevice3;
            if (ld3 != null)
            {
                try
                {
                    // The shared connection is registered once per token, so repeated calls reuse
                    // it.
                    if (_connectObject == null)
                    {
                        _connectObject = new Object();
                        ld3.SharedConnect(_connectObject);
                        _bShared = true;
                    }

                    // If the device is still not connected after the shared connect, it is opened
                    // directly and this instance becomes responsible for closing it.
                    if (!ld3.IsConnected)
                    {
                        ld3.Connect();
                        _bShared = false;
                    }

                }
                catch { return false; }
            }

            return true;
        }

        /// <summary>
        /// Closes the async service, then releases the shared token, then disconnects the device
        /// only if Connect opened it. _asyncservice is cleared in all cases, so request methods
        /// send nothing after this.
        /// </summary>
        public void Disconnect()
        {
            if(_onlineDevice != null)
            {
                if (_asyncservice != null)
                {
                    _asyncservice.CloseService();
                }
                if (_connectObject != null)
                {
                    ((IOnlineDevice3)_onlineDevice).SharedDisconnect(_connectObject);
                    _connectObject = null;
                }

                if (!_bShared)
                {
                    _onlineDevice.Disconnect();
                }
            }
            _asyncservice = null;
        }

        /// <summary>
        /// Writes three bytes (service type, node id, NMT type); writes nothing if the attached
        /// fieldbus service is not an NMT request.
        /// </summary>
        public void NmtWriter(IDataNodeWriter writer, IFdtService fdtservice)
        {
            CANopenNMTService nmtService = fdtservice.FieldbusService as CANopenNMTService;
            if (nmtService != null)
            {
                writer.Write(nmtService.byServiceType);
                writer.Write(nmtService.byNodeId);
                writer.Write((byte)nmtService.nmtType);
            }
        }

        /// <summary>
        /// Reads no reply data and always reports the exchange as finished.
        /// </summary>
        public bool NmtReader(IServiceTagReader reader, IFdtService fdtservice)
        {
            return true;
        }

        /// <summary>
        /// Default end callback for NMT requests: turns the unsupported, no-license, busy and error
        /// results into error messages; any other result shows nothing.
        /// </summary>
        public void NmtServiceFinished(IAsyncResult result)
        {
            if (result != null && result.AsyncState != null)
            {
                IFdtService fdtservice = result.AsyncState as IFdtService;
                if (fdtservice != null)
                {
                    if (fdtservice.ServiceResult == FdtServiceResults.FDT_SRVRES_UNSUPPORTED)
                    {
                        APEnvironment.MessageService.Error(Strings.Error_Unkown_service, MessageKeys.Error_Unkown_service);
                        return;
                    }
                    else if (fdtservice.ServiceResult == FdtServiceResults.FDT_SRVRES_NOLICENSE)
                    {
                        APEnvironment.MessageService.Error(Strings.Error_NoLicense, MessageKeys.Error_NoLicense);
                        return;
                    }
                    else if (fdtservice.ServiceResult == FdtServiceResults.FDT_SRVRES_BUSY)
                    {
                        APEnvironment.MessageService.Error(Strings.Error_FDT_Busy, MessageKeys.Error_FDT_Busy);
                        return;
                    }
                    else if (fdtservice.ServiceResult == FdtServiceResults.FDT_SRVRES_ERROR)
                    {
                        APEnvironment.MessageService.Error(Strings.Error_FDT_Blocked, MessageKeys.Error_FDT_Blocked);
                    }
                }
            }
        }

        /// <summary>
        /// Uses NmtServiceFinished when no callback is given. Returns nothing, so a caller cannot
        /// tell whether the request was sent or dropped because the async service is missing.
        /// </summary>
        public void CANopenNMTService(Byte byNodeId, Guid guidInvokeId,CanOpenNmtTypes nmttype, AsyncCallback ServiceEndCallback)
        {
            if (ServiceEndCallback == null)
            {
                ServiceEndCallback = new AsyncCallback(NmtServiceFinished);
            }
            CANopenNMTService canService = new CANopenNMTService();
            canService.byNodeId = byNodeId;
            canService.nmtType = nmttype;
            if (_onlineDevice == null)
            {
                GetOnlineService();
            }

            // _onlineDevice may still be null here if no gateway device was found.
            if (_asyncservice != null)
            {
                IFdtService fdtservice = _asyncservice.CreateService((UInt32)CANConstants.CAN_TYPE, _uiNetworkID, guidInvokeId, FdtServiceTypes.FDT_SRVTYPE_DIAGNOSIS, NmtWriter, NmtReader, ServiceEndCallback);
                fdtservice.FieldbusService = canService;
                _asyncservice.SendAsyncService(_onlineDevice, fdtservice);
            }
        }

        /// <summary>
        /// Serializes service type, node id and the emergency CAN id for the subscription request.
        /// </summary>
        public void EmcySubscriber(IDataNodeWriter writer, IFdtService fdtservice)
        {
            CANopenEmergencySubscribeService emcyService = fdtservice.FieldbusService as CANopenEmergencySubscribeService;
            if (emcyService != null)
            {
                writer.Write(emcyService.byServiceType);
                writer.Write(emcyService.byNodeId);
                writer.Write(emcyService.uiEmcyCANId);
            }
        }
        /// <summary>
        /// Only service type 1 is parsed as an emergency message: node id, 16-bit error code, error
        /// register and at most five manufacturer-specific bytes, extra bytes being ignored. The
        /// parsed object replaces FieldbusService so the end callback can read it; other types
        /// leave the subscribe request in place.
        /// </summary>
        public bool EmcyReader(IServiceTagReader reader, IFdtService fdtservice)
        {
            CANopenEmergencyReadService readEmergService = new CANopenEmergencyReadService();
            readEmergService.byServiceType = reader.ReadByte();
            if (readEmergService.byServiceType == 1)
            {
                readEmergService.byNodeId = reader.ReadByte();
                // The signed short is reinterpreted as unsigned, e.g. -1 becomes 65535.
                readEmergService.uiEmergencyErrorCode = (UInt16)reader.ReadShort();
                readEmergService.byErrorRegister = reader.ReadByte();
                byte[] abyTmp = reader.ReadBytes();
                for (int i = 0;(i < 5 && i < abyTmp.Length); i++)
                {
                    readEmergService.abyManufacturerSpecificErrorCode[i] = abyTmp[i];
                }
                fdtservice.FieldbusService = readEmergService;
            }
            return true;
        }

        /// <summary>
        /// Default end callback for emergency subscriptions with the same result-to-message mapping
        /// as NmtServiceFinished.
        /// </summary>
        public void EmcyServiceFinished(IAsyncResult result)
        {
            if (result != null && result.AsyncState != null)
            {
                IFdtService fdtservice = result.AsyncState as IFdtService;
                if (fdtservice != null)
                {
                    if(fdtservice.ServiceResult == FdtServiceResults.FDT_SRVRES_UNSUPPORTED)
                    {
                        APEnvironment.MessageService.Error(Strings.Error_Unkown_service, MessageKeys.Error_Unkown_service);
                        return;
                    }
                    else if(fdtservice.ServiceResult == FdtServiceResults.FDT_SRVRES_NOLICENSE)
                    {
                        APEnvironment.MessageService.Error(Strings.Error_NoLicense, MessageKeys.Error_NoLicense);
                        return;
                    }
                    else if(fdtservice.ServiceResult == FdtServiceResults.FDT_SRVRES_BUSY)
                    {
                        APEnvironment.MessageService.Error(Strings.Error_FDT_Busy, MessageKeys.Error_FDT_Busy);
                        return;
                    }
                    else if(fdtservice.ServiceResult == FdtServiceResults.FDT_SRVRES_ERROR)
                    {
                        APEnvironment.MessageService.Error(Strings.Error_FDT_Blocked, MessageKeys.Error_FDT_Blocked);
                    }
                }
            }
        }

        /// <summary>
        /// Like CANopenNMTService but registers EmcySubscriber and EmcyReader; falls back to
        /// EmcyServiceFinished when no callback is given.
        /// </summary>
        public void CANopenEmergency(Byte byNodeId,Guid guidInvokeId,UInt16 uiEmcyCANId, AsyncCallback EmcyCallback)
        {
            CANopenEmergencySubscribeService canService = new CANopenEmergencySubscribeService();
            canService.byNodeId = byNodeId;
            canService.uiEmcyCANId = uiEmcyCANId;
            if (EmcyCallback == null)
            {
                EmcyCallback = new AsyncCallback(EmcyServiceFinished);
            }

            if(_onlineDevice == null)
            {
                GetOnlineService();
            }

            if (_asyncservice != null)
            {
                IFdtService fdtservice = _asyncservice.CreateService((UInt32)CANConstants.CAN_TYPE, _uiNetworkID, guidInvokeId, FdtServiceTypes.FDT_SRVTYPE_DIAGNOSIS, EmcySubscriber, EmcyReader, EmcyCallback);
                fdtservice.FieldbusService = canService;
                _asyncservice.SendAsyncService(_onlineDevice, fdtservice);
            }
        }

        /// <summary>
        /// Request layout: service type, node id, transmit id, receive id, command, fill byte,
        /// index, subindex, fill byte, total size, offset, then a packet size byte. Only SDOWRITE
        /// carries data; because the chunk is taken at uiPacketOffset, each re-send of the same
        /// object sends the next chunk.
        /// </summary>
        public void SdoWriter(IDataNodeWriter writer, IFdtService fdtservice)
        {
            CANopenSDOService sdoService = fdtservice.FieldbusService as CANopenSDOService;
            if (sdoService != null)
            {
                writer.Write(sdoService.byServiceType);
                writer.Write(sdoService.byNodeId);
                writer.Write(sdoService.uiSdoTransmitId);
                writer.Write(sdoService.uiSdoReceiveId);
                writer.Write((byte)sdoService.sdoCommand);
                writer.AlignWithFillByte(0x00);
                writer.Write(sdoService.uiIndex);
                writer.Write(sdoService.bySubIndex);
                writer.AlignWithFillByte(0x00);
                writer.Write(sdoService.uiCompleteDataSize);
                writer.Write(sdoService.uiPacketOffset);
                if (sdoService.sdoCommand == CANopenSdoCommands.SDOWRITE)
                {
                    writer.Write(sdoService.byPacketSize);
                    if (sdoService.byPacketSize > 0)
                    {
                        byte[] data = new byte[sdoService.byPacketSize];
                        // Example: 600-byte write, second packet offset 255 and size 255 copies
                        // bytes 255 to 509.
                        Buffer.BlockCopy(sdoService.byData, sdoService.uiPacketOffset, data, 0, sdoService.byPacketSize);
                        writer.Write(data);
                    }
                }
                else
                {
                    writer.Write((byte)0);
                }
            }
        }

        /// <summary>
        /// Parses the reply in the writer's layout, skipping the two fill bytes. Returns false only
        /// after it has re-sent the same service for the next segment; otherwise returns true. Any
        /// exception marks the request as SDOERROR with total size 0.
        /// </summary>
        public bool SdoReader(IServiceTagReader reader, IFdtService fdtservice)
        {
            CANopenSDOService sdoService = fdtservice.FieldbusService as CANopenSDOService;
            try
            {
                if(sdoService == null)
                {
                    return true;
                }
                CANopenSdoCommands sdoCommand = (CANopenSdoCommands)reader.ReadByte();
                reader.ReadByte();
                sdoService.uiIndex = reader.ReadUShort();
                sdoService.bySubIndex = reader.ReadByte();
                reader.ReadByte();
                UInt32 uiCompleteData = reader.ReadUShort();
                UInt16 uiOffset = reader.ReadUShort();
                Byte byPacketSize = reader.ReadByte();
                byte[] data = reader.ReadBytes();
                if (sdoCommand == CANopenSdoCommands.SDOREADRESPONSE)
                {
                    // Offset 0 starts a transfer, so a buffer of the announced total size is
                    // allocated.
                    if (uiOffset == 0)
                    {
                        //New Buffer needed
                        sdoService.byData = new byte[uiCompleteData];
                    }
                    // A packet that would run past the buffer end is not copied.
                    if (sdoService.byData.Length >= uiOffset + byPacketSize)
                    {
                        Buffer.BlockCopy(data, 0, sdoService.byData, uiOffset, byPacketSize);
                    }
                    // Example: total 600, packets of 255, 255 and 90 at offsets 0, 255 and 510;
                    // after the third, 600 is not greater than 600 and the read finishes.
                    if (uiCompleteData > uiOffset + byPacketSize)
                    {
                        //Continuous Reception of Data
                        sdoService.uiPacketOffset += byPacketSize;
                        _asyncservice.SendAsyncService(_onlineDevice, fdtservice);
                        return false;
                    }
                }
                else if (sdoCommand == CANopenSdoCommands.SDOWRITERESPONSE)
                {
                    // More data remains, so the offset advances by the size just sent and the next
                    // size is the remainder capped at 255. Example: 600 bytes go out as 255, 255,
                    // 90.
                    if (sdoService.uiPacketOffset + sdoService.byPacketSize < sdoService.uiCompleteDataSize)
                    {
                        sdoService.uiPacketOffset += sdoService.byPacketSize;
                        UInt16 uiLeftOverSize = (UInt16)(sdoService.uiCompleteDataSize - sdoService.uiPacketOffset);
                        if (uiLeftOverSize > 255)
                        {
                            uiLeftOverSize = 255;
                        }
                        sdoService.byPacketSize = (Byte)uiLeftOverSize;
                        _asyncservice.SendAsyncService(_onlineDevice, fdtservice);
                        return false;
                    }
                }
                else if(sdoCommand == CANopenSdoCommands.SDOERROR)
                {
                    // On error the payload is stored in a fresh buffer of the reported size,
                    // whatever the offset.
                    sdoService.byData = new byte[uiCompleteData];
                    if (sdoService.byData.Length >= uiOffset + byPacketSize)
                    {
                        Buffer.BlockCopy(data, 0, sdoService.byData, uiOffset, byPacketSize);
                    }
                }
                // The total size and command from the device are stored so the end callback can
                // tell a read response, write response or error apart.
                sdoService.uiCompleteDataSize = (ushort)uiCompleteData;
                sdoService.sdoCommand = sdoCommand;
                return true;
            }
            catch
            {
                if(sdoService != null)
                {
                    sdoService.uiCompleteDataSize = 0;
                    sdoService.sdoCommand = CANopenSdoCommands.SDOERROR;
                }
            }
            return true;
        }

        /// <summary>
        /// Sends an abort for the given index and subindex with no data. Returns true if the
        /// request was handed to the async service, false if there is none; the callback is passed
        /// through unchanged, with no default.
        /// </summary>
        public bool CANopenSdoAbort(Byte byNodeId, Guid guidInvokeId, UInt16 uiSdoTransmitId, UInt16 uiSdoReceiveId, UInt16 uiIndex, Byte bySubIndex, AsyncCallback ServiceEndCallback)
        {
            CANopenSDOService canService = new CANopenSDOService();
            canService.byNodeId = byNodeId;
            canService.uiSdoTransmitId = uiSdoTransmitId;
            canService.uiSdoReceiveId = uiSdoReceiveId;
            canService.sdoCommand = CANopenSdoCommands.SDOABORT;
            canService.uiIndex = uiIndex;
            canService.bySubIndex = bySubIndex;
            canService.uiCompleteDataSize = 0;
            canService.uiPacketOffset = 0;
            canService.byPacketSize = 0;
            if (_onlineDevice == null)
            {
                GetOnlineService();
            }

            if (_asyncservice != null)
            {
                IFdtService fdtservice = _asyncservice.CreateService((UInt32)CANConstants.CAN_TYPE, _uiNetworkID, guidInvokeId, FdtServiceTypes.FDT_SRVTYPE_DIAGNOSIS, SdoWriter, SdoReader, ServiceEndCallback);
                fdtservice.FieldbusService = canService;
                _asyncservice.SendAsyncService(_onlineDevice, fdtservice);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Throws ArgumentException for empty data. The array itself is stored and later read chunk
        /// by chunk by SdoWriter. Returns true when sent, false without an async service.
        /// </summary>
        public bool CANopenSdoWrite(Byte byNodeId, Guid guidInvokeId, UInt16 uiSdoTransmitId, UInt16 uiSdoReceiveId, UInt16 uiIndex,Byte bySubIndex, Byte[] byData, AsyncCallback ServiceEndCallback)
        {
            if (byData.Length == 0)
            {
                throw new System.ArgumentException("Length", Strings.ErrorSdoWriteWithZeroBytes);
            }
            CANopenSDOService canService = new CANopenSDOService();
            canService.byNodeId = byNodeId;
            canService.uiSdoTransmitId = uiSdoTransmitId;
            canService.uiSdoReceiveId = uiSdoReceiveId;
            canService.sdoCommand = CANopenSdoCommands.SDOWRITE;
            canService.uiIndex = uiIndex;
            canService.bySubIndex = bySubIndex;
            canService.uiCompleteDataSize = (UInt16)byData.Length;
            canService.uiPacketOffset = 0;
            // Example: 100 bytes go in a single packet of 100; 600 bytes start with a packet of
            // 255.
            if (byData.Length < 255)
            {
                canService.byPacketSize = (Byte)byData.Length;
            }
            else
            {
                canService.byPacketSize = 255;
            }
            canService.byData = byData;
            if (_onlineDevice == null)
            {
                GetOnlineService();
            }

            if (_asyncservice != null)
            {
                IFdtService fdtservice = _asyncservice.CreateService((UInt32)CANConstants.CAN_TYPE, _uiNetworkID, guidInvokeId, FdtServiceTypes.FDT_SRVTYPE_DIAGNOSIS, SdoWriter, SdoReader, ServiceEndCallback);
                fdtservice.FieldbusService = canService;
                _asyncservice.SendAsyncService(_onlineDevice, fdtservice);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends a read request with zero sizes and no data; the value arrives through SdoReader,
        /// which fills byData segment by segment. Returns true when sent, false without an async
        /// service.
        /// </summary>
        public bool CANopenSdoRead(Byte byNodeId, Guid guidInvokeId, UInt16 uiSdoTransmitId, UInt16 uiSdoReceiveId, UInt16 uiIndex,Byte bySubIndex, AsyncCallback ServiceEndCallback)
        {
            CANopenSDOService canService = new CANopenSDOService();
            canService.byNodeId = byNodeId;
            canService.uiSdoTransmitId = uiSdoTransmitId;
            canService.uiSdoReceiveId = uiSdoReceiveId;
            canService.sdoCommand = CANopenSdoCommands.SDOREAD;
            canService.uiIndex = uiIndex;
            canService.bySubIndex = bySubIndex;
            canService.uiCompleteDataSize = 0;
            canService.uiPacketOffset = 0;
            canService.byPacketSize = 0;

            if (_onlineDevice == null)
            {
                GetOnlineService();
            }

            if (_asyncservice != null)
            {
                IFdtService fdtservice = _asyncservice.CreateService((UInt32)CANConstants.CAN_TYPE, _uiNetworkID, guidInvokeId, FdtServiceTypes.FDT_SRVTYPE_DIAGNOSIS, SdoWriter, SdoReader, ServiceEndCallback);
                fdtservice.FieldbusService = canService;
                _asyncservice.SendAsyncService(_onlineDevice, fdtservice);
                return true;
            }
            return false;
        }
    }
}
