/*
 * Sends EtherCAT online services through the online device of the PLC that owns a given master,
 * then processes the tagged replies. SendETCService fills an ETCOnlineService with the master's
 * instance number and slave address, fetches the online device if none is held, and hands off to
 * SendAsyncService. SendAsyncService connects, picks the service opcode from the referenced
 * IoDrvEtherCAT library version, writes the request tags and starts asynchronous execution with
 * EtcCallback as completion. EtcCallback either schedules a timed re-send of the same service or
 * lets the reader callback decide when the exchange ends. CloseService releases the connection
 * using the same mode that SendAsyncService connected with.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Dialogs;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceEditorEthercat.Resources;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Commands;

namespace PELTELOR.ElreVia.Ethercat
{
   public class ETCServices : IETCServices
   {
      public Guid MasterGuid
      {
         get { return _masterGuid; }
         set { _masterGuid = value; }
      }

      public Guid SlaveGuid
      {
         get { return _slaveGuid; }
         set { _slaveGuid = value; }
      }

      public ushort SlaveAddress
      {
         get { return this._uiSlaveAddress; }
         set { this._uiSlaveAddress = value; }
      }

      public IOnlineDevice OnlineDevice
      {
         get { return _onlineDevice; }
         set { _onlineDevice = value; }
      }

      public EtherCATProgressCallback ProgressCallback
      {
         get { return _callback; }
         set { _callback = value; }
      }

      /// <summary>
      /// UTC time of the last send or reply activity; refreshed when a service is sent, on each
      /// opcode 10 reply and on each reply that does not stop the exchange.
      /// </summary>
      public DateTime StartTime
      {
         get { return _startTime; }
      }

      /// <summary>
      /// Advanced by one step on each opcode 10 reply and reset to Minimum once it has reached
      /// Maximum.
      /// </summary>
      internal ProgressBar ProgressBar
      {
         get { return _progress; }
         set { _progress = value; }
      }
      
      public ETCServices()
      {
      }
      
      /// <summary>
      /// Returns null when there is no primary project; otherwise asks the device manager for the
      /// PLC device that contains the master.
      /// </summary>
      private static IMetaObjectStub GetHost(Guid masterGuid)
      {
         IProject project = APEnvironment.Engine.Projects.PrimaryProject;
         if (project == null)
            return null;

         return APEnvironment.DeviceMgr.GetPlcDevice(project.Handle, masterGuid);
      }
      
      /// <summary>
      /// Any exception from GetOnlineDevice is swallowed and gives null. The error message is shown
      /// only when no host exists or its ObjectGuid is empty.
      /// </summary>
      internal static IOnlineDevice GetOnlineService(Guid masterGuid)
      {
         IMetaObjectStub host = GetHost(masterGuid);
         if (host != null && host.ObjectGuid != Guid.Empty)
         {
            IOnlineDevice online = null;
            try
            {
                online = APEnvironment.OnlineMgr.GetOnlineDevice(host.ObjectGuid);
            }
            catch
            {
            }
            return online;
         }
         else
            APEnvironment.MessageService.Error(Strings.No_Gateway, "No_Gateway");

         return null;
      }

      /// <summary>
      /// Undoes the connect made by SendAsyncService: SharedDisconnect with the same token if a
      /// shared connect was used, otherwise Disconnect. Errors are ignored, and the finally block
      /// clears the device so the next send fetches it again.
      /// </summary>
      public void CloseService()
      {
         try
         {
            if (_onlineDevice == null)
               return;

            if (this._bSharedConnect == true)
            {
               IOnlineDevice3 onlineDeviceEx = _onlineDevice as IOnlineDevice3;
               if (onlineDeviceEx != null)
                  onlineDeviceEx.SharedDisconnect(this._ConnectObject);
            }
            else
               _onlineDevice.Disconnect();
         }
         catch
         { }
         finally
         {
            _onlineDevice = null;
         }
      }

      /// <summary>
      /// Returns false when MasterGuid is empty or no host is found; otherwise returns the result
      /// of SendAsyncService.
      /// </summary>
      public bool SendETCService(ETCOnlineServiceType serviceType, object service, EtcWriterCallback writercallback, EtcReaderCallback readercallback, AsyncCallback ServiceEndCallback)
      {
         if (this.MasterGuid != Guid.Empty)
         {
            ETCOnlineService etcService = new ETCOnlineService(this);
            IMetaObjectStub master = ETCServices.GetHost(this.MasterGuid);
            if (master == null)
               return false;
            // Both reads use the host's project handle: the first reads the PLC host object
            // itself, the second the master device. CalcInstance then walks down from the host to
            // locate the master.
            IMetaObject slaveObject = APEnvironment.ObjectMgr.GetObjectToRead(master.ProjectHandle, master.ObjectGuid);
            IMetaObject masterObject = APEnvironment.ObjectMgr.GetObjectToRead(master.ProjectHandle, this.MasterGuid);
            etcService.ModuleInstance = CalcInstance(slaveObject.Object as IDeviceObject, masterObject.Object as IDeviceObject);
            etcService.SlaveAddress = this.SlaveAddress;
            etcService.ServiceType = serviceType;
            etcService.Service = service;
            etcService.WriterCallback = writercallback;
            etcService.ReaderCallback = readercallback;
            etcService.ServiceEndCallback = ServiceEndCallback;

            // Keeps an existing online device so repeated sends reuse one connection.
            if (_onlineDevice == null)
               _onlineDevice = GetOnlineService(this.MasterGuid);

            _startTime = DateTime.UtcNow;
            return SendAsyncService(etcService);
         }

         return false;
      }
      /// <summary>
      /// The send result is ignored and no end callback is given, so the exchange ends silently
      /// once the reader accepts the answer.
      /// </summary>
      internal void SendOpModeService(ETCopModeCommand opmode)
      {
         SendETCService(ETCOnlineServiceType.OpModeCommand, opmode, new EtcWriterCallback(OpModeWriter), new EtcReaderCallback(OpModeReader), null);
      }

      /// <summary>
      /// The mode goes into the Write data tag as a single byte.
      /// </summary>
      private void OpModeWriter(IDataNodeWriter writer, IETCOnlineService etcService)
      {
         ETCopModeCommand op = etcService.Service as ETCopModeCommand;
         if (op != null)
            writer.Write((byte)op.OpMode);
      }

      /// <summary>
      /// Always returns true, so the first Answer tag with a matching reference guid ends the
      /// exchange.
      /// </summary>
      private bool OpModeReader(IServiceTagReader reader, IETCOnlineService etcService)
      {
         return true;
      }

      /// <summary>
      /// Returns true only when the device ends up connected and the request has been started;
      /// connection failures show a message instead of throwing.
      /// </summary>
      public bool SendAsyncService(IETCOnlineService etcservice)
      {
         try
         {
            if (_onlineDevice != null)
            {
               // A shared connect with this instance's token is tried first. If the device lacks
               // IOnlineDevice3 or is still not connected, a plain Connect follows.
               if (!_onlineDevice.IsConnected)
               {
                  IOnlineDevice3 onlineDeviceEx = _onlineDevice as IOnlineDevice3;
                  if (onlineDeviceEx != null)
                  {
                     onlineDeviceEx.SharedConnect(this._ConnectObject);
                     this._bSharedConnect = true;
                  }
               }
               if (!_onlineDevice.IsConnected)
                  _onlineDevice.Connect();
            }
         }
         catch (Exception e)
         {
            APEnvironment.MessageService.Error(e.Message, "AsyncServiceException");
         }

         if (_onlineDevice != null)
         {
            if (_onlineDevice.IsConnected)
            {
               // Starts with the guid opcode and falls back to Message only for older library
               // versions found below.
               ushort serviceID = (ushort)ETCServiceOpCode.guid;
               IProject project = APEnvironment.Engine.Projects.PrimaryProject;
               if (project != null)
               {
                  int prjHandle = project.Handle;
                  IMetaObjectStub master = ETCServices.GetHost(this.MasterGuid);
                  if (master != null)
                  {
                     IMetaObject slaveObject = APEnvironment.ObjectMgr.GetObjectToRead(prjHandle, master.ObjectGuid);
                     if (slaveObject != null && slaveObject.Object is IDeviceObject2)
                     {
                        IDriverInfo5 driverInfo = (slaveObject.Object as IDeviceObject2).DriverInfo as IDriverInfo5;
                        if (driverInfo != null)
                        {
                           IEnumerable<string> references = APEnvironment.LibraryLoader.GetReferencedLibraries(prjHandle, driverInfo.IoApplication, null, null, false);
                           foreach (string libName in references)
                              if (libName.ToUpperInvariant().Contains("IODRVETHERCAT,"))
                              {
                                 string company;
                                 string version;
                                 string language;
                                 APEnvironment.LibraryLoader.ParseDisplayName(libName, out company, out version, out language);
                                 Version loadedVersion = new Version(version);
                                 Version minVersion = new Version(3, 4, 2, 0);
                                 Version minVersionOld = new Version(0, 34, 2, 0);
                                 if (loadedVersion.Major > 0 && loadedVersion < minVersion || loadedVersion < minVersionOld)
                                    serviceID = (ushort)ETCServiceOpCode.Message;
                              }
                        }
                     }
                  }
               }
               // Request layout: a Recipient complex tag holding a Slave data tag with instance,
               // slave address, reference guid bytes and service type. An optional Write data tag
               // follows with the payload from the writer callback.
               ITaggedServiceWriter service = _onlineDevice.CreateService((long)serviceID, (int)ETCServiceOperation.Read);
               IComplexNodeWriter writer = service.AddComplexTag((ushort)ETCOnlineServiceTag.Recipient);
               IDataNodeWriter node = writer.AddDataTag((ushort)ETCRequestServiceTag.Slave);
               node.Write(etcservice.ModuleInstance);
               node.Write(etcservice.SlaveAddress);
               node.Write(etcservice.ReferenceNumber.ToByteArray());
               node.Write((byte)etcservice.ServiceType);
               // Pads the data tag with zero bytes so the next tag starts aligned.
               node.AlignWithFillByte(0x00);
               if (etcservice.WriterCallback != null)
               {
                  node = writer.AddDataTag((ushort)ETCServiceOperationTag.Write);
                  etcservice.WriterCallback(node, etcservice);
                  node.AlignWithFillByte(0x00);
               }
               // The service object travels as the async state, so EtcCallback and a later re-send
               // get the same reference guid. A request that completes synchronously is processed
               // here at once.
               IAsyncResult asyncresult = _onlineDevice.BeginExecuteService(service as IServiceWriter, new AsyncCallback(EtcCallback), etcservice);
               if (asyncresult.CompletedSynchronously)
                  EtcCallback(asyncresult);

               return true;
            }
         }
         return false;
      }

      private void EtcCallback(IAsyncResult result)
      {
         // Nothing is processed once CloseService has cleared the device.
         if (_onlineDevice == null)
            return;
         IServiceReader response = null;
         ETCOnlineService etcservice = result.AsyncState as ETCOnlineService;
         try
         {
            // A failed end call leaves response null, which only refreshes _startTime and never
            // calls the end callback.
            response = _onlineDevice.EndExecuteService(result);
         }
         catch
         {}

         bool bStop = false;
         if (response != null)
         {
            // The reference guid is remembered across tags, so an Answer is accepted only after a
            // guid tag in the same reply matches ReferenceNumber.
            Guid refGuid = Guid.Empty;
            foreach (IServiceTagReader reader in response)
            {
               if (reader.IsDataTag && reader.TagId == (uint)ETCServiceTag.OpCode)
               {
                  ushort opcode = reader.ReadUShort();
                  // For SDO read or write opcodes the end callback gets null, but parsing
                  // continues, so it may be called again later with the result.
                  if (opcode == (ushort)ETCOnlineServiceType.ReadingSDO || opcode == (ushort)ETCOnlineServiceType.WritingSDO)
                  {
                     if (etcservice.ServiceEndCallback != null)
                        etcservice.ServiceEndCallback(null);
                  }
                  // Opcode 10 advances the progress bar and callback, schedules a re-send of the
                  // same service after 10 ms, and returns without calling the end callback.
                  if (opcode == 10)
                  {
                     if (this._progress != null)
                     {
                        if (this._progress.Value < this._progress.Maximum)
                           this._progress.Value += 1;
                        else
                           this._progress.Value = this._progress.Minimum;
                     }
                     if (this._callback != null)
                        this._callback(0);

                     // A Windows Forms timer raises Tick on the thread running the message loop;
                     // the handler stops it after the first tick, so it fires once.
                     Timer resentTimer = new Timer();
                     resentTimer.Interval = 10;
                     resentTimer.Tick += new EventHandler(resentTimer_Tick);
                     resentTimer.Tag = etcservice;
                     resentTimer.Start();
                     _startTime = DateTime.UtcNow;
                     return;
                  }
               }
               // response überprüfen
               if (!reader.IsDataTag && reader.TagId == (uint)ETCOnlineServiceTag.Recipient)
               {
                  foreach (IServiceTagReader sub in reader)
                  {
                     if (sub.IsDataTag)
                        switch (sub.TagId)
                        {
                           case (uint)ETCRequestServiceTag.guid:
                              byte[] b = sub.ReadBytes();
                              try
                              {
                                 refGuid = new Guid(b);
                              }
                              catch { }
                              break;
                           case (uint)ETCRequestServiceTag.Answer:
                              if (etcservice.ReaderCallback != null && etcservice.ReferenceNumber == refGuid)
                                 bStop = etcservice.ReaderCallback(sub, etcservice);
                              break;
                        }
                  }
               }
               // Stops scanning further tags once the reader callback has reported completion.
               if (bStop)
                  break;
            }
         }
         if (!bStop)
            _startTime = DateTime.UtcNow;
         if (bStop && etcservice.ServiceEndCallback != null)
            etcservice.ServiceEndCallback(result);
      }

      /// <summary>
      /// Re-sends only when the device is still present and connected; exceptions from the re-send
      /// are ignored.
      /// </summary>
      private void resentTimer_Tick(object sender, EventArgs e)
      {
         Timer resentTimer = sender as Timer;
         if (resentTimer != null)
         {
            resentTimer.Tick -= new EventHandler(resentTimer_Tick);
            resentTimer.Stop();
            ETCOnlineService etcservice = resentTimer.Tag as ETCOnlineService;
            if (etcservice != null && this._onlineDevice != null && this._onlineDevice.IsConnected)
               try
               {
                  SendAsyncService(etcservice);
               }
               catch {}
         }
      }
      
      /// <summary>
      /// Gives the zero-based position of the master among providers with the same TypeId, in
      /// depth-first order from the host. Example: two earlier providers of that type store 0 and
      /// then 1, so the master gets 1 + 1 = 2; with no earlier one the lookup is null and gives 0.
      /// A slot device is counted by the TypeId of its inner device.
      /// </summary>
      private uint CalcInstance(IDeviceObject host, IDeviceObject masterDevice)
      {
         Hashtable htInstanceCounter = new Hashtable();
         CalcInstance(host as IIoProvider, masterDevice.MetaObject.ObjectGuid, htInstanceCounter);
         uint instance = 0;
         object o;
         if (masterDevice is ISlotDeviceObject)
            o = htInstanceCounter[((masterDevice as ISlotDeviceObject).GetDeviceObject() as IIoProvider).TypeId];
         else
            o = htInstanceCounter[(masterDevice as IIoProvider).TypeId];
         if (o == null)
            instance = 0;
         else
            instance = (uint)o + 1;
         return instance;
      }
         
      /// <summary>
      /// Pre-order walk that returns true as soon as the master's ObjectGuid is reached, without
      /// counting the master itself. The true result propagates up through the loop so no later
      /// provider is counted.
      /// </summary>
      private bool CalcInstance(IIoProvider ioProvider, Guid masterObjectGuid, Hashtable htInstanceCounter)
      {
         if (ioProvider.GetMetaObject().ObjectGuid == masterObjectGuid)
            return true;
         uint instance;
         object i = htInstanceCounter[ioProvider.TypeId];
         if (i == null)
            instance = 0;
         else
            instance = (uint)i + 1;
         // Stores the boxed uint index of the latest provider of this type, which the callers
         // unbox with (uint).
         htInstanceCounter[ioProvider.TypeId] = instance;
         foreach (IIoProvider iop in ioProvider.Children)
            if (CalcInstance(iop, masterObjectGuid, htInstanceCounter))
               return true;
         return false;
      }
      #region private members
      /// <summary>
      /// Token passed to both SharedConnect and SharedDisconnect; the same instance must be used
      /// for both so the shared connection can be released.
      /// </summary>
      private object _ConnectObject = new Object();
      /// <summary>
      /// Set once SharedConnect has been called; CloseService uses it to choose between
      /// SharedDisconnect and Disconnect.
      /// </summary>
      private bool _bSharedConnect;
      private Guid _masterGuid = Guid.Empty;
      private Guid _slaveGuid = Guid.Empty;
      private ushort _uiSlaveAddress;
      private IOnlineDevice _onlineDevice;
      private ProgressBar _progress;
      private EtherCATProgressCallback _callback;
      private DateTime _startTime;
      #endregion
   }
}
