/*
 * Raw slave memory reads and writes and station-alias assignment through the EtherCAT master, each
 * done as a blocking request and reply. A public method resolves the master and the slave address,
 * either directly or through GetSlaveData, and fills a request object. It then registers the
 * service in _liPendingServices and passes it to SendETCService with three helpers: a writer that
 * serializes the request, a reader that parses the reply into the same object, and a finish
 * callback that removes the service from that list. WaitService pumps the UI message loop until
 * that removal happens or the timeout passes, and the caller then copies results out of the
 * request object. The service is closed afterwards only when no online device was supplied.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Gateway.OnlineCommand;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorEthercat;

namespace PELTELOR.ElreVia.Ethercat
{
	public partial class EthercatService : IEtherCATServices
	{
		/// <summary>
		/// Request and reply state for one memory read: ReadMemoryWriter sends the first four
		/// properties, and ReadMemoryReader fills Done, WorkingCounter and Data.
		/// </summary>
		internal class ETCReadMemory
		{
			internal bool AutoIncrementAddress { get; set; }
			internal bool Broadcast { get; set; }
			internal ushort MemOffset { get; set; }
			internal short Size { get; set; }
			internal bool Done { get; set; }
			internal ushort WorkingCounter { get; set; }
			internal byte[] Data { get; set; }
		}
		
		/// <summary>
		/// Looks up the slave's master and both addresses. With bUseAutoincrementAddress the
		/// auto-increment address is used, otherwise the physical one, and the same flag also goes
		/// into the request. Without a master it returns false with a zero counter and null data,
		/// and nothing is sent.
		/// </summary>
		public bool ReadMemory(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, bool bUseAutoincrementAddress, bool bUseBroadCast, ushort usMemOffset, int iSize, out ushort usWorkingCounter, out byte[] byData)
		{
			Debug.Assert(slaveDevice != null);

			ushort usPhysicalSlaveAddress, usAutoIncrementAddress;
			IMetaObject masterObject = GetSlaveData(slaveDevice, out usPhysicalSlaveAddress, out usAutoIncrementAddress);
			if (masterObject != null)
			{
				return ReadMemory(onlineDevice, masterObject.ObjectGuid, (bUseAutoincrementAddress) ? usAutoIncrementAddress : usPhysicalSlaveAddress, bUseAutoincrementAddress, bUseBroadCast, usMemOffset, iSize, out usWorkingCounter, out byData);
			}
			else
			{
				usWorkingCounter = 0;
				byData = null;
				return false;
			}
		}

		/// <summary>
		/// Returns true only when the reply arrives within one second; byData is then a new array
		/// holding the first iSize bytes of the reply data.
		/// </summary>
		public bool ReadMemory(IOnlineDevice onlineDevice, Guid masterGuid, ushort usAddress, bool bUseAutoincrementAddress, bool bUseBroadCast, ushort usMemOffset, int iSize, out ushort usWorkingCounter, out byte[] byData)
		{
			byData = null;
			usWorkingCounter = 0;
			IETCServices etcService = GetService(masterGuid);

			etcService.MasterGuid = masterGuid;
			etcService.SlaveAddress = usAddress;

			// Only the built-in ETCServices type takes an online device; a customized service from
			// GetService is used as it is.
			if ((etcService is ETCServices) && (onlineDevice != null))
			{
				(etcService as ETCServices).OnlineDevice = onlineDevice;
			}

			ETCReadMemory request = new ETCReadMemory();
			request.AutoIncrementAddress = bUseAutoincrementAddress;
			request.Broadcast = bUseBroadCast;
			request.MemOffset = usMemOffset;
			// iSize is stored as a 16-bit value, and ReadMemoryWriter sends it reinterpreted as an
			// unsigned 16-bit field.
			request.Size = (short)iSize;

			// Must be in the list before sending so WaitService treats it as pending; the finish
			// callback or the Remove below takes it out, and removing an absent entry does
			// nothing.
			_liPendingServices.Add(etcService);
			bool bRet = false;
			if (etcService.SendETCService(ETCOnlineServiceType.ReadMemory, request, ReadMemoryWriter, ReadMemoryReader, ReadMemoryServiceFinished))
			{
				// The timeout is one second here, against the 30-second default used by the CoE
				// and file services.
				if (WaitService(etcService, 1))
				{
					byData = new byte[iSize];
					Array.Copy(request.Data, byData, iSize);
					usWorkingCounter = request.WorkingCounter;
					bRet = true;
				}
			}

			// Also covers a failed send or a timeout, where the entry may still be in the list.
			_liPendingServices.Remove(etcService);

			// A caller-supplied online device leaves the service open; otherwise it is closed
			// here.
			if (onlineDevice == null)
			{
				etcService.CloseService();
			}

			return bRet;
		}

		private void ReadMemoryWriter(IDataNodeWriter writer, IETCOnlineService etcService)
		{
			ETCReadMemory service = etcService.Service as ETCReadMemory;
			if (service != null)
			{
				// Request layout: auto-increment flag byte, broadcast flag byte, then the memory
				// offset and size as 16-bit values.
				writer.Write((byte)(service.AutoIncrementAddress ? 1 : 0));	// autoincrement address
				writer.Write((byte)(service.Broadcast ? 1 : 0));			// broadcast
				writer.Write(service.MemOffset);
				writer.Write((ushort)(service.Size));
			}
		}

		private bool ReadMemoryReader(IServiceTagReader reader, IETCOnlineService etcService)
		{
			ETCReadMemory service = etcService.Service as ETCReadMemory;
			if (service != null)
			{
				// Reply layout: done flag byte, one unused byte, the working counter, then the
				// data bytes; the return value is the done flag.
				service.Done = (reader.ReadByte() != 0);
				reader.ReadByte();	// dummy
				service.WorkingCounter = reader.ReadUShort();
				service.Data = reader.ReadBytes();
				return service.Done;
			}

			return false;
		}

		public void ReadMemoryServiceFinished(IAsyncResult result)
		{
			// Removes the owning IETCServices, because that is the object the caller registered
			// and WaitService polls for.
			IETCOnlineService etcService = result?.AsyncState as IETCOnlineService;

			if (etcService != null)
			{
				_liPendingServices.Remove(etcService.EtcService);
			}
		}

		#region Write

		/// <summary>
		/// Same shape as ETCReadMemory, but here Data carries the bytes to write, and only Done and
		/// WorkingCounter are filled from the reply.
		/// </summary>
		internal class ETCWriteMemory
		{
			internal bool AutoIncrementAddress { get; set; }
			internal bool Broadcast { get; set; }
			internal ushort MemOffset { get; set; }
			internal short Size { get; set; }
			internal bool Done { get; set; }
			internal ushort WorkingCounter { get; set; }
			internal byte[] Data { get; set; }
		}

		/// <summary>
		/// Resolves master and address like the ReadMemory overload above; without a master it
		/// returns false with a zero working counter.
		/// </summary>
		public bool WriteMemory(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, bool bUseAutoincrementAddress, bool bUseBroadCast, ushort usMemOffset, byte[] byData, out ushort usWorkingCounter)
		{
			Debug.Assert(slaveDevice != null);

			ushort usPhysicalSlaveAddress, usAutoIncrementAddress;
			IMetaObject masterObject = GetSlaveData(slaveDevice, out usPhysicalSlaveAddress, out usAutoIncrementAddress);
			if (masterObject != null)
			{
				return WriteMemory(onlineDevice, masterObject.ObjectGuid, (bUseAutoincrementAddress) ? usAutoIncrementAddress : usPhysicalSlaveAddress, bUseAutoincrementAddress, bUseBroadCast, usMemOffset, byData, out usWorkingCounter);
			}
			else
			{
				usWorkingCounter = 0;
				byData = null;
				return false;
			}
		}

		public bool WriteMemory(IOnlineDevice onlineDevice, Guid masterGuid, ushort usAddress, bool bUseAutoincrementAddress, bool bUseBroadCast, ushort usMemOffset, byte[] byData, out ushort usWorkingCounter)
		{
			usWorkingCounter = 0;
			IETCServices etcService = GetService(masterGuid);

			etcService.MasterGuid = masterGuid;
			etcService.SlaveAddress = usAddress;

			if ((etcService is ETCServices) && (onlineDevice != null))
			{
				(etcService as ETCServices).OnlineDevice = onlineDevice;
			}

			ETCWriteMemory request = new ETCWriteMemory();
			request.AutoIncrementAddress = bUseAutoincrementAddress;
			request.Broadcast = bUseBroadCast;
			request.MemOffset = usMemOffset;
			// The payload is capped at 256 bytes and only that many are copied; for example, a
			// 300-byte array sends bytes 0 to 255 and drops the rest.
			request.Size = (short)(byData.Length);
			if (request.Size > 256)
			{
				request.Size = 256; // maximum size for communication 
			}
			request.Data = new byte[request.Size];
			Array.Copy(byData, request.Data, request.Size);

			_liPendingServices.Add(etcService);
			bool bRet = false;
			if (etcService.SendETCService(ETCOnlineServiceType.WriteMemory, request, WriteMemoryWriter, WriteMemoryReader, WriteMemoryServiceFinished))
			{
				// Success means a reply within one second; the working counter is taken from that
				// reply.
				if (WaitService(etcService, 1))
				{
					usWorkingCounter = request.WorkingCounter;
					bRet = true;

				}
			}

			_liPendingServices.Remove(etcService);
			if (onlineDevice == null)
			{
				etcService.CloseService();
			}

			return bRet;
		}

		private void WriteMemoryWriter(IDataNodeWriter writer, IETCOnlineService etcService)
		{
			ETCWriteMemory service = etcService.Service as ETCWriteMemory;
			if (service != null)
			{
				writer.Write((byte)(service.AutoIncrementAddress ? 1 : 0));	// autoincrement address
				writer.Write((byte)(service.Broadcast ? 1 : 0));			// broadcast
				writer.Write(service.MemOffset);
				writer.Write((ushort)(service.Size));
				// Same header as the read request, followed by the payload itself.
				writer.Write(service.Data);
			}
		}

		private bool WriteMemoryReader(IServiceTagReader reader, IETCOnlineService etcService)
		{
			ETCWriteMemory service = etcService.Service as ETCWriteMemory;
			if (service != null)
			{
				service.Done = (reader.ReadByte() != 0);
				reader.ReadByte();	// dummy
				service.WorkingCounter = reader.ReadUShort();
				return service.Done;
			}

			return false;
		}

		public void WriteMemoryServiceFinished(IAsyncResult result)
		{
			IETCOnlineService etcService = result?.AsyncState as IETCOnlineService;

			if (etcService != null)
			{
				_liPendingServices.Remove(etcService.EtcService);
			}
		}

		#endregion

		#region SendAliasAddressService

		/// <summary>
		/// Sets the station alias of one slave, passing the slave GUID along with master and
		/// address. It waits up to 15 seconds and returns true if the finish callback ran in time;
		/// the reply content is not checked.
		/// </summary>
		public bool SendAliasAddressService(IOnlineDevice onlineDevice, Guid masterGuid, Guid slaveGuid, ushort usAddress, bool bUseAutoincrementAddress, ushort usStationAlias)
		{
			IETCServices etcService = GetService(masterGuid);

			etcService.MasterGuid = masterGuid;
			etcService.SlaveAddress = usAddress;
			etcService.SlaveGuid = slaveGuid;

			if ((etcService is ETCServices) && (onlineDevice != null))
			{
				(etcService as ETCServices).OnlineDevice = onlineDevice;
			}

			ETCAliasAddressCommand request = new ETCAliasAddressCommand(usStationAlias, bUseAutoincrementAddress);
			_liPendingServices.Add(etcService);
			bool bRet = false;
			if (etcService.SendETCService(ETCOnlineServiceType.AliasAddress, request, AliasAddressWriter, AliasAddressReader, AliasAddressServiceFinished))
			{
				if (WaitService(etcService, 15))
				{
					bRet = true;
				}
			}
			_liPendingServices.Remove(etcService);

			if (onlineDevice == null)
			{
				etcService.CloseService();
			}

			return bRet;
		}

		private void AliasAddressWriter(IDataNodeWriter writer, IETCOnlineService etcService)
		{
			ETCAliasAddressCommand service = etcService.Service as ETCAliasAddressCommand;
			if (service != null)
			{
				// Alias value first, then the auto-increment flag byte.
				writer.Write(service.AliasAddress);
				writer.Write((byte)(service.AutoIncrementAddress ? 1 : 0));   // autoincrement address
			}
		}

		private bool AliasAddressReader(IServiceTagReader reader, IETCOnlineService etcService)
		{
			// Accepts any reply without reading it.
			return true;
		}

		public void AliasAddressServiceFinished(IAsyncResult result)
		{
			IETCOnlineService etcService = result?.AsyncState as IETCOnlineService;

			if (etcService != null)
			{
				_liPendingServices.Remove(etcService.EtcService);
			}
		}

		#endregion
	}
}
