using System;
using System.Threading;
using System.Xml;
using System.IO;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.OnlineWin;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// Implementation of a communication channel for online access to a CANopen device via the CANbus master.
	/// </summary>
	public class CANopenFDTService : IFdtComService2
	{		
		/// <summary>
		/// Reference to the CAN Master that owns this protocol stack.
		/// </summary>
		private readonly IDeviceObject              _CANBusDevice;
		/// <summary>
		/// Device this service was built for. UpdateNetworkID searches its connectors for the
		/// CANopen manager, and library support for the second SDO channel is checked against it.
		/// </summary>
		private readonly IDeviceObject _manager;
		/// <summary>
		/// Reference to the FDT communication manager.
		/// </summary>
		private readonly IFdtComServiceCallback _callback;

		/// <summary>
		/// References the CAN service that handles the communication between PC and CANopen master.
		/// </summary>
		private CANopenOnlineService            _onlineService;

		/// <summary>
		/// One-shot timer that delivers the connect reply 100 ms after ConnectRequest returns.
		/// OnConnectResponse disposes it.
		/// </summary>
		private System.Threading.Timer            _connectTimer;
		
		/// <summary>
		/// One-shot timer that delivers the disconnect reply 100 ms after DisConnectRequest
		/// returns. OnDisconnectResponse disposes it.
		/// </summary>
		private System.Threading.Timer            _disconnectTimer;

		/// <summary>
		/// One-shot timer that runs a transaction 5 ms after TransactionRequest returns. It is
		/// recreated for every request.
		/// </summary>
		private System.Threading.Timer            _transactionTimer;

		/// <summary>
		/// Guards creation and release of the transaction timer.
		/// </summary>
		private readonly object                   _transactionTimerLock = new object();
		
		/// <summary>
		/// Sets the CAN node ID of the slave device (1...127).
		/// </summary>
		private uint                            _uiNodeID;

		/// <summary>
		/// Sets the CAN Id for the slave transmit channel for SDO messages (0x581...0x5FF).
		/// </summary>
		private uint                            _uiTransmitID;

		/// <summary>
		/// Sets the CAN Id for the slave transmit channel for SDO messages (0x601...0x67F).
		/// </summary>
		private uint                            _uiReceiveID;

		/// <summary>
		/// Sets the index of the object to be accessed via SDO.
		/// </summary>
		private uint                            _uiIndex;

		/// <summary>
		/// Sets the sub index of the object to be accessed via SDO.
		/// </summary>
		private byte                            _bySubIndex;

		/// <summary>
		/// Sets the emergency identifier.
		/// </summary>
		private uint                            _uiEmcyId;

		/// <summary>
		/// Generated once in the constructor and written into every reply. A DisconnectRequest that
		/// carries a communicationReference overwrites it.
		/// </summary>
		private System.Guid                     _guidCommunicationReference = System.Guid.Empty;

		/// <summary>
		/// Invoke id of the latest request. Error replies are keyed with it, and the SDO, NMT and
		/// EMCY callbacks parse it as a Guid fallback, so it must hold a Guid string once a
		/// transaction has run.
		/// </summary>
		private string                          _stInvokeID                 = string.Empty;		

		/// <summary>
		/// CAN network channel to be used.
		/// Bits [0...1] define the channel to be used. The second SDO channel is used only if this is a supported feature and
		/// bits [0...1] equals 3, alternatively it will fallback to the first one.
		/// </summary>
		private uint                            _uiNetworkID;

		/// <summary>
		/// Set while an SDO write, read or abort is outstanding on the master. SdoServiceFinished
		/// and OnDisconnectResponse clear it.
		/// </summary>
		private bool                            _bSDORequestPending;

		/// <summary>
		/// Set only while DelayedTransactionRequest parses and dispatches a frame. Together with
		/// _bPending on the SDO flag it rejects overlapping transactions.
		/// </summary>
		private bool                            _bPending;

		/// <summary>
		/// Set when an EMCY subscription is started and cleared on unsubscribe. EmcyServiceFinished
		/// re-arms the subscription only while it is set.
		/// </summary>
		private bool                            _bEmcySubscripted;

		/// <summary>
		/// FdtService instance of device must be constructed with a callback otherwise this will result 
		/// in InvalidOperationException.
		/// </summary>
		/// <param name="device"></param>
		public CANopenFDTService(IDeviceObject device)
		{
			// Every instance needs the callback to reply, so constructing without one fails
			// immediately.
			throw new InvalidOperationException("This service does not support this constructor. Use the other overload!");
		}

		/// <summary>
		/// Sets up a new protocol stack that handles device access via CANBus master.
		/// Methods on this interface can be called from any project thread.
		/// </summary>
		public CANopenFDTService(IDeviceObject device, IFdtComServiceCallback callback)
		{
			this._CANBusDevice  = CANHelper.GetCANBusDevice(device);
			this._manager = device;
			// The network id found here is the base value. UpdateNetworkID may later merge the SDO
			// channel into it during ConnectRequest.
			this._uiNetworkID   = GetCANNetworkIdFrom(device, _CANBusDevice);
			this._guidCommunicationReference = Guid.NewGuid();
			this._callback      = callback;
		}

		internal static uint GetCANNetworkIdFrom(IDeviceObject device, IDeviceObject CANBus)
		{
			// 0 is returned when no connector or child carries the network id parameter, and also
			// when that parameter does not parse.
			uint uiNetworkID = 0x00000000;

			if (CANBus == null || device == null)
				return uiNetworkID;

			// When the bus device is itself of the CAN type, the id is read from its own
			// connector's host parameters. Otherwise the CAN provider is found above an explicit
			// connector, and its children are searched.
			if (CANBus.DeviceIdentification.Type == CANConstants.CAN_TYPE)
			{
				foreach (IConnector connector in CANBus.Connectors)
				{
                    if (connector.ModuleType == CANConstants.CAN_TYPE &&
						connector.HostParameterSet.Contains(CANConstants.CAN_CANBUS_NETID))
					{
						//get network id for specific CANopen device
						if (UInt32.TryParse(connector.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_NETID).Value, out uiNetworkID) == false)
							uiNetworkID = 0;
						// Only the first matching connector is used.
						break;
					}
				}
			}
			else
			{
				bool foundCAN = false;
				IIoProvider ioCAN = null;

				foreach (IConnector connector in CANBus.Connectors)
				{
					if (connector.ModuleType == CANConstants.CAN_TYPE && connector.IsExplicit)
					{
						ioCAN = connector as IIoProvider;
						if (ioCAN != null)
						{
							// The network id parameter lives on a sibling of the explicit
							// connector, so the search continues from its parent.
							ioCAN = ioCAN.Parent;
							if (ioCAN != null)
								break;
						}
					}
				}

				if (ioCAN == null)
					return uiNetworkID;

				foreach (IIoProvider child in ioCAN.Children)
				{
					if (child.TypeId == CANConstants.CAN_TYPE &&
						child.ParameterSet.Contains(CANConstants.CAN_CANBUS_NETID))
					{
						foreach(IIoProvider grand in child.Children)
						{
							// A child matches if it contains either the device itself or the
							// device's parent object.
							if (grand.GetMetaObject().ObjectGuid == device.MetaObject.ParentObjectGuid ||
								grand.GetMetaObject().ObjectGuid == device.MetaObject.ObjectGuid)
							{
								//get network id for specific CANopen device
								if (UInt32.TryParse(
									child.ParameterSet.GetParameter(CANConstants.CAN_CANBUS_NETID).Value,
									out uiNetworkID) == false)
									uiNetworkID = 0;

								foundCAN = true;
								break;
							}
						}
					}
					if (foundCAN)
						break;
				}

				return uiNetworkID;
			}
		
			return uiNetworkID;
		}

		#region IFdtComService Member
		
		/// <summary>
		/// Establishes a communication channel between an FDT master and this device specific protocol implementation.
		/// A reference number for further requests will be returned by the ComManager via IFdtComManager.ConnectResponse2()
		/// </summary>
		/// <param name="callBack">Reply handle for the communication manager.</param>
		/// <param name="invokeId">A string representation of the Guid used to identify this connect request; must be returned by ConnectResponse.</param>
		/// <param name="fieldbusFrame">A previously coded protocol frame.</param>
		/// <returns>State of operation.</returns>
		public bool ConnectRequest (object callBack, 
			                        string invokeId, 
			                        string fieldbusFrame)
		{
			return ConnectRequest(callBack, invokeId, fieldbusFrame, null);
		}

		/// <summary>
		/// Establishes a communication channel between an FDT master and this device specific protocol implementation.
		/// A reference number for further requests will be returned by the ComManager via IFdtComManager.ConnectResponse2()
		/// </summary>
		/// <param name="callBack">Reply handle for the communication manager.</param>
		/// <param name="invokeId">A string representation of the Guid used to identify this connect request; must be returned by ConnectResponse.</param>
		/// <param name="fieldbusFrame">A previously coded protocol frame.</param>
		/// <param name="masterDevice">A device interface of the identified master device.</param>
		/// <returns>Result of operation.</returns>
		public bool ConnectRequest (object callBack, 
			string invokeId, 
			string fieldbusFrame,
			IOnlineDevice masterDevice)
		{
			// Stored so that error replies sent before the first transaction still carry an invoke
			// id.
			this._stInvokeID = invokeId;

			//decode xml frame (request)
			XmlReader reader = new XmlTextReader(new StringReader(fieldbusFrame)) { XmlResolver = null };
			while(reader.Read())
			{
				if(!reader.IsEmptyElement && reader.NodeType == XmlNodeType.Element)
				{
					//FDT section
					if(reader.Name.Equals("FDT"))
					{
						while(reader.Read())
						{
							if(reader.NodeType == XmlNodeType.Element)
							{
								//CAN section
								if(reader.Name.Equals("ConnectRequest"))
								{
									string sID;
									// Missing or unparsable attributes leave the previous field
									// values. On a fresh instance those values are 0.
									if((sID = reader.GetAttribute("nodeID")) != null)
										UInt32.TryParse(sID, out this._uiNodeID);

									if((sID = reader.GetAttribute("sdoTransmitId")) != null)
										UInt32.TryParse(sID, out this._uiTransmitID);

									if((sID = reader.GetAttribute("sdoReceiveId")) != null)
										UInt32.TryParse(sID, out this._uiReceiveID);

									if((sID = reader.GetAttribute("emcyCANId")) != null)
										UInt32.TryParse(sID, out this._uiEmcyId);
								}
								else
								{
									reader.Skip();
								}
							}
						}					
					}
					else
					{
						reader.Skip();
					}
				}
			}

			// Must run after nodeID has been parsed, because the SDO channel is looked up by that
			// node id, and before the online service is built with the network id.
			UpdateNetworkID(_uiNodeID);

			// A new online service is created on every connect. Any earlier instance is not
			// disconnected here.
			_onlineService = new CANopenOnlineService(_CANBusDevice, this._uiNetworkID, masterDevice);
						
			try
			{
				//reply communication reference via timer
				StringWriter stWriter=new StringWriter();
				XmlTextWriter writer=new XmlTextWriter(stWriter);
				writer.Formatting=Formatting.Indented;
				writer.WriteStartDocument();
				writer.WriteStartElement("FDT");
				writer.WriteAttributeString("xmlns", "x-schema:FDTCANopenCommunicationSchema.xml");
				writer.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
				writer.WriteStartElement("ConnectResponse");
				writer.WriteAttributeString("communicationReference", this._guidCommunicationReference.ToString());
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndDocument();

				// Invoke id and reply XML are packed as "invokeId=xml". The receiver splits at the
				// first '=', so this relies on the invoke id containing no '='.
				string correlationID = this._stInvokeID + "=" + stWriter;

				// The reply is sent from a timer thread 100 ms later, so the manager receives
				// ConnectResponse only after this request has returned true.
				this._connectTimer = new Timer(new TimerCallback(OnConnectResponse), correlationID, 100, Timeout.Infinite);
			}
			catch
			{
				if (this._connectTimer != null)
					this._connectTimer.Dispose();

				return false;
			}

			return true;
		}

		/// <summary>
		/// Updates the NetworkID member with the special SDO channel configured for this CANopen device.
		/// </summary>
		/// <param name="uiNodeID"></param>
		private void UpdateNetworkID(uint uiNodeID)
		{
			//find network ID to be used
			IIoProvider ioManager = null;
			// The CANopen manager is the first provider-role connector of the manager type. With
			// none, the network id stays unchanged.
			foreach (IConnector connector in _manager.Connectors)
			{
				if (connector.ModuleType == CANConstants.CANOPEN_MANAGER &&
					connector.ConnectorRole == ConnectorRole.Parent)
				{
					ioManager = connector as IIoProvider;
					if (ioManager != null)
						break;
				}
			}

			if (ioManager == null)
				return;

			//check if device is configured to use the primary or secondary SDO channel
			foreach (IIoProvider child in ioManager.Children)
			{
				if ((child.TypeId == CANConstants.REMOTE_DEVICE ||
					child.TypeId == CANConstants.SAFE_REMOTE_DEVICE) &&
					child.ParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
				{
					uint uiDeviceNodeID;
					if (UInt32.TryParse(child.ParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value, out uiDeviceNodeID) &&
						uiDeviceNodeID == uiNodeID)
					{
						IConnector connector = child as IConnector;
						// The channel is applied only when the remote device connector has a
						// channel config length and the library supports a second SDO channel.
						// Otherwise the base network id is kept.
						if (connector != null && connector.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH) &&
							Controls.OnlineServices.LibrarySupportsSecondSdoChannel(_manager))
						{
							uint sdoChannelToUse = Controls.OnlineServices.GetSdoChannelToUse(connector);
							this._uiNetworkID = Controls.OnlineServices.SetSdoChannelToNetworkID(_uiNetworkID, sdoChannelToUse);
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Automatically called after passing the connect request frame.
		/// Initializes the service instance and checks target configuration.
		/// </summary>
		/// <param name="response"></param>
		private void OnConnectResponse(object response)
		{
            // The timer fires once, so disposing inside its own callback is enough to release it.
            if (this._connectTimer != null)
                this._connectTimer.Dispose();

            //connect service in PRIMARY thread            
            APEnvironment.Engine.InvokeInPrimaryThread(new ConnectInPrimaryDelegate(ConnectInPrimary), new object[] { _onlineService }, false);

            //reply result to callback
			string stResponse = response as string;
			if(stResponse != null)
			{
				try
				{
					// Splits at the first '=' into invoke id and XML. Any exception while replying
					// is swallowed.
					string stInvokeID   = stResponse.Substring(0, stResponse.IndexOf("="));
					stResponse = stResponse.Substring(stResponse.IndexOf("=") + 1);

					this._callback.ConnectResponse(stInvokeID, stResponse);
				}
				catch{}
			}
		}

		private void ConnectInPrimary(CANopenOnlineService onlineService)
		{
			onlineService.Connect();
		}

		public bool DisConnectRequest (string invokeId, 
			                           string fieldbusFrame)
		{
			this._stInvokeID = invokeId;

			//decode xml frame (request)
			XmlReader reader = new XmlTextReader(new StringReader(fieldbusFrame)) { XmlResolver = null };
			while(reader.Read())
			{
				if(!reader.IsEmptyElement && reader.NodeType == XmlNodeType.Element)
				{
					//FDT section
					if(reader.Name.Equals("FDT"))
					{
						while(reader.Read())
						{
							if(reader.NodeType == XmlNodeType.Element)
							{
								//CAN section
								if(reader.Name.Equals("DisconnectRequest"))
								{
									string sID;
									if((sID = reader.GetAttribute("communicationReference")) != null)
										this._guidCommunicationReference = new System.Guid(sID);
								}
								else
								{
									reader.Skip();
								}
							}
						}					
					}
					else
					{
						reader.Skip();
					}
				}
			}

			try
			{
				//reply communication reference via timer
				StringWriter stWriter=new StringWriter();
				XmlTextWriter writer=new XmlTextWriter(stWriter);
				writer.Formatting=Formatting.Indented;
				writer.WriteStartDocument();
				writer.WriteStartElement("FDT");
				writer.WriteAttributeString("xmlns", "x-schema:FDTCANopenCommunicationSchema.xml");
				writer.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
				writer.WriteStartElement("DisconnectResponse");
				writer.WriteAttributeString("communicationReference", this._guidCommunicationReference.ToString());
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndDocument();

				string correlationID = this._stInvokeID + "=" + stWriter;

				this._disconnectTimer = new Timer(new TimerCallback(OnDisconnectResponse), correlationID, 100, Timeout.Infinite);
			}
			catch
			{
				//disconnect service instantly
				this._onlineService.Disconnect();

				if (this._disconnectTimer != null)
					this._disconnectTimer.Dispose();

				return false;
			}

			return true;
		}

		private void DisconnectInPrimary(CANopenOnlineService onlineService)
		{
			onlineService.Disconnect();
		}

		/// <summary>
		/// Automatically called after passing the disconnect request frame.
		/// Disconnects the service, releases resources and replies disconnect response frame.
		/// </summary>
		/// <param name="response"></param>
		private void OnDisconnectResponse(object response)
		{
			if (this._disconnectTimer != null)
				this._disconnectTimer.Dispose();

			//free psudo locks
			this._bPending = false;
			this._bSDORequestPending = false;

            //call disconnect in primary thread
            APEnvironment.Engine.InvokeInPrimaryThread(new DisconnectInPrimaryDelegate(DisconnectInPrimary), new object[] { _onlineService }, false);

            //reply disconnect response
			string stResponse = response as string;
			if(stResponse != null)
			{
				try
				{
					string stInvokeID   = stResponse.Substring(0, stResponse.IndexOf("="));
					stResponse = stResponse.Substring(stResponse.IndexOf("=") + 1);

					this._callback.DisconnectResponse(stInvokeID, stResponse);
				}
				catch{}
			}
		}

		/// <summary>
		/// Decodes a previously delivered Fdt frame.
		/// Result is delivered via IFdtComManager.TransactionResponse2()
		/// </summary>
		/// <param name="invokeId"></param>
		/// <param name="fieldbusFrame"></param>
		/// <returns></returns>
		public bool TransactionRequest(string invokeId, 
			                           string fieldbusFrame)
		{
			// Only one transaction is accepted at a time. A rejected request gets no reply, only
			// the false return value.
			lock (this._transactionTimerLock)
			{
				if (this._bPending || this._bSDORequestPending || this._transactionTimer != null)
				{
					System.Diagnostics.Debug.WriteLine("ERROR: TransactionRequest denied, a request is already in progress!");
					return false;
				}

				//setup a temp instance object which is the payload for the timer which 
				//will call the delayed request method.
				TempTransactionRequest temp = new TempTransactionRequest(invokeId, fieldbusFrame);

				//the timer adds an additional thread switch to the calling ElreVia DTM thread
				//e.g. first switch occurs in FdtCommunicationManager
				//		second switch occurs in TimedTransactionRequest
				_transactionTimer = new Timer(TimedTransactionRequest, temp, 5, Timeout.Infinite);

				return true;
			}
		}

		private void TimedTransactionRequest (object tempTransactionRequest)
		{
			lock (this._transactionTimerLock)
			{
				if (this._transactionTimer != null)
				{
					//to restart the timer later we have to dispose the current one and create a new one!
					this._transactionTimer.Dispose();
					this._transactionTimer = null;
				}
			}

			TempTransactionRequest temp = tempTransactionRequest as TempTransactionRequest;

			//IMPORTANT this method must not occupy more time then the maximum DTM communication timeout is.
			//Otherwise you will loose the other service too.
			if (temp != null)
				DelayedTransactionRequest(temp.InvokeID, temp.FieldbusFrame);
		}

		/// <summary>
		/// The decoded invoke id
		/// </summary>
		/// <param name="stInvokeID">String representation of the original InvokeID</param>
		/// <param name="stFieldbusFrame">A previously coded protocol frame.</param>
		private void DelayedTransactionRequest (string stInvokeID, 
			                                    string stFieldbusFrame)
		{
			//check again since we're using the timer and the situation may have changed!
			if (this._bPending || this._bSDORequestPending)
			{
				System.Diagnostics.Debug.WriteLine("ERROR: DelayedTransactionRequest denied, a request is already in progress!");
				return;
			}

			try
			{
				//activate pseudo lock
				this._bPending = true;

				Byte[] 		data = new Byte[0];
				XmlReader 	reader = new XmlTextReader(new StringReader(stFieldbusFrame)) { XmlResolver = null };
				bool 		bReadSDOWriteService 	= false;
				bool 		bReadSDOReadService 	= false;
				bool 		bReadSDOAbortService 	= false;
				bool		bReadNMTService			= false;
				bool		bReadEmcyRegisterRead	= false;
				bool		bReadEmcyRegisterStop	= false;

				//Save received InvokeID
				this._stInvokeID = stInvokeID;

				// The invoke id must be a Guid string. Otherwise this throws, escapes through the
				// finally, and no reply is sent.
				Guid			 refNr = new Guid(stInvokeID);
				// Used as the NMT command when nmtType is missing or unknown.
				CanOpenNmtTypes	 ntvType = CanOpenNmtTypes.ENTERPREOPERATIONAL;

				while(reader.Read())
				{
					if(!reader.IsEmptyElement && reader.NodeType == XmlNodeType.Element)
					{
						//FDT section
						if(reader.Name.Equals("FDT"))
						{
							while(reader.Read())
							{
								if(reader.NodeType == XmlNodeType.Element)
								{
									//section: CANopen
									if(reader.Name.Equals("SDOUploadRequest"))
									{
										string sID;
										// Attributes that are absent keep the values from earlier
										// requests or from ConnectRequest.
										if((sID = reader.GetAttribute("fdt:nodeId")) != null)
											UInt32.TryParse(sID, out this._uiNodeID);

										if((sID = reader.GetAttribute("index")) != null)
											UInt32.TryParse(sID, out this._uiIndex);

										if((sID = reader.GetAttribute("subIndex")) != null)
											Byte.TryParse(sID, out this._bySubIndex);
										bReadSDOReadService = true;
									}
									else if(reader.Name.Equals("SDODownloadRequest"))
									{
										string sID;
										if((sID = reader.GetAttribute("fdt:nodeId")) != null)
											UInt32.TryParse(sID, out this._uiNodeID);

										if((sID = reader.GetAttribute("index")) != null)
											UInt32.TryParse(sID, out this._uiIndex);

										if((sID = reader.GetAttribute("subIndex")) != null)
											Byte.TryParse(sID, out this._bySubIndex);

										// Consumes the rest of the document looking for
										// CommunicationData. Elements after the download request
										// are not examined as services.
										while(reader.Read())
										{
											if(reader.NodeType == XmlNodeType.Element)
											{
												if(reader.Name.Equals("fdt:CommunicationData"))
												{
													if((sID = reader.GetAttribute("byteArray")) != null)
													{
														// An empty byteArray leaves the payload at zero
														// bytes.
														if (sID != String.Empty)
															data = ConvertHelper.FromBinHexString(sID);
													}
												}
												else
												{
													reader.Skip();
												}
											}
										}
										
										bReadSDOWriteService = true;
									}
									else if(reader.Name.Equals("Abort"))
									{
										reader.GetAttribute("communicationReference");

										bReadSDOAbortService = true;
									}
									else if(reader.Name.Equals("NMTRequest"))
									{
										bReadNMTService = true;

										string sNMT;
										if((sNMT = reader.GetAttribute("nmtType")) != null)
										{
											if(sNMT == "startNode")
												ntvType = CanOpenNmtTypes.STARTNODE;
											if(sNMT == "stopNode")
												ntvType = CanOpenNmtTypes.STOPNODE;
											if(sNMT == "enterPreOperational")
												ntvType = CanOpenNmtTypes.ENTERPREOPERATIONAL;
											if(sNMT == "resetNode")
												ntvType = CanOpenNmtTypes.RESETNODE;
											if(sNMT == "resetCommunication")
												ntvType = CanOpenNmtTypes.RESETCOMMUNICATION;
										}
									}
									else if(reader.Name.Equals("SubscribeRequest"))
									{
										reader.GetAttribute("communicationReference");
										bReadEmcyRegisterRead = true;
									}
									else if(reader.Name.Equals("UnsubscribeRequest"))
									{
										reader.GetAttribute("communicationReference");
										bReadEmcyRegisterStop = true;
									}
									//unknown service
									else
									{
										reader.Skip();
									}
								}
							}
						}
						//no FDT section
						else
						{
							reader.Skip();
						}
					}
				}

				// read
				bool bSent 	 = false;
				string error = String.Empty;
				try
				{
					// A frame can flag several services. Because of the SDO flag, only the first
					// SDO service in write, read, abort order is sent, and the rest are dropped.
					if(bReadSDOWriteService && !this._bSDORequestPending)
					{
						//activate pseudo lock
						this._bSDORequestPending = true;

						//CANopen write service
						bSent = this._onlineService.CANopenSdoWrite((byte)_uiNodeID,
							refNr,
							(ushort)_uiTransmitID,
							(ushort)_uiReceiveID,
							(ushort)_uiIndex,
							_bySubIndex,
							data,
							new AsyncCallback(SdoServiceFinished));

						// The flag is cleared when the master refused the request, because no
						// completion callback will arrive to clear it.
						if (!bSent)
							this._bSDORequestPending = false;
					}

					if(bReadSDOReadService && !this._bSDORequestPending)
					{
						//activate pseudo lock
						this._bSDORequestPending = true;

						//CANopen read service
						bSent = this._onlineService.CANopenSdoRead((byte)_uiNodeID,
							refNr,
							(ushort)_uiTransmitID,
							(ushort)_uiReceiveID,
							(ushort)_uiIndex,
							_bySubIndex,
							new AsyncCallback(SdoServiceFinished));

						if (!bSent)
							this._bSDORequestPending = false;
					}

					if(bReadSDOAbortService && !this._bSDORequestPending)
					{
						//activate pseudo lock
						this._bSDORequestPending = true;

						bSent = this._onlineService.CANopenSdoAbort((byte)_uiNodeID,
							refNr,
							(ushort)_uiTransmitID,
							(ushort)_uiReceiveID,
							(ushort)_uiIndex,
							_bySubIndex,
							new AsyncCallback(SdoServiceFinished));

						if (!bSent)
							this._bSDORequestPending = false;
					}

					// bSent is not updated for NMT. The NMT reply comes only from
					// NmtServiceFinished.
					if(bReadNMTService)
					{
						this._onlineService.CANopenNMTService((byte)_uiNodeID,
							refNr,
							ntvType,
							new AsyncCallback(NmtServiceFinished));
					}
					if(bReadEmcyRegisterRead)
					{
						// bSent is set here so that the SubscribeResponse below is sent.
						this._onlineService.CANopenEmergency((byte)_uiNodeID,
							refNr,
							(ushort)_uiEmcyId,
							new AsyncCallback(EmcyServiceFinished));
						this._bEmcySubscripted = true;
						bSent = true;
					}

					if(bReadEmcyRegisterStop)
					{
						this._bEmcySubscripted = false;
						bSent = true;
					}
				}
				catch(System.SystemException ex)
				{
					bSent = false;
					error = ex.Message;
				}

				//respond subscribe/unsubscribe requests
				if(bSent && (bReadEmcyRegisterRead | bReadEmcyRegisterStop))
				{
					try
					{
						StringWriter stWriter = new StringWriter();
						XmlTextWriter writer = new XmlTextWriter(stWriter);
						writer.Formatting = Formatting.Indented;
						writer.WriteStartDocument();
						writer.WriteStartElement("FDT");
						writer.WriteAttributeString("xmlns", "x-schema:FDTCANopenCommunicationSchema.xml");
						writer.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
						if(bReadEmcyRegisterRead)
						{
							writer.WriteStartElement("SubscribeResponse");
							writer.WriteAttributeString("communicationReference", this._guidCommunicationReference.ToString());
							writer.WriteEndElement();
						}
						if(bReadEmcyRegisterStop)
						{
							writer.WriteStartElement("UnsubscribeResponse");
							writer.WriteAttributeString("communicationReference", this._guidCommunicationReference.ToString());
							writer.WriteEndElement();
						}
						writer.WriteEndElement();
						writer.WriteEndDocument();

						string stResponse = stWriter.ToString();
						this._callback.TransactionResponse(stInvokeID, stResponse);
					}
					catch
					{
					}
				}

				//NMT Transaction is answered in "NMT Sub-Routine"
				if(!bSent && error != String.Empty)
					RespondErrorAndSetDtmsOffline(error, false);
			}
			finally
			{
				//free pseudo lock
				this._bPending = false;
			}
		}

		/// <summary>
		/// Aborts a pending request between FDT communication manager and fieldbus access service instance.
		/// <note type="note">Callbacks for abort may still occur.</note>
		/// </summary>
		/// <param name="fieldbusFrame">
		/// </param>
		public void Abort(string fieldbusFrame)
		{
			//do nothing...
		}
		#endregion

		# region Communication with DTMs
		
		/// <summary>
		/// Helper function to send an error message to the DTM.
		/// </summary>
		/// <param name="stError">The specific error message.</param>
		private void RespondErrorAndSetDtmsOffline(string stError, bool bSlaveTimeout)
		{
			try
			{	
				StringWriter stWriter = new StringWriter();
				XmlTextWriter writer = new XmlTextWriter(stWriter);
				writer.Formatting = Formatting.Indented;
				writer.WriteStartDocument();
				writer.WriteStartElement("FDT");
				writer.WriteAttributeString("xmlns", "x-schema:FDTCANopenCommunicationSchema.xml");
				writer.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
				writer.WriteStartElement("fdt:CommunicationError");
				// The no-connection message and slave timeouts map to "timeout". Every other error
				// maps to "notSupportedFeature".
				if (bSlaveTimeout || stError == Strings.Error_NoConnection)
				{
					writer.WriteAttributeString("communicationError", "timeout");
				}
				else
				{
					writer.WriteAttributeString("communicationError", "notSupportedFeature");
				}
				writer.WriteAttributeString("tag", stError);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndDocument();

				string stResponse = stWriter.ToString();
				// Keyed with the latest invoke id, so a reply may go to a newer request than the
				// one that failed.
				this._callback.TransactionResponse(_stInvokeID, stResponse);
			}
			catch
			{
				// The finally block still runs after this return, so DTMs are set offline even
				// when the reply could not be sent.
				return;
			}
			finally
			{
				// If there is no connection, set the DTMs of the top level device offline
                if ((stError == Strings.Error_NoConnection) && (null != APEnvironment.FdtIntegrationOrNull))
				{
                    Guid topLevelDeviceObjectGuid = GetTopLevelDeviceObjectGuid(_CANBusDevice.MetaObject.ProjectHandle, _CANBusDevice.MetaObject.ObjectGuid);
					if (topLevelDeviceObjectGuid != Guid.Empty)
					    APEnvironment.FdtIntegrationOrNull.SetDtmOffline(_CANBusDevice.MetaObject.ProjectHandle, topLevelDeviceObjectGuid);
				}
			}
		}


		/// <summary>
		/// Search the top level device object GUID of the currently handled device (since TLDOs may also have child nodes)
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="objectGuid"></param>
		/// <returns></returns>
        private Guid GetTopLevelDeviceObjectGuid(int nProjectHandle, Guid objectGuid)
        {
            try
            {
                IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                if (metaObj != null)
                {
                    // Walks up the parents until one has an empty parent Guid. A missing stub or
                    // an exception yields Guid.Empty.
                    while (metaObj != null)
                    {
                        if (Guid.Empty == metaObj.ParentObjectGuid)
                            return metaObj.ObjectGuid;
                        metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaObj.ParentObjectGuid);
                    }
                }
            }
            catch { }
			return Guid.Empty;
		}


		# endregion

		#region Service specific callbacks
		
		/// <summary>
		/// Callback method after sending network management instruction to CANopen target.
		/// </summary>
		/// <param name="result">Asynchronous result object.</param>
		public void NmtServiceFinished(IAsyncResult result)
		{
			bool bSentFrame = false;
			// Get back GUID
			System.Guid guidReferenceNumber = new System.Guid(this._stInvokeID);
			//Check return object
			if(result != null)
			{
				IFdtService service = result.AsyncState as IFdtService;

				if(service != null)
				{
					guidReferenceNumber = service.ReferenceNumber;

					if(service.ServiceResult != FdtServiceResults.FdtSuccess)
					{
						//…no connection to target exists...
						if(service.ServiceResult == FdtServiceResults.FdtUnkownService)
						{
							RespondErrorAndSetDtmsOffline(Strings.Error_Unkown_service, false);
						}
						else if(service.ServiceResult == FdtServiceResults.FdtNoLicense)
						{
							RespondErrorAndSetDtmsOffline(Strings.Error_NoLicense, false);
						}
						else if(service.ServiceResult == FdtServiceResults.FdtTimedOut)
						{
							RespondErrorAndSetDtmsOffline(Strings.Error_FDT_Busy, false);
						}
						else if(service.ServiceResult == FdtServiceResults.FdtFault)
						{
							RespondErrorAndSetDtmsOffline(Strings.Error_FDT_Blocked, false);
						}

						// Result codes not listed above return here without any reply.
						return;
					}
					//no error, create NMT response xml frame
					else
					{
						bSentFrame = true;
					}
				}

				// Send
				try
				{
					if(bSentFrame)
					{
						StringWriter stWriter=new StringWriter();
						XmlTextWriter writer=new XmlTextWriter(stWriter);
						writer.Formatting=Formatting.Indented;
						writer.WriteStartDocument();
						writer.WriteStartElement("FDT");
						writer.WriteAttributeString("xmlns", "x-schema:FDTCANopenCommunicationSchema.xml");
						writer.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
						writer.WriteStartElement("NMTResponse");
						writer.WriteAttributeString("communicationReference", this._guidCommunicationReference.ToString());
						writer.WriteEndElement();
						writer.WriteEndElement();
						writer.WriteEndDocument();

						//Send to DTMs via ComManager
						string s = stWriter.ToString();
						// Reply key is the service's reference number in upper case. Without a
						// service object, the parsed invoke id is used.
						string refKey=guidReferenceNumber.ToString().ToUpperInvariant();
						this._callback.TransactionResponse(refKey, s);
					}
				}
				catch
				{
					return;
				}
			}
			
			return;
		}

		/// <summary>
		/// Callback method after sending read/write service request to a CANopen target.
		/// </summary>
		/// <param name="result">Asynchronous result object.</param>
		public void SdoServiceFinished(IAsyncResult result)
		{
			bool bSentFrame = false;

			// Get back GUID
			System.Guid guidReferenceNumber = new System.Guid(this._stInvokeID);

			byte[] payload = new byte[0];

			// Cleared first, so every completion path frees the next SDO request, including the
			// error returns.
			this._bSDORequestPending = false;

			CANopenSdoCommands sdoResult = CANopenSdoCommands.SDOERROR;

			//Zero pointer simulated slave (e.g. Ixx modules)
			if (result == null)
			{
				bSentFrame = true;
			}
			else
			{
				//Check return object
				IFdtService service = result.AsyncState as IFdtService;

				if(service != null)
				{
					guidReferenceNumber = service.ReferenceNumber;

					if(service.ServiceResult != FdtServiceResults.FdtSuccess)
					{
						//…no connection to target exists...
						if(service.ServiceResult == FdtServiceResults.FdtUnkownService)
						{
							RespondErrorAndSetDtmsOffline(Strings.Error_Unkown_service, false);
						}
						else if(service.ServiceResult == FdtServiceResults.FdtNoLicense)
						{
							RespondErrorAndSetDtmsOffline(Strings.Error_NoLicense, false);
						}
						else if(service.ServiceResult == FdtServiceResults.FdtTimedOut)
						{
							RespondErrorAndSetDtmsOffline(Strings.Error_FDT_Busy, false);
						}
						else if(service.ServiceResult == FdtServiceResults.FdtFault)
						{
							RespondErrorAndSetDtmsOffline(Strings.Error_FDT_Blocked, false);
						}

						return;
					}
					//no error, create SDO xml frame
					else
					{
						bSentFrame = true;

						//retrieve protocol
						CANopenSDOService sdoservice = service.FieldbusService as CANopenSDOService;
						if (sdoservice != null)
						{
							sdoResult = sdoservice.sdoCommand;

							if (sdoservice.byData != null)
								payload = sdoservice.byData;
						}
					}
				}
			}						

			// Send
			try
			{
				if (bSentFrame)
				{
					// An abort response is forwarded as a transaction abort instead of an XML
					// reply.
					if (sdoResult != CANopenSdoCommands.SDOABORTRESPONSE)
					{
						StringWriter stWriter = new StringWriter();
						XmlTextWriter writer = new XmlTextWriter(stWriter);
						writer.Formatting = Formatting.Indented;
						writer.WriteStartDocument();
						writer.WriteStartElement("FDT");
						writer.WriteAttributeString("xmlns", "x-schema:FDTCANopenCommunicationSchema.xml");
						writer.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

						if (sdoResult == CANopenSdoCommands.SDOWRITERESPONSE)
						{
							writer.WriteStartElement("SDODownloadResponse");
							writer.WriteAttributeString("communicationReference", this._guidCommunicationReference.ToString());
							writer.WriteEndElement();
						}

						if (sdoResult == CANopenSdoCommands.SDOREADRESPONSE)
						{
							writer.WriteStartElement("SDOUploadResponse");
							writer.WriteAttributeString("communicationReference", this._guidCommunicationReference.ToString());
							writer.WriteStartElement("fdt:CommunicationData");
							writer.WriteAttributeString("byteArray", ConvertHelper.ToBinHexString(payload));
							writer.WriteEndElement();
							writer.WriteEndElement();
						}

						if (sdoResult == CANopenSdoCommands.SDOERROR)
						{
							//Create error
							ulong error = 0;
							if (result != null)
							{
								// Payload bytes are combined little-endian. For example, bytes 00
								// 00 04 05 give 0x05040000.
								for (int i = payload.Length - 1; i >= 0; --i)
								{
									error <<= 8;
									error += payload[i];
								}

								// An error code of 0, such as from an empty payload, is treated
								// like the protocol timeout and reported as a slave timeout.
								if (error == CANConstants.SDO_PROTOCOL_TIMEOUT || error == 0)
									RespondErrorAndSetDtmsOffline(String.Format(Strings.Error_SDOErrorTimeout, error.ToString("X")), true);
								else
									RespondErrorAndSetDtmsOffline(String.Format(Strings.Error_SDOError, error.ToString("X")), false);
							}
							else
							{
								RespondErrorAndSetDtmsOffline(Strings.Error_NoConnection, false);
							}

							// Returning here leaves the writer's document unfinished, since the
							// error has already been sent separately.
							return;
						}

						writer.WriteEndElement();
						writer.WriteEndDocument();

						//Send to DTMs via ComManager
						string stResponse = stWriter.ToString();
						string refKey = guidReferenceNumber.ToString().ToUpperInvariant();
						this._callback.TransactionResponse(refKey, stResponse);
					}
					else
					{
						//Send Abort to DTMs via ComManager
						this._callback.TransactionAbort( this._guidCommunicationReference.ToString() );
					}
				}
			}
			catch
			{
				return;
			}

			return;
		}

		public void EmcyServiceFinished(IAsyncResult result)
		{
			// Get back GUID
			Guid guidReferenceNumber = new Guid(this._stInvokeID);

			// A null result throws here, unlike the SDO and NMT callbacks.
			IFdtService service = result.AsyncState as IFdtService;
			if (service != null && this._bEmcySubscripted)
			{
				guidReferenceNumber = service.ReferenceNumber;

				//...no connection to target exists...
				if (service.ServiceResult == FdtServiceResults.FdtUnkownService)
					RespondErrorAndSetDtmsOffline(Strings.Error_Unkown_service, false);

				//…no connection to target exists...
				else if (service.ServiceResult == FdtServiceResults.FdtNoLicense)
					RespondErrorAndSetDtmsOffline(Strings.Error_NoLicense, false);

				//…timed out…
				else if (service.ServiceResult == FdtServiceResults.FdtTimedOut)
					RespondErrorAndSetDtmsOffline(Strings.Error_FDT_Busy, false);

				//device fault (e.g. already communicating to DTM)...
				if (service.ServiceResult == FdtServiceResults.FdtFault)
				{
					RespondErrorAndSetDtmsOffline(Strings.Error_FDT_Blocked, false);
					return;
				}

				if (service.ServiceResult == FdtServiceResults.FdtSuccess && 
					service.FieldbusService is CANopenEmergencyReadService)
				{
					uint uiEmergencyCode = (service.FieldbusService as CANopenEmergencyReadService).uiEmergencyErrorCode;
					byte byEmergencyRegister = (service.FieldbusService as CANopenEmergencyReadService).byErrorRegister;
					byte[] abyMSErrorCode = (service.FieldbusService as CANopenEmergencyReadService).abyManufacturerSpecificErrorCode;

					try
					{
						StringWriter stWriter = new StringWriter();
						XmlTextWriter writer = new XmlTextWriter(stWriter);
						writer.Formatting = Formatting.Indented;
						writer.WriteStartDocument();
						writer.WriteStartElement("FDT");
						writer.WriteAttributeString("xmlns", "x-schema:FDTCANopenCommunicationSchema.xml");
						writer.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
						writer.WriteStartElement("EMCYWrite");
						writer.WriteAttributeString("communicationReference", this._guidCommunicationReference.ToString());
						writer.WriteAttributeString("emergencyErrorCode", uiEmergencyCode.ToString());
						writer.WriteAttributeString("errorRegister", byEmergencyRegister.ToString());
						writer.WriteAttributeString("manufacturerSpecificErrorCode", ConvertHelper.ToBinHexString(abyMSErrorCode));
						writer.WriteEndElement();
						writer.WriteEndElement();
						writer.WriteEndDocument();

						//Send to DTMs via ComManager
						string s = stWriter.ToString();
						string refKey = guidReferenceNumber.ToString().ToUpperInvariant();
						this._callback.TransactionResponse(refKey, s);
					}
					catch
					{
					}
				}
			}

			//Start EMCY again if not stop was received
			if (this._bEmcySubscripted)
				this._onlineService.CANopenEmergency((byte)_uiNodeID,
					guidReferenceNumber,
					(ushort)_uiEmcyId,
					new AsyncCallback(EmcyServiceFinished));
		}
		
		#endregion

        private delegate void ConnectInPrimaryDelegate(CANopenOnlineService onlineService);
        private delegate void DisconnectInPrimaryDelegate(CANopenOnlineService onlineService);
	}
}
