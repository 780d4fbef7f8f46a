/*
 * CoE SDO transfers, FoE file transfers, slave EEPROM upload and download, and operation-mode
 * commands for slaves behind an EtherCAT master, using the same blocking pattern as the
 * memory-access methods. Each public call takes either a slave device object, which GetSlaveData
 * resolves to master and physical address, or a master GUID plus address. It gets a service object
 * from GetService, adds it to _liPendingServices, sends a request object with a static writer and
 * reader, and polls WaitService until the finish callback removes it. Large payloads move in
 * chunks: the reader stores each reply in the request, advances its offset and re-sends the same
 * service, so one call spans many round trips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorEthercat;

namespace PELTELOR.ElreVia.Ethercat
{
	[TypeGuid("{E46FD68B-89C8-4350-A7E7-383AC32264C5}")]
	[SystemInterface("PELTELOR.ElreVia.DeviceEditorEthercat.IEtherCATServices")]
	public partial class EthercatService : IEtherCATServices2, IEtherCATCoEServices
	{
		/// <summary>
		/// Services whose calls are still waiting. Each public method adds its service before
		/// sending; a finish callback removes it, which ends the WaitService loop, and the caller
		/// removes it again afterwards. Entries are matched by reference to the IETCServices
		/// instance.
		/// </summary>
		private List<IETCServices> _liPendingServices = new List<IETCServices>();

        #region CoE Writer / Reader / Service Finish

		/// <summary>
		/// Gives each call its own service object. The project's device for masterGuid is looked
		/// up, and if its device description yields a 'customized-etcservices' class instance, that
		/// instance is used; otherwise a new ETCServices is built. An OnlineSettingsException is
		/// reported through the message service and also falls back to ETCServices.
		/// </summary>
		internal IETCServices GetService(Guid masterGuid)
		{
			IDeviceObject deviceObject = null;

            // The lookup is always in the primary project; if the master is not found there,
            // deviceObject stays null and is passed on as null.
            IMetaObjectStub masterObject = APEnvironment.DeviceMgr.GetPlcDevice(APEnvironment.Engine.Projects.PrimaryProject.Handle, masterGuid);
            if (masterObject != null)
            {
                deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(masterObject.ProjectHandle, masterObject.ObjectGuid)?.Object as IDeviceObject;
            }

            try
			{
                object obj = OnlineSettings.CreateCustomClassInstance("customized-etcservices", deviceObject);
                if (obj != null)
				{
					return obj as IETCServices;
				}
				else
				{
					return new ETCServices();
				}
			}
			catch (OnlineSettingsException oe)
			{
				APEnvironment.MessageService.Error("Created standard etc service because of error in device description '" + oe.m_dev.DeviceInfo.Name + "':\n" + oe.Message, "SafetyParameterOnlineException");
				return new ETCServices();
			}
		}

		/// <summary>
		/// Serializes one CoE request: command byte, zero byte, index, subindex, zero byte,
		/// complete size and current offset. A write then adds the packet size and the slice of
		/// byData that starts at uiPacketOffset, so the same request object yields successive
		/// chunks as CoeReader advances the offset. Every other command ends with a single zero
		/// byte.
		/// </summary>
		internal static void CoeWriter(IDataNodeWriter writer, IETCOnlineService etcService)
		{
			ETCCoERequestResponse request = etcService.Service as ETCCoERequestResponse;

			if (request != null)
			{
					writer.Write((byte)request.bySDOCommand);
					writer.Write((byte)0);
					writer.Write(request.uiIndex);
					writer.Write(request.bySubIndex);
					writer.Write((byte)0);
					writer.Write(request.uiCompleteDataSize);
					writer.Write(request.uiPacketOffset);
					if (request.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE)
					{
						writer.Write(request.byPacketSize);
						if (request.byPacketSize > 0)
						{
							byte[] data = new byte[request.byPacketSize];
							Buffer.BlockCopy(request.byData, (int)request.uiPacketOffset, data, 0, (int)request.byPacketSize);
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
		/// Parses a CoE reply into the request and drives chunking. It returns false after
		/// re-sending the service for the next chunk, and true when the transfer has finished or
		/// failed; any exception turns the request into SDOERROR with size zero.
		/// </summary>
		internal static bool CoeReader(IServiceTagReader reader, IETCOnlineService etcService)
		{
			ETCCoERequestResponse request = etcService.Service as ETCCoERequestResponse;

			try
			{
				if (request != null)
				{
					ETCCoERequestResponse.ETCCoESDOCommands cmd = (ETCCoERequestResponse.ETCCoESDOCommands)reader.ReadByte();
					reader.ReadByte();
					request.uiIndex = reader.ReadUShort();
					request.bySubIndex = reader.ReadByte();
					reader.ReadByte();
					uint uiCompleteDataSize = reader.ReadUShort();
					ushort uiPacketOffset = reader.ReadUShort();
					byte byPacketSize = reader.ReadByte();
					byte[] data = reader.ReadBytes();


					if (cmd == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)
					{
						// A read reply at offset 0 starts a new transfer and sizes the result
						// buffer to the announced total; later chunks reuse that buffer.
						if (uiPacketOffset == 0)
						{	// allocate memory object
							request.byData = new byte[uiCompleteDataSize];
						}

						// A chunk that would run past the buffer is dropped instead of copied.
						if (request.byData.Length >= uiPacketOffset + byPacketSize)
						{
							Buffer.BlockCopy(data, 0, request.byData, uiPacketOffset, byPacketSize);
						}


						// Example: a 600-byte total with 255-byte chunks. After the chunk at 0 the
						// offset becomes 255 and the service is re-sent; after 255 it becomes 510;
						// the 90-byte chunk at 510 reaches 600, which ends the transfer. The
						// offset advanced is the request's own, not the one in the reply.
						if (uiCompleteDataSize > (uiPacketOffset + byPacketSize))
						{	// some data left
							request.uiPacketOffset = (ushort)(request.uiPacketOffset + byPacketSize);
							etcService.EtcService.SendAsyncService(etcService);
							return false;
						}
					}

					if (cmd == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITERESPONSE)
					{
						// For a write, the reply only confirms the last chunk, and the next chunk
						// size is what remains, capped at 255. With 600 bytes the chunks are 255
						// at 0, 255 at 255 and 90 at 510, after which 510+90 is not below 600 and
						// the call completes.
						if (request.uiPacketOffset + request.byPacketSize < request.uiCompleteDataSize)
						{
							request.uiPacketOffset += request.byPacketSize;
							ushort byPacketSizeNext = (ushort)(request.uiCompleteDataSize - request.uiPacketOffset);
							if (byPacketSizeNext > 255)
							{
								byPacketSizeNext = 255;
							}
							request.byPacketSize = (byte)byPacketSizeNext;
							etcService.EtcService.SendAsyncService(etcService);
							return false;
						}
					}

					// On an abort the reply data holds the abort code; CoESdoRead and CoESdoWrite
					// read the first four bytes of byData with BitConverter as uiAbortCode.
					if (cmd == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
					{
						request.byData = new byte[uiCompleteDataSize];
						if (request.byData.Length >= uiPacketOffset + byPacketSize)
						{
							Buffer.BlockCopy(data, 0, request.byData, uiPacketOffset, byPacketSize);
						}
					}

					// Reached only when the transfer is over; the stored final command tells the
					// caller whether it succeeded.
					request.uiCompleteDataSize = (ushort)uiCompleteDataSize;
					request.bySDOCommand = cmd;
				}
			}
			catch
			{
				request.uiCompleteDataSize = 0;
				request.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR;
			}

			return true;
		}

		/// <summary>
		/// Ends the wait for a CoE call by removing the owning service from the pending list;
		/// finished services whose request is not a CoE request are left alone.
		/// </summary>
		private void CoEServiceFinished(IAsyncResult result)
		{
			IETCOnlineService etcService = result.AsyncState as IETCOnlineService;

			if (etcService != null)
			{
				ETCCoERequestResponse request = etcService.Service as ETCCoERequestResponse;
				if (request != null)
				{
					_liPendingServices.Remove(etcService.EtcService);
				}
			}
		}




        #endregion


        #region CoE Accessmethods

        /// <summary>
        /// Finds the master of slaveDevice and the slave's addresses, returning null if there is no
        /// master or no address source. The first master connector that carries the auto-config
        /// parameter decides. If that value parses to a number with bit 0 set, both addresses are
        /// computed from the project; otherwise they come from the slave connectors' parameters.
        /// </summary>
        internal static IMetaObject GetSlaveData(IDeviceObject slaveDevice, out ushort usPhysicalSlaveAddress, out ushort usAutoIncrementAddress)
		{
			usPhysicalSlaveAddress = 0;
			usAutoIncrementAddress = 0;

			IMetaObject masterObject = ETCNotification.GetMaster(slaveDevice.MetaObject.ProjectHandle, slaveDevice.MetaObject.ObjectGuid);
			if (masterObject != null)
			{
				IDeviceObject masterDevice = masterObject.Object as IDeviceObject;
				foreach (IConnector connMaster in masterDevice.Connectors)
				{
					if (connMaster.HostParameterSet.Contains(ETCConstants.ETC_AUTOCONFIG))
					{
						bool bAutoConfig = false;
						IParameter autoconfigpara = connMaster.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG);
						string strAutoconfig = autoconfigpara.Value;
						if (!string.IsNullOrEmpty(strAutoconfig))
						{
							int iAutoconfig = -1;
							// A non-numeric value leaves iAutoconfig at 0, because TryParse sets
							// it on failure, and 0 counts as no auto-config.
							int.TryParse(strAutoconfig, out iAutoconfig);
							bAutoConfig = (iAutoconfig & 1) != 0;
						}

						if (bAutoConfig)
						{
							int iDeviceAddress, iAddress;
							iDeviceAddress = ETCHelper.CalculateAutoAddress(slaveDevice.MetaObject.ObjectGuid, masterObject.ProjectHandle, out iAddress);
							// The auto-increment address is the negated device address as a 16-bit
							// value; for example, 3 gives -3, stored as 0xFFFD.
							usAutoIncrementAddress = (ushort)((-1) * iDeviceAddress);
							usPhysicalSlaveAddress = (ushort)iAddress;
							return masterObject;
						}
						else
						{
							foreach (IConnector connector in slaveDevice.Connectors)
							{
								bool bFromCfg = false;

								// The first slave connector with a non-empty physical or
								// auto-increment parameter wins. An unparsable physical address
								// becomes 0, while an unparsable auto-increment address keeps its
								// previous value.
								if (connector.HostParameterSet.Contains(ETCConstants.ETC_PHYSADRPARAADR))
								{
									string strData = connector.HostParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR).Value;
									if (!string.IsNullOrEmpty(strData))
									{
										bFromCfg = true;
										ushort.TryParse(strData, out usPhysicalSlaveAddress);
									}
								}
								if (connector.HostParameterSet.Contains(ETCConstants.ETC_AUTOINCPARAADR))
								{
									string strData = connector.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOINCPARAADR).Value;
									if (!string.IsNullOrEmpty(strData))
									{
										bFromCfg = true;
										uint uiData;
										if (uint.TryParse(strData, out uiData))
										{
											usAutoIncrementAddress = (ushort)uiData;
										}
									}
								}
								// If no slave connector has either value, the search moves to the
								// next master connector and ends with null.
								if (bFromCfg)
								{
									return masterObject;
								}
							}
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Blocks the calling thread while pumping Windows messages, so replies and finish
		/// callbacks get processed, until service leaves _liPendingServices. uiTimeout is in
		/// seconds; for ETCServices the clock starts at its StartTime, otherwise at entry. On
		/// timeout it returns false and leaves the list entry for the caller to remove.
		/// </summary>
		internal bool WaitService(IETCServices service, uint uiTimeout = 30)
		{
			bool bRet = true;
			DateTime startTime = DateTime.UtcNow;
			// The body runs at least once, so messages are pumped and the timeout is checked even
			// when the service had already finished.
			do
			{
				System.Windows.Forms.Application.DoEvents();
				TimeSpan timeDiff;
				if (service is ETCServices)
				{
					timeDiff = (DateTime.UtcNow - (service as ETCServices).StartTime);
				}
				else
				{
					timeDiff = (DateTime.UtcNow - startTime);
				}
				
				if (timeDiff.TotalMilliseconds > (uiTimeout * 1000))
				{
					bRet = false;
					break;
				}
			} while (_liPendingServices.Contains(service));

			return bRet;
		}

		/// <summary>
		/// Form without an online device, so the service is closed after the call.
		/// </summary>
		public bool CoE_SdoRead(IDeviceObject slaveDevice, ushort usIndex, byte bySubIndex, out byte[] byData, out uint uiAbortCode)
		{
			return CoESdoRead(null, slaveDevice, usIndex, bySubIndex, out byData, out uiAbortCode);
		}

		/// <summary>
		/// Resolves the slave and always addresses it by its physical address; the auto-increment
		/// address is not used for CoE.
		/// </summary>
		public bool CoESdoRead(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, ushort usIndex, byte bySubIndex, out byte[] byData, out uint uiAbortCode)
		{
			Debug.Assert(slaveDevice != null);

			ushort usPhysicalSlaveAddress, usAutoIncrementAddress;
			IMetaObject masterObject = GetSlaveData(slaveDevice, out usPhysicalSlaveAddress, out usAutoIncrementAddress);
			if (masterObject != null)
			{
				return CoESdoRead(onlineDevice, masterObject.ObjectGuid, usPhysicalSlaveAddress, usIndex, bySubIndex, out byData, out uiAbortCode);
			}
			else
			{
				byData = null;
				uiAbortCode = 0;
				return false;
			}
		}

		public bool CoE_SdoRead(Guid masterGuid, ushort usPhysicalSlaveAddress, ushort usIndex, byte bySubIndex, out byte[] byData, out uint uiAbortCode)
		{
			return CoESdoRead(null, masterGuid, usPhysicalSlaveAddress, usIndex, bySubIndex, out byData, out uiAbortCode);
		}

		/// <summary>
		/// Reads one object dictionary entry, waiting up to 30 seconds. On success it returns true
		/// with the assembled data. On an SDO abort it returns false with uiAbortCode from the
		/// first four reply bytes, or 0 if there are fewer. On timeout it returns false with an
		/// empty array and code 0.
		/// </summary>
		public bool CoESdoRead(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, ushort usIndex, byte bySubIndex, out byte[] byData, out uint uiAbortCode)
		{
			bool bRet = false;
			uiAbortCode = 0;
			byData = new byte[0];
			IETCServices etcService = GetService(masterGuid);

			etcService.MasterGuid = masterGuid;
			etcService.SlaveAddress = usPhysicalSlaveAddress;
			ETCCoERequestResponse request = new ETCCoERequestResponse();
			request.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
			request.uiIndex = usIndex;
			request.bySubIndex = bySubIndex;

			if (onlineDevice != null && etcService is ETCServices)
			{
				(etcService as ETCServices).OnlineDevice = onlineDevice;
			}

			_liPendingServices.Add(etcService);

			// If the send itself fails, the entry is removed and the method returns at once
			// without closing the service.
			if (etcService.SendETCService(ETCOnlineServiceType.CoE, request, CoeWriter, CoeReader, CoEServiceFinished))
			{
				if (WaitService(etcService))
				{
					// A timeout skips this block, so bRet stays false and byData stays the empty
					// array.
					if (request.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
					{
						uiAbortCode = (request.byData != null && request.byData.Length >= 4) ? BitConverter.ToUInt32(request.byData, 0) : 0;
					}
					else
					{
						byData = request.byData;
						bRet = true;
					}
				}
			}
			else
			{
				_liPendingServices.Remove(etcService);
				return false;
			}

			if (onlineDevice == null)
			{
				etcService.CloseService();
			}

			return bRet;
		}

		public bool CoE_SdoWrite(IDeviceObject slaveDevice, ushort usIndex, byte bySubIndex, byte[] byData, out uint uiAbortCode)
		{
			return CoESdoWrite(null, slaveDevice, usIndex, bySubIndex, byData, out uiAbortCode);
		}

		public bool CoESdoWrite(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, ushort usIndex, byte bySubIndex, byte[] byData, out uint uiAbortCode)
		{
			Debug.Assert(slaveDevice != null);

			ushort usPhysicalSlaveAddress, usAutoIncrementAddress;
			IMetaObject masterObject = GetSlaveData(slaveDevice, out usPhysicalSlaveAddress, out usAutoIncrementAddress);
			if (masterObject != null)
			{
				return CoESdoWrite(onlineDevice, masterObject.ObjectGuid, usPhysicalSlaveAddress, usIndex, bySubIndex, byData, out uiAbortCode);
			}
			else
			{
				uiAbortCode = 0;
				return false;
			}
		}

		public bool CoE_SdoWrite(Guid masterGuid, ushort usPhysicalSlaveAddress, ushort usIndex, byte bySubIndex, byte[] byData, out uint uiAbortCode)
		{
			return CoESdoWrite(null, masterGuid, usPhysicalSlaveAddress, usIndex, bySubIndex, byData, out uiAbortCode);
		}

		/// <summary>
		/// Writes byData to one entry in chunks of at most 255 bytes, with one 30-second wait for
		/// the whole transfer; success and abort code follow the same rules as CoESdoRead.
		/// </summary>
		public bool CoESdoWrite(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, ushort usIndex, byte bySubIndex, byte[] byData, out uint uiAbortCode)
		{
			bool bRet = false;
			uiAbortCode = 0;
			IETCServices etcService = GetService(masterGuid);

			etcService.MasterGuid = masterGuid;
			etcService.SlaveAddress = usPhysicalSlaveAddress;
			ETCCoERequestResponse request = new ETCCoERequestResponse();
			request.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE;
			request.uiIndex = usIndex;
			request.bySubIndex = bySubIndex;

			// The total is kept as 16 bits; an empty array gives a size and first packet of 0, so
			// one request without payload is sent.
			request.uiCompleteDataSize = (ushort)(byData.Length);
			request.byPacketSize = (byData.Length > 255) ? (byte)255 : (byte)(byData.Length);
			request.uiPacketOffset = 0;
			request.byData = byData;


			if (onlineDevice != null && etcService is ETCServices)
			{
				(etcService as ETCServices).OnlineDevice = onlineDevice;
			}

			_liPendingServices.Add(etcService);

			if (etcService.SendETCService(ETCOnlineServiceType.CoE, request, CoeWriter, CoeReader, CoEServiceFinished))
			{
				if (WaitService(etcService))
				{
					if (request.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
					{
						uiAbortCode = (request.byData != null && request.byData.Length >= 4) ? BitConverter.ToUInt32(request.byData, 0) : 0;
					}
					else
					{
						bRet = true;
					}
				}
			}
			else
			{
				_liPendingServices.Remove(etcService);
				return false;
			}

			if (onlineDevice == null)
			{
				etcService.CloseService();
			}

			return bRet;
		}

		#endregion

		#region FoE Writer / Reader / Service Finish

		/// <summary>
		/// Parses a FoE or EEPROM reply into the ETCUpDownload request and drives chunking,
		/// returning false whenever it has re-sent the service for the next packet. The finally
		/// block runs on every path, including those early returns, so the progress callback fires
		/// once per reply.
		/// </summary>
		internal static bool FileReader(IServiceTagReader reader, IETCOnlineService etcService)
		{
			ETCUpDownload request = etcService.Service as ETCUpDownload;

			if (request != null)
			{
				try
				{
					// The reply starts with 84 bytes and a 32-bit value that are skipped, then the
					// response code, three skipped bytes, total size, offset, packet size and the
					// packet data.
					reader.ReadBytes(84); // dummy
					reader.ReadUInt();	// dummy
					request.byResponse = (ETCUpDownload.Response)reader.ReadByte();
					reader.ReadBytes(3);	// dummy
					uint uiCompleteDataSize = reader.ReadUInt();
					uint uiPacketOffset = reader.ReadUInt();
					ushort uiPacketSize = reader.ReadUShort();
					byte[] data = reader.ReadBytes();

					if (request.byResponse == ETCUpDownload.Response.ReadResponse)
					{
						if (uiPacketOffset == 0)
						{	// allocate memory object
							request.byData = new byte[uiCompleteDataSize];
						}

						// Unlike CoeReader, packet size and total are taken from the reply, so an
						// upload that starts with size 0 learns its length from the first packet.
						request.uiPacketSize = uiPacketSize;

						request.uiCompleteDataSize = uiCompleteDataSize;

						if (request.byData.Length >= uiPacketOffset + uiPacketSize)
						{
							Buffer.BlockCopy(data, 0, request.byData, (int)uiPacketOffset, uiPacketSize);
						}

						if (uiCompleteDataSize > (uiPacketOffset + uiPacketSize))
						{	// some data left
							request.uiPacketOffset = (uint)(request.uiPacketOffset + uiPacketSize);
							etcService.EtcService.SendAsyncService(etcService);
							return false;
						}
					}

					if (request.byResponse == ETCUpDownload.Response.WriteResponse)
					{
						// Follow-up download packets may be up to 1000 bytes, while the first is
						// at most 255. With 2000 bytes: 255 at 0, then 1000 at 255, then 745 at
						// 1255, after which 1255+745 is not below 2000.
						if (request.uiPacketOffset + request.uiPacketSize < request.uiCompleteDataSize)
						{
							request.uiPacketOffset = request.uiPacketOffset + request.uiPacketSize;
							uint uiPacketSizeNext = (request.uiCompleteDataSize - request.uiPacketOffset);
							if (uiPacketSizeNext > 1000)
							{
								uiPacketSizeNext = 1000;
							}
							request.uiPacketSize = (ushort)uiPacketSizeNext;
							etcService.EtcService.SendAsyncService(etcService);
							return false;
						}
					}

					if (request.byResponse == ETCUpDownload.Response.ErrorResponse)
					{
						request.byData = new byte[uiCompleteDataSize];
						if (request.byData.Length >= uiPacketOffset + uiPacketSize)
						{
							Buffer.BlockCopy(data, 0, request.byData, (int)uiPacketOffset, uiPacketSize);
						}
					}

					request.uiCompleteDataSize = uiCompleteDataSize;
				}
				catch
				{
					// A parse failure becomes an error response with four zero bytes, which
					// GetDownloadError reads as code 0.
					request.uiCompleteDataSize = 0;
					request.byResponse = ETCUpDownload.Response.ErrorResponse;
					request.byData = new byte[4];
				}
				finally
				{
					if (etcService.EtcService is ETCServices)
					{
						EtherCATProgressCallback callback = (etcService.EtcService as ETCServices).ProgressCallback;
						if (callback != null && request.uiCompleteDataSize > 0)
						{
							// Percentage of the current packet's end; for example, offset 255 plus
							// 1000 of 2000 gives 1255*100/2000 = 62. It is capped at 100 and
							// skipped while the total is 0.
							uint percentDone = (request.uiPacketOffset + request.uiPacketSize) * 100 / request.uiCompleteDataSize;
							percentDone = Math.Min(percentDone, 100);
							callback(percentDone);
						}

					}
				}
				
			}

			return true;
		}

		/// <summary>
		/// Request layout: the ASCII file name in a zero-filled 81-byte field, alignment fill,
		/// password, response code, fill, total size and offset. Only FoE and EEPROM downloads then
		/// add the packet size and the byData slice at uiPacketOffset; uploads end with one zero
		/// byte. A name longer than 81 ASCII bytes makes CopyTo throw.
		/// </summary>
		internal static void FileWriter(IDataNodeWriter writer, IETCOnlineService etcService)
		{
			ETCUpDownload request = etcService.Service as ETCUpDownload;

			if (request != null)
			{
				byte[] fileName = new byte[81];
				ASCIIEncoding enc = new ASCIIEncoding();
				enc.GetBytes(request.stFoeFileName).CopyTo(fileName, 0);

					
				writer.Write(fileName, 0, 81);
				writer.AlignWithFillByte(0);

				writer.Write(request.uiPassword);
				writer.Write((byte)request.byResponse);
				writer.AlignWithFillByte(0);

				writer.Write(request.uiCompleteDataSize);
				writer.Write(request.uiPacketOffset);

				if ((etcService.ServiceType == ETCOnlineServiceType.FoE) || (etcService.ServiceType == ETCOnlineServiceType.EEpromDownload))
				{
					writer.Write(request.uiPacketSize);
					if (request.uiPacketSize > 0)
					{
						byte[] data = new byte[request.uiPacketSize];
						Buffer.BlockCopy(request.byData, (int)request.uiPacketOffset, data, 0, (int)request.uiPacketSize);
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
		/// Finish callback for all file and EEPROM services. A read reply is compared with
		/// byCompareData when that is set, and any length or byte difference sets the verify-failed
		/// text. A completed EEPROM download starts a read-back upload instead of finishing, so the
		/// waiting call stays pending until that upload ends. An error reply is turned into text by
		/// GetDownloadError before the owning service is removed.
		/// </summary>
		public void DownloadServiceFinished(IAsyncResult result)
		{
			ETCOnlineService etcService = result.AsyncState as ETCOnlineService;

			if (etcService != null)
			{
				ETCUpDownload fileservice = etcService.Service as ETCUpDownload;
				if (fileservice != null)
				{
					if (fileservice.byResponse == ETCUpDownload.Response.ReadResponse)
					{
						bool bCompareDataDifferent = false;
						if (fileservice.byCompareData != null) 
						{
							if (fileservice.byCompareData.Length == fileservice.byData.Length)
							{
								for (int i = 0; i < fileservice.byData.Length; i++)
								{
									if (fileservice.byData[i] != fileservice.byCompareData[i])
									{
										bCompareDataDifferent = true;
									}

								}
							}
							else
							{
								bCompareDataDifferent = true;
							}
						}
						if (bCompareDataDifferent)
						{
							fileservice.stErrorText = Strings.VerifyEepromFailed;
						}
					}

					if ((fileservice.byResponse == ETCUpDownload.Response.WriteResponse) && (etcService.ServiceType == ETCOnlineServiceType.EEpromDownload))
					{
						// verify download data
						ETCUpDownload readBack = new ETCUpDownload();
						readBack.stFilename = string.Empty;
						readBack.uiCompleteDataSize = fileservice.uiCompleteDataSize;
						readBack.uiPacketOffset = 0;
						readBack.byData = new byte[0];
						// The written data becomes the reference that the read-back reply is
						// compared against.
						readBack.byCompareData = fileservice.byData;
						readBack.uiPacketSize = 0;
						if (readBack.uiPacketSize == readBack.uiCompleteDataSize)
						{
							readBack.uiPacketSize--;
						}

						// The read-back reuses this callback, which verifies the data and removes
						// the pending entry; a verify failure is then copied to the original
						// request as an error response.
						etcService.EtcService.SendETCService(ETCOnlineServiceType.EEpromUpload, readBack, FileWriter, FileReader, delegate (IAsyncResult readBackResult)
						{
							DownloadServiceFinished(readBackResult);
							if (!string.IsNullOrEmpty(readBack.stErrorText))
							{
								fileservice.stErrorText = readBack.stErrorText;
								fileservice.byResponse = ETCUpDownload.Response.ErrorResponse;
							}
						});
						return;
					}

					if (fileservice.byResponse == ETCUpDownload.Response.ErrorResponse)
					{
						GetDownloadError(fileservice);
					}
				}

				_liPendingServices.Remove(etcService.EtcService);
			}
		}

		/// <summary>
		/// Builds stErrorText from an error reply. The first four bytes form a little-endian code,
		/// so 02 00 00 00 gives 2, and the bytes from index 4 up to uiCompleteDataSize are taken as
		/// characters. byData must hold at least four bytes.
		/// </summary>
		internal void GetDownloadError(ETCUpDownload fileservice)
		{
			uint uiErrorCode = (uint)(
				fileservice.byData[0] +
				fileservice.byData[1] * 256U +
				fileservice.byData[2] * 65536U +
				fileservice.byData[3] * 16777216U);

			string strErrorText = string.Empty;
			for (int i = 4; i < fileservice.uiCompleteDataSize; ++i)
			{
				strErrorText += ((char)fileservice.byData[i]).ToString();
			}

			string strError = string.Empty;
			// Masking with 0xEFFF clears bit 12, so 0x1002 and 0x0002, for example, select the
			// same text.
			switch (uiErrorCode & 0xEFFF)
			{
				case 0x0000:
					strError = Strings.ErrorECATFoE_0;
					break;
				case 0x0001:
					strError = Strings.ErrorECATFoE_1;
					break;
				case 0x0002:
					strError = Strings.ErrorECATFoE_2;
					break;
				case 0x0003:
					strError = Strings.ErrorECATFoE_3;
					break;
				case 0x0004:
					strError = Strings.ErrorECATFoE_4;
					break;
				case 0x0005:
					strError = Strings.ErrorECATFoE_5;
					break;
				case 0x0006:
					strError = Strings.ErrorECATFoE_6;
					break;
				case 0x0007:
					strError = Strings.ErrorECATFoE_7;
					break;
				case 0x0008:
					strError = Strings.ErrorECATFoE_8;
					break;
				case 0x0009:
					strError = Strings.ErrorECATFoE_9;
					break;
				case 0x000a:
					strError = Strings.ErrorECATFoE_10;
					break;
				case 0x00C8:
					strError = Strings.ErrorECATFoE_200;
					break;
				case 0x00C9:
					strError = Strings.ErrorECATFoE_201;
					break;
				case 0x00CA:
					strError = Strings.ErrorECATFoE_202;
					break;
				default:
					// Codes without their own text put the code and the slave text into the
					// general message; clearing strErrorText keeps it from being appended a second
					// time below.
					strError = string.Format(Strings.ErrorECATFoE_GeneralError, uiErrorCode, strErrorText);
					strErrorText = string.Empty;
					break;
			}

			if (!string.IsNullOrEmpty(strErrorText))
			{
				strError = strError + @" " + strErrorText;
			}

			fileservice.stErrorText = strError;
		}

		#endregion

		#region FoE Accessmethods

		/// <summary>
		/// Sends byData to the slave as a named file with the given password, reports progress
		/// through callback, and waits up to 30 seconds. It returns true unless the final response
		/// is an error or the wait times out; stErrorText is whatever text the finish callback set.
		/// </summary>
		public bool FoEDownload(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, uint uiPassword, string stFileName, byte[] byData, out string stErrorText, EtherCATProgressCallback callback)
		{
			bool bRet = false;
			IETCServices etcService = GetService(masterGuid);

			etcService.MasterGuid = masterGuid;
			etcService.SlaveAddress = usPhysicalSlaveAddress;

			if (etcService is ETCServices)
			{
				if (onlineDevice != null)
				{
					(etcService as ETCServices).OnlineDevice = onlineDevice;
				}

				(etcService as ETCServices).ProgressCallback = callback;
			}

			ETCUpDownload request = new ETCUpDownload();
			request.uiPassword = uiPassword;
			request.stFoeFileName = stFileName;
			request.uiCompleteDataSize = (uint)byData.Length;
			request.uiPacketOffset = 0;
			request.byData = byData;
			// The first packet is at most 255 bytes and is one byte shorter when it would hold all
			// the data; 100 bytes go as 99 and then 1, so every non-empty download takes at least
			// two round trips.
			request.uiPacketSize = (ushort)Math.Min(255U, request.uiCompleteDataSize);
			if (request.uiPacketSize == request.uiCompleteDataSize && request.uiPacketSize > 0)
			{
				// Only reached for a non-empty byData.
				request.uiPacketSize--;
			}

			_liPendingServices.Add(etcService);
			
			if (etcService.SendETCService(ETCOnlineServiceType.FoE, request, FileWriter, FileReader, DownloadServiceFinished))
			{
				if (WaitService(etcService))
				{
					if(request.byResponse != ETCUpDownload.Response.ErrorResponse)
					{
						bRet = true;
					}
				}	
			}
			else
			{
				_liPendingServices.Remove(etcService);
				stErrorText = "FoE Download not successfull";
				return false;
			}

			if (onlineDevice == null)
			{
				etcService.CloseService();
			}

			stErrorText = request.stErrorText;
			return bRet;
		}

		/// <summary>
		/// Resolves master and physical address; without a master it returns false with the
		/// not-found text.
		/// </summary>
		public bool FoEDownload(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, uint uiPassword, string stFileName, byte[] byData, out string stErrorText, EtherCATProgressCallback callback)
		{
			Debug.Assert(slaveDevice != null);

			ushort usPhysicalSlaveAddress, usAutoIncrementAddress;
			IMetaObject masterObject = GetSlaveData(slaveDevice, out usPhysicalSlaveAddress, out usAutoIncrementAddress);
			if (masterObject != null)
			{
				return FoEDownload(onlineDevice, masterObject.ObjectGuid, usPhysicalSlaveAddress, uiPassword, stFileName, byData, out stErrorText, callback);
			}
			else
			{
				stErrorText = "Master not found";
				return false;
			}
		}

		/// <summary>
		/// Reads a named file from the slave. The request starts with size and packet 0, and
		/// FileReader sizes the buffer from the first reply, so byData is whatever had been
		/// assembled when the wait ended.
		/// </summary>
		public bool FoEUpload(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, uint uiPassword, string stFileName, out byte[] byData, out string stErrorText, EtherCATProgressCallback callback)
		{
			bool bRet = false;
			IETCServices etcService = GetService(masterGuid);

			etcService.MasterGuid = masterGuid;
			etcService.SlaveAddress = usPhysicalSlaveAddress;

			if (etcService is ETCServices)
			{
				if (onlineDevice != null)
				{
					(etcService as ETCServices).OnlineDevice = onlineDevice;
				}

				(etcService as ETCServices).ProgressCallback = callback;
			}

			ETCUpDownload request = new ETCUpDownload();
			request.stFoeFileName = stFileName;
			request.uiPassword = uiPassword;
			request.uiCompleteDataSize = 0;
			request.uiPacketOffset = 0;
			request.byData = new byte[0];
			request.uiPacketSize = 0;

			_liPendingServices.Add(etcService);

			if (etcService.SendETCService(ETCOnlineServiceType.FoEUpload, request, FileWriter, FileReader, DownloadServiceFinished))
			{
				if (WaitService(etcService))
				{
					if (request.byResponse != ETCUpDownload.Response.ErrorResponse)
					{
						bRet = true;
					}
				}

			}
			else
			{
				_liPendingServices.Remove(etcService);
				stErrorText = "FoE Download not successfull";
				byData = null;
				return false;
			}

			if (onlineDevice == null)
			{
				etcService.CloseService();
			}

		    byData = request.byData;
			stErrorText = request.stErrorText;
			return bRet;
		}

		public bool FoEUpload(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, uint uiPassword, string stFileName, out byte[] byData, out string stErrorText, EtherCATProgressCallback callback)
		{
			Debug.Assert(slaveDevice != null);

			ushort usPhysicalSlaveAddress, usAutoIncrementAddress;
			IMetaObject masterObject = GetSlaveData(slaveDevice, out usPhysicalSlaveAddress, out usAutoIncrementAddress);
			if (masterObject != null)
			{
				return FoEUpload(onlineDevice, masterObject.ObjectGuid, usPhysicalSlaveAddress, uiPassword, stFileName, out byData, out stErrorText, callback);
			}
			else
			{
				byData = null;
				stErrorText = "Master not found";
				return false;
			}
		}

		/// <summary>
		/// Reads uiDataSize bytes of slave EEPROM, with packet sizes taken from the replies, and
		/// sends no file name or password.
		/// </summary>
		public bool EEpromUpload(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, uint uiDataSize, out byte[] byData, out string stErrorText, EtherCATProgressCallback callback)
		{
			bool bRet = false;
			IETCServices etcService = GetService(masterGuid);

			etcService.MasterGuid = masterGuid;
			etcService.SlaveAddress = usPhysicalSlaveAddress;

			if (etcService is ETCServices)
			{
				if (onlineDevice != null)
				{
					(etcService as ETCServices).OnlineDevice = onlineDevice;
				}
				(etcService as ETCServices).ProgressCallback = callback;
			}

			ETCUpDownload request = new ETCUpDownload();
			request.uiCompleteDataSize = uiDataSize;
			request.uiPacketOffset = 0;
			request.byData = new byte[0];
			request.uiPacketSize = 0;

			_liPendingServices.Add(etcService);

			if (etcService.SendETCService(ETCOnlineServiceType.EEpromUpload, request, FileWriter, FileReader, DownloadServiceFinished))
			{
				if (WaitService(etcService))
				{
					if(request.byResponse != ETCUpDownload.Response.ErrorResponse)
					{
						bRet = true;
					}
				}	
			}
			else
			{
				_liPendingServices.Remove(etcService);
				stErrorText = "EEprom Download not successfull";
				byData = null;
				return false;
			}

			if (onlineDevice == null)
			{
				etcService.CloseService();
			}

			byData = request.byData;
			stErrorText = request.stErrorText;

			return bRet;
		}

		public bool EEpromUpload(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, uint uiDataSize, out byte[] byData, out string stErrorText, EtherCATProgressCallback callback)
		{
			Debug.Assert(slaveDevice != null);

			ushort usPhysicalSlaveAddress, usAutoIncrementAddress;
			IMetaObject masterObject = GetSlaveData(slaveDevice, out usPhysicalSlaveAddress, out usAutoIncrementAddress);
			if (masterObject != null)
			{
				return EEpromUpload(onlineDevice, masterObject.ObjectGuid, usPhysicalSlaveAddress, uiDataSize, out byData, out stErrorText, callback);
			}
			else
			{
				byData = null;
				stErrorText = "Master not found";
				return false;
			}
		}

		/// <summary>
		/// Writes byData to slave EEPROM with the same first-packet rule as FoEDownload. After the
		/// last packet, DownloadServiceFinished reads the EEPROM back and compares it, and a
		/// mismatch marks the request as an error with the verify-failed text.
		/// </summary>
		public bool EEpromDownload(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, byte[] byData, out string stErrorText, EtherCATProgressCallback callback)
		{
			bool bRet = false;
			IETCServices etcService = GetService(masterGuid);

			etcService.MasterGuid = masterGuid;
			etcService.SlaveAddress = usPhysicalSlaveAddress;

			if (etcService is ETCServices)
			{
				if (onlineDevice != null)
				{
					(etcService as ETCServices).OnlineDevice = onlineDevice;
				}

				(etcService as ETCServices).ProgressCallback = callback;
			}

			ETCUpDownload request = new ETCUpDownload();
			request.uiCompleteDataSize = (uint)byData.Length;
			request.uiPacketOffset = 0;
			request.byData = byData;
			request.uiPacketSize = (ushort)Math.Min(255U, request.uiCompleteDataSize);
			if (request.uiPacketSize == request.uiCompleteDataSize && request.uiPacketSize > 0)
			{
				request.uiPacketSize--;
			}

			_liPendingServices.Add(etcService);
			
			if (etcService.SendETCService(ETCOnlineServiceType.EEpromDownload, request, FileWriter, FileReader, DownloadServiceFinished))
			{
				if (WaitService(etcService))
				{
					if(request.byResponse != ETCUpDownload.Response.ErrorResponse)
					{
						bRet = true;
					}
				}
			}
			else
			{
				_liPendingServices.Remove(etcService);
				stErrorText = "EEprom Download not successfull";
				byData = null;
				return false;
			}

			if (onlineDevice == null)
			{
				etcService.CloseService();
			}

			stErrorText = request.stErrorText;
			return bRet;
		}

		public bool EEpromDownload(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, byte[] byData, out string stErrorText, EtherCATProgressCallback callback)
		{
			Debug.Assert(slaveDevice != null);

			ushort usPhysicalSlaveAddress, usAutoIncrementAddress;
			IMetaObject masterObject = GetSlaveData(slaveDevice, out usPhysicalSlaveAddress, out usAutoIncrementAddress);
			if (masterObject != null)
			{
				return EEpromDownload(onlineDevice, masterObject.ObjectGuid, usPhysicalSlaveAddress, byData, out stErrorText, callback);
			}
			else
			{
				byData = null;
				stErrorText = "Master not found";
				return false;
			}
		}
		#endregion

		#region Operation modes
		/// <summary>
		/// Does nothing when the slave has no master.
		/// </summary>
		public void SetOpMode(IOnlineDevice onlineDevice, IDeviceObject slaveDevice, EtcOpModes opmode)
		{
			Debug.Assert(slaveDevice != null);

			ushort usPhysicalSlaveAddress, usAutoIncrementAddress;
			IMetaObject masterObject = GetSlaveData(slaveDevice, out usPhysicalSlaveAddress, out usAutoIncrementAddress);
			if (masterObject != null)
			{
				SetOpMode(onlineDevice, masterObject.ObjectGuid, usPhysicalSlaveAddress, opmode);
			}
		}

		/// <summary>
		/// Unlike the other services, this always uses a plain ETCServices, bypasses GetService and
		/// the pending list, and sends the command without waiting for a reply.
		/// </summary>
		public void SetOpMode(IOnlineDevice onlineDevice, Guid masterGuid, ushort usPhysicalSlaveAddress, EtcOpModes opmode)
		{
			ETCServices etcService = new ETCServices();
			etcService.MasterGuid = masterGuid;
			etcService.SlaveAddress = usPhysicalSlaveAddress;

			if (onlineDevice != null)
			{
				etcService.OnlineDevice = onlineDevice;
			}

			ETCopModeCommand cmd = new ETCopModeCommand(opmode);
			etcService.SendOpModeService(cmd);

			if (onlineDevice == null)
			{
				etcService.CloseService();
			}
		}

		#endregion
	}
}
