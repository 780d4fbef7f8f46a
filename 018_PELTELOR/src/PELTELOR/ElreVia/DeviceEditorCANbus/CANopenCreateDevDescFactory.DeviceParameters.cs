/*
 * Turns a CANopen device description delivered as XML into parameters on the device's remote
 * connector and into device-parameter SDOs. The steps run in a fixed order. If the device's
 * ignoreDtmProcessChannels attribute is TRUE, the method stops and changes nothing. Otherwise it
 * parses the first matching UserDefinedBus into flags and an ODObject list. It then opens the
 * device for modification and creates or updates one parameter group after another: general
 * options, heartbeat, node guarding, sync, time stamp, emergency, PDOs, COB-IDs, supported
 * functions and device type. Last, it replaces the stored DeviceParameter SDOs and calls
 * SetObject. Every XML lookup after parsing uses the prefix and userParamNode found during
 * parsing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.DeviceEditorCANbus;
using PELTELOR.ElreVia.DeviceEditorCANbus.COBID;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.CanEdsFile;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// Factory class to create a description object for creating device parameters.
	/// </summary>
	public partial class CANopenCreateDevDescFactory : IFdtCreateDevDescFactory3
	{
		/// <summary>
		///   <para>Creates the device parameters based on the specified XML description.</para>
		/// </summary>
		/// <param name="xml">
		///   <para>An xml document which represents the device description.</para>
		/// </param>
		/// <param name="nProjectHandle">
		///   <para>The handle of the project which holds the device.</para>
		/// </param>
		/// <param name="ObjectGuid">
		///   <para>The Guid of the device object.</para>
		/// </param>
		/// <param name="xmlProcessChannels">
		///   <para>Optional xml documents which represent more process object descriptions.</para>
		/// </param>
		/// <returns>
		///   <para>Returns <b>true</b> if creating succeeded, otherwise false.</para>
		/// </returns>
		public bool CreateDeviceParameters(XmlDocument xml, int nProjectHandle, Guid ObjectGuid, List<XmlDocument> xmlProcessChannels)
		{
			// Holds one ODObject per DeviceParam entry. Near the end it is added to the SDOHelper
			// list after every SDO of type DeviceParameter has been removed, so an empty list
			// still clears those SDOs.
			List<ODObject> sdoList = new List<ODObject>();

			// Namespace prefix of the DeviceList element plus a colon. Every later tag lookup
			// prepends it, so with prefix fdt the code searches for "fdt:NetworkManagement",
			// "fdt:GuardTime" and so on.
			string prefix = string.Empty;
			XmlNodeList userDefBusNodes = xml.GetElementsByTagName("UserDefinedBus");
			XmlNode userParamNode = null;
			// Filled from the canNodeID attribute of NetworkManagement, and stays 0 when that
			// attribute is missing or not a decimal number. It is later passed to
			// CobIdHelper.CalcCobId for the emergency and PDO COB-IDs.
			uint CANopenConfigCobId = 0;
			bool supportsGroupMessaging = false;
			bool supportsDynamicPDOs = false;
			bool supportsBootUpSlave = false;

			// get offered data type conversion object
			IConverterFromIEC iconverter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

			// Reads the device read-only to test its ignoreDtmProcessChannels attribute. The
			// comparison ignores case, and a match returns true before the XML is touched.
			IDeviceObject curDevice = DeviceObjectHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, ObjectGuid));
			if (curDevice != null)
			{
				string strIgnore = curDevice.Attributes["ignoreDtmProcessChannels"];
				if (strIgnore != null)
				{
					if (strIgnore.ToUpperInvariant() == "TRUE")
					{
						return true;
					}
				}
			}
			// Only the first UserDefinedBus whose inner XML contains the text "canNodeID" anywhere
			// is used. The break at its end stops the outer loop even when that bus has no
			// DeviceList child, and then userParamNode stays null and the method returns false.
			if (userDefBusNodes != null && userDefBusNodes.Count >= 1)
			{
				foreach (XmlNode node in userDefBusNodes)
				{
					if (node.InnerXml.Contains("canNodeID"))
					{
						// Matches any child whose qualified name contains "DeviceList", prefixed
						// or not. The break after the DeviceParam handling means only the first
						// such child is processed.
						foreach (XmlNode childNode in from value in node.ChildNodes.Cast<XmlNode>() where value.Name.Contains("DeviceList") select value)
						{
							// userParamNode is the DeviceList element that every later
							// FindXmlNodeRecursive lookup starts from.
							prefix = childNode.GetPrefixOfNamespace(childNode.NamespaceURI) + ":";
							userParamNode = childNode;

							// XmlNode has no GetElementsByTagName, so the whole bus element is
							// copied into its own document. The tag searches below then cover this
							// bus only, not the rest of the description.
							XmlDocument newXmlDoc = new XmlDocument();
							newXmlDoc.LoadXml(node.OuterXml);

							// The flags are read only when exactly one NetworkManagement element
							// exists. With none or several, the node id stays 0 and the three
							// feature flags stay false.
							XmlNodeList userDefBusList = newXmlDoc.GetElementsByTagName(prefix + "NetworkManagement");
							if (userDefBusList != null && userDefBusList.Count == 1)
							{
								foreach (XmlAttribute attribute in userDefBusList[0].Attributes)
								{
									if (attribute.Name.Equals("canNodeID"))
									{
										// Attribute names are compared as written, so only
										// unprefixed attributes match. An attribute named
										// fdt:canNodeID would be ignored.
										uint.TryParse(attribute.Value, out CANopenConfigCobId);

										continue;
									}

									if (attribute.Name.Equals("groupMessaging"))
									{
										// Only the exact text "1" sets a feature flag. "true" or
										// "TRUE" leave it false.
										supportsGroupMessaging = (attribute.Value == "1");

										continue;
									}

									if (attribute.Name.Equals("dynamicChannels"))
									{
										supportsDynamicPDOs = (attribute.Value == "1");

										continue;
									}

									if (attribute.Name.Equals("bootUpSlave"))
									{
										supportsBootUpSlave = (attribute.Value == "1");

										continue;
									}
								}
							}

							// When the list is null or empty, the break leaves the DeviceList loop
							// with userParamNode already set. The method then continues with an
							// empty sdoList and still rewrites the device parameters.
							XmlNodeList userParamNodes = newXmlDoc.GetElementsByTagName(prefix + "DeviceParam");
							if (userParamNodes == null)
							{
								break;
							}

							if (userParamNodes.Count <= 0)
							{
								break;
							}

							foreach (XmlNode childNode2 in userParamNodes)
							{
								// Builds one ODObject from the attributes index, subIndex and
								// deviceParamValue. Other attributes in the element, such as
								// dataType or objectName, are not read.
								ODObject sdoObject = new ODObject();

								foreach (XmlAttribute attribute in childNode2.Attributes)
								{
									if (attribute.Name.Equals("index"))
									{
										// Index and sub-index are parsed as decimal, so
										// index="4099" gives 0x1003. A value that does not parse
										// becomes 0, because TryParse assigns its out value in any
										// case.
										uint.TryParse(attribute.Value, out sdoObject.uiIndex);
									}
									else if (attribute.Name.Equals("subIndex"))
									{
										ushort.TryParse(attribute.Value, out sdoObject.usSubIndex);
									}
									else if (attribute.Name.Equals("deviceParamValue"))
									{
										//e.g. <DeviceParam fdt:index="4099" fdt:subIndex="0" fdt:deviceParamValue="4" fdt:dataType="Unsigned8" fdt:accessRights="read/write" fdt:objectName="parameter1"/>
										// notice: The fdt:deviceParamValue attribute is written in big endian format, data values with word and double word length in little endian!!!

										long value;

										// The number of hex digits sets the object width. One or
										// two digits give 8 bits, three or four give 16 bits, and
										// five to eight give 32 bits. The word and double-word
										// branches swap byte order before storing the value as an
										// IEC literal beginning with "16#".
										switch (attribute.Value.Length)
										{
											case 1:
											case 2:
												sdoObject.uiBitSize = 8;  // byte
												// Byte values are copied unparsed, so "4" becomes
												// "16#4" and any text, hex or not, passes through
												// unchanged.
												sdoObject.sValue = "16#" + attribute.Value;
												break;
											case 3:
											case 4:
												sdoObject.uiBitSize = 16;  // word (WORD)
												// Example: "1234" parses as hex 0x1234 and is
												// swapped to 0x12 + 0x3400 = 0x3412, giving
												// "16#3412". Convert.ToString drops leading zeros
												// and writes lowercase, so "1200" (0x1200) becomes
												// 0x0012 and gives "16#12".
												if (long.TryParse(attribute.Value, NumberStyles.AllowHexSpecifier, NumberFormatInfo.InvariantInfo, out value))
												{
													// HBYTE-LBYTE nach LBYTE-HBYTE
													value = ((value & 0xFF00) >> 8) + ((value & 0xFF) << 8);
													sdoObject.sValue = "16#" + Convert.ToString(value, 16);
												}
												else
												{
													Debug.Fail("Failed to parse unexpected 'DeviceParamValue' from DTM: " + attribute.Value); //should not happen
													// Debug.Fail only has an effect in debug builds. A
													// release build continues with the unswapped text
													// behind "16#".
													sdoObject.sValue = "16#" + attribute.Value; // reject unexpected DeviceParamValue-format and simply overwrite it
												}
												break;
											case 5:
											case 6:
											case 7:
											case 8:
												sdoObject.uiBitSize = 32;  // double word
												// Example: "12345678" becomes 0x78563412 and gives
												// "16#78563412". Shorter input is treated as
												// zero-padded to four bytes, so "12345" (bytes 00 01
												// 23 45) becomes 0x45230100. Because the value is a
												// long, the shifted bytes cannot overflow.
												if (long.TryParse(attribute.Value, NumberStyles.AllowHexSpecifier, NumberFormatInfo.InvariantInfo, out value))
												{
													// HhHLHbHL nach HLHbHHHh
													value = ((value & 0xFF000000) >> 24) + ((value & 0x00FF0000) >> 8) + ((value & 0x0000FF00) << 8) + ((value & 0x000000FF) << 24);
													sdoObject.sValue = "16#" + Convert.ToString(value, 16);
												}
												else
												{
													Debug.Fail("Failed to parse unexpected 'DeviceParamValue' from DTM: " + attribute.Value); //should not happen
													sdoObject.sValue = "16#" + attribute.Value; // reject unexpected DeviceParamValue-format and simply overwrite it
												}
												break;
											default:
												Debug.Fail("Unexpected 'DeviceParamValue' from DTM: " + attribute.Value); //should not happen
												// Covers an empty value and values longer than eight
												// digits. An empty value still produces "16#", which
												// is not string.Empty.
												sdoObject.uiBitSize = 8;
												sdoObject.sValue = "16#" + attribute.Value;
												break;
										}
									}
								}

								// Every switch branch above starts the value with "16#". Whether
								// an entry is skipped here therefore depends only on the value a
								// new ODObject starts with when deviceParamValue is missing.
								if (sdoObject.sValue != string.Empty) //otherwise xml difference between CANopen-DTMs could fail to create the complete IConfigVariables list in CANopenStackMapping => list out of bounds at runtime
								{
									sdoList.Add(sdoObject);
								}
							}

							break;
						}
						break;
					}
				}
			}

			// A null userParamNode means no usable bus or DeviceList was found. The method returns
			// false before the device is opened for modification.
			if (userParamNode == null)
			{
				return false;
			}

			try
			{
				// The using block disposes the modifiable device object on every exit, including
				// the early returns from the catch blocks.
				using (ModifiableDeviceObjectFromEditor deviceObject = new ModifiableDeviceObjectFromEditor(nProjectHandle, ObjectGuid, null))
				{
					IDeviceObject canopenDevice = deviceObject.Device;
					IConnector canopenConnector = null;

					// A device with no connectors skips all parameter work, and the method still
					// returns true.
					if (canopenDevice != null && canopenDevice.Connectors.Count > 0)
					{
						Version configVersion = CANConfigVersionManager.GetConfigVersion(CANHelper.GetCanOpenManagerDevice(canopenDevice));

						canopenConnector = CANHelper.GetRemoteDeviceConnector(canopenDevice);

						IParameterSet2 cANParamSet = null;
						IStringTable table = null;
						// If the host parameter set cannot be cast to IParameterSet2, the empty
						// catch swallows the error and both cANParamSet and table remain null.
						try
						{
							cANParamSet = (IParameterSet2)canopenConnector.HostParameterSet;
							table = cANParamSet.StringTable;
						}
						catch { }

						IParameter cANParam = null;

						// The three root-level sections are fetched or created before any
						// parameter is added, so later AddParameter and GetOrCreateSection calls
						// can use them as parents.
						IParameterSection2 cANParamSectionSupportedFunctions = ParameterHelper.GetOrCreateSection(cANParamSet, null, "SupportedFunctions", "Supported Functions");
						IParameterSection2 cANParamSectionCAN = ParameterHelper.GetOrCreateSection(cANParamSet, null, "CAN-Parameter");
						ParameterHelper.GetOrCreateSection(cANParamSet, null, "PDOs");

						if (cANParamSet != null && cANParamSectionCAN != null)
						{
							// General options and expert settings are created only when missing.
							// On a later run, values already set on them are left alone.
							if (!cANParamSet.Contains(CANConstants.CAN_DEVICE_GENERALOPTIONS))
							{
								IStringRef sr1 = table.CreateStringRef(string.Empty, string.Empty, string.Empty);
								IStringRef sr2 = table.CreateStringRef(string.Empty, string.Empty, "General Options");
								cANParam = cANParamSet.AddParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS, sr2, sr1, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "localTypes:" + CANConstants.CAN_BITFIELD_FLAGS_Options, cANParamSectionCAN);
								if (cANParam != null)
								{
									// The four option flags are set to False only when the
									// bitfield is first created.
									cANParam.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_DCF_WRITE].Value = bool.FalseString;
									cANParam.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS].Value = bool.FalseString;
									cANParam.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_NOTINITIALIZE].Value = bool.FalseString;
									cANParam.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE].Value = bool.FalseString;
								}
							}

							if (!cANParamSet.Contains(CANConstants.CAN_DEVICE_EXPERTSETTINGS))
							{
								IStringRef sr1 = table.CreateStringRef(string.Empty, string.Empty, string.Empty);
								IStringRef sr2 = table.CreateStringRef(string.Empty, string.Empty, "Expert Settings");
								cANParam = cANParamSet.AddParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS, sr2, sr1, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "std:DWORD", cANParamSectionCAN);
								// set default value false/off
								cANParam.Value = bool.FalseString;

								// The expert settings value is set to False and SetDownload(false)
								// is called, but only when the parameter implements IParameter4.
								if (cANParam is IParameter4)
								{
									(cANParam as IParameter4).SetDownload(false);
								}
							}
						}

						// These flags are gathered by the sections below and written into the
						// SupportedFunctions bitfield near the end. A flag stays false when its
						// XML element is absent.
						bool hasNodeGuarding = false;
						bool hasHearbeatingConsuming = false;
						bool hasHearbeatingProducing = false;

						bool hasTimestamp = false;

						bool hasSync = false;
						bool hasSyncWindowLength = false;

						bool hasEmergency = false;
						bool hasEmergencyInhibitTime = false;

						UInt32 cobId = 0;

						// The heartbeat producer parameter is written only when it does not exist
						// yet, or when the DTM value had to be rounded to the cycle. An existing
						// parameter with an already aligned DTM value is not rewritten.
						bool writeHeartbeatProducer = false;

						//ProducerHeartbeatTime to control heartbeat.ProducerHeartbeatTime (HeartbeatText)
						//<ProducerHeartbeatTime fdt:readOnly="1" producerHeartbeatTime="0" />
						XmlNode producerHeartbeatNode = FindXmlNodeRecursive(userParamNode, prefix + "ProducerHeartbeatTime");
						if (producerHeartbeatNode != null)
						{
							string sValue = string.Empty;
							UInt32 heartbeatDTMValue = 0;
							bool heartbeatProducerMissing = false;

							// try to read an offered value ...
							XmlAttribute attribute = producerHeartbeatNode.Attributes["producerHeartbeatTime"];
							// This is checked before anything is created, so it tells whether a
							// zero DTM value may be replaced by the manager's heartbeat time.
							if (cANParamSet != null && !cANParamSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
							{
								// the producer time parameter has not been created yet
								heartbeatProducerMissing = true;
							}
							// Producer support is reported as soon as the attribute exists. If the
							// manager is missing or the value fails to parse, the value written is
							// "0".
							if (attribute != null)
							{
								IDeviceObject manager = CANHelper.GetCanOpenManagerDevice(canopenDevice);
								if (manager != null)
								{
									// fetch optional heartbeat time of the manager ...
									int heartbeatCoreEnable = 0;
									// Reads the manager's heartbeat time. It stays 0 when the
									// connector, the parameter or a parsable value is missing.
									IConnector managerConnector = CANHelper.GetCANManagerConnector(manager);
									if (managerConnector != null && managerConnector.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATTIME))
									{
										IParameter cANHostParam = managerConnector.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATTIME);
										if (cANHostParam != null && !String.IsNullOrEmpty(cANHostParam.Value))
										{
											// fetch offered heartbeatTime ...
											int.TryParse(cANHostParam.Value, out heartbeatCoreEnable);
										}
									}

									// normalize value to the bus cycle ...
									int heartbeatCoreRemain = 0;
									// The bus task cycle time divided by 1000 is the grid that
									// heartbeat times are rounded to. A factor of 0 turns rounding
									// off.
									long factor = CANHelper.GetBusTaskCycleTime(manager as IDeviceObject2) / 1000;
									if (factor != 0)
									{
										heartbeatCoreRemain = heartbeatCoreEnable % (int)factor;
									}
									// Rounds to the nearest multiple, with halves rounded up.
									// Example: heartbeat 25, factor 10 gives remainder 5, then (25
									// + 5) / 10 * 10 = 30.
									if (factor != 0 && heartbeatCoreRemain != 0)
									{
										heartbeatCoreEnable = (int)((heartbeatCoreEnable + factor / 2) / factor) * (int)factor;
									}

									// try to read the offered value ...
									if (uint.TryParse(attribute.Value, out heartbeatDTMValue))
									{
										// A new parameter takes the DTM value as is; only a zero
										// value is replaced, by the rounded manager time. An
										// existing parameter is rewritten only when the DTM value
										// is off the grid. Example: 1005 with factor 10 gives
										// (1005 + 5) / 10 * 10 = 1010. The ushort cast keeps the
										// low 16 bits, so a rounded 70000 becomes 4464.
										if (heartbeatProducerMissing)
										{
											// if the value is zero take the heartbeat time of the manager
											if (heartbeatDTMValue == 0)
											{
												heartbeatDTMValue = (uint)heartbeatCoreEnable;
											}

											writeHeartbeatProducer = true;
										}
										else if (factor != 0 && (long)heartbeatDTMValue % factor != 0)
										{
											//corresponds to NormalizeHeartbeatTime() in corelayer
											heartbeatDTMValue = (ushort)(((long)heartbeatDTMValue + factor / 2) / factor * factor);

											writeHeartbeatProducer = true;
										}
									}
								}

								// sValue holds the value after any replacement or rounding. It is
								// "0" when the manager is null or the attribute did not parse.
								sValue = heartbeatDTMValue.ToString();
								hasHearbeatingProducing = true;
							}

							// A new producer parameter is added with type UINT in a Heartbeating
							// subsection of CAN-Parameter.
							if (cANParamSet != null && hasHearbeatingProducing && writeHeartbeatProducer)
							{
								IParameterSection2 cANParamHeartbeatingSec = ParameterHelper.GetOrCreateSection(cANParamSet, cANParamSectionCAN, "Heartbeating");
								if (cANParamHeartbeatingSec != null)
								{
									if (!cANParamSet.Contains(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME))
									{
										IStringRef sr1 = table.CreateStringRef(string.Empty, string.Empty, string.Empty);
										IStringRef sr2 = table.CreateStringRef(string.Empty, string.Empty, "Heartbeat-Producer Time");
										cANParam = cANParamSet.AddParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME, sr2, sr1, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "std:UINT", cANParamHeartbeatingSec);
									}
									else
									{
										cANParam = cANParamSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME);
									}

									if (cANParam != null) //not added if locked by SIL
									{
										cANParam.Value = sValue;

										if (configVersion >= new Version(3, 5, 1, 0) && cANParam is IParameter4)
										{
											// only download a producer time other than zero
											(cANParam as IParameter4).SetDownload(heartbeatDTMValue != 0);
										}
									}
								}
							}
						}

						//ConsumerHeartbeatTimeList
						//<ConsumerHeartbeatTimeList>
						//<ConsumerHeartbeatTime fdt:readOnly="1" consumerHeartbeatTime="0" />
						XmlNode heartbeatConsumerTimeNodeSection = FindXmlNodeRecursive(userParamNode, prefix + "ConsumerHeartbeatTimeList");
						// Consumer support is reported as soon as the list element exists, even
						// when it holds no usable entries.
						if (heartbeatConsumerTimeNodeSection != null)
						{
							hasHearbeatingConsuming = true;

							// i counts only ConsumerHeartbeatTime children that carry the
							// attribute. Each one gets its own parameter id, 16 apart.
							int i = 0;
							foreach (XmlNode heartbeatConsumerTimeNode in heartbeatConsumerTimeNodeSection)
							{
								if (heartbeatConsumerTimeNode.Name != prefix + "ConsumerHeartbeatTime")
								{
									continue;
								}

								bool bHeartbeatEnable = false;
								int iHeartbeatRemain = 0;
								UInt16 iHeartbeatConfigurationNode_ID = 0;
								UInt16 iHeartbeatConfigurationHeartbeatTime = 0;
								// Defaults to 150, which the division by 100 below treats as a
								// percentage of the heartbeat time.
								UInt16 iHeartbeatConfigurationSynchronousWindow = 150;

								string sValue = string.Empty;

								// try to read an offered value ...
								XmlAttribute attribute = heartbeatConsumerTimeNode.Attributes["consumerHeartbeatTime"];
								if (attribute != null)
								{
									i++;
									sValue = attribute.Value;

									if (cANParamSet != null)
									{
										IParameterSection2 CANHeartbeatingSec = ParameterHelper.GetOrCreateSection(cANParamSet, cANParamSectionCAN, "Heartbeating");

										IParameterSection2 cANParamHeartbeatingSec = ParameterHelper.GetOrCreateSection(cANParamSet, CANHeartbeatingSec, "Heartbeating-Consuming");
										if (cANParamHeartbeatingSec != null)
										{
											// Example: the third counted entry gets
											// CAN_DEVICE_HEARTBEATCONSUMER1 + 32 and the name
											// "Heartbeating-Consuming3".
											long heartbeatID = CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + ((i - 1) * 16);

											// Existing consumer parameters are left untouched.
											// Only a newly created one gets node id and time
											// values.
											if (!cANParamSet.Contains(heartbeatID))
											{
												IStringRef sr1 = table.CreateStringRef(string.Empty, string.Empty, string.Empty);
												IStringRef sr2 = table.CreateStringRef(string.Empty, string.Empty, "Heartbeating-Consuming" + i.ToString());
												cANParam = cANParamSet.AddParameter(heartbeatID, sr2, sr1, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "localTypes:" + CANConstants.CAN_STRUCT_HEARTBEAT, cANParamHeartbeatingSec);

												if (cANParam != null)
												{
													IDeviceObject manager = CANHelper.GetCanOpenManagerDevice(canopenDevice);
													if (manager != null)
													{
														IConnector managerConnector = CANHelper.GetCANManagerConnector(manager);
														if (managerConnector != null)
														{
															// The enable value read here is not used in the rest
															// of this method.
															if (managerConnector.HostParameterSet.Contains(CANConstants.CAN_HEARTBEATENABLE))
															{
																IParameter cANHostParam = managerConnector.HostParameterSet.GetParameter(CANConstants.CAN_HEARTBEATENABLE);
																if (!String.IsNullOrEmpty(cANHostParam.Value))
																{
																	bool.TryParse(cANHostParam.Value, out bHeartbeatEnable);
																}
															}

															if (managerConnector.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATNODEID))
															{
																IParameter cANHostParam = managerConnector.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATNODEID);
																if (!String.IsNullOrEmpty(cANHostParam.Value))
																{
																	UInt16.TryParse(cANHostParam.Value, out iHeartbeatConfigurationNode_ID);
																}
															}

															if (managerConnector.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATTIME))
															{
																IParameter cANHostParam = managerConnector.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATTIME);
																if (!String.IsNullOrEmpty(cANHostParam.Value))
																{
																	UInt16.TryParse(cANHostParam.Value, out iHeartbeatConfigurationHeartbeatTime);
																}
															}

															// The presence check runs on the manager's set, but
															// the ratio is read from the device's own connector.
															// A null or empty result there keeps the 150
															// default.
															if (managerConnector.HostParameterSet.Contains(CANConstants.CAN_HEARRTBEATRATIO))
															{
																IParameter cANHostParam = canopenConnector.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATRATIO);
																if (cANHostParam != null && !String.IsNullOrEmpty(cANHostParam.Value))
																{
																	UInt16.TryParse(cANHostParam.Value, out iHeartbeatConfigurationSynchronousWindow);
																}
															}
														}

														// Example: manager time 100 and ratio 150 give 100 *
														// 150 / 100 = 150. With a sync cycle of 20, the
														// remainder 10 rounds this to (150 + 10) / 20 * 20 =
														// 160.
														long syncCycle = CANHelper.GetBusTaskCycleTime(manager as IDeviceObject2) / 1000;
														iHeartbeatRemain = iHeartbeatConfigurationHeartbeatTime * iHeartbeatConfigurationSynchronousWindow / 100;
														if (syncCycle != 0 && iHeartbeatRemain % syncCycle != 0)
														{
															//corresponds to NormalizeHeartbeatTime() in corelayer
															iHeartbeatRemain = (int)((iHeartbeatRemain + syncCycle / 2) / syncCycle * syncCycle);
														}
													}

													// Only an empty value or the exact text "0" is
													// replaced by the computed time, which stays 0 when
													// no manager was found. Text such as "00" is kept.
													if (sValue == string.Empty || sValue == "0")
													{
														sValue = iHeartbeatRemain.ToString();
													}

													// The consumed node id comes from the manager's
													// heartbeat node id setting, not from the XML entry.
													cANParam.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID].Value = iHeartbeatConfigurationNode_ID.ToString();
													cANParam.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME].Value = sValue;
												}
											}
										}
									}
								}
							}
						}

						//GuardTime
						//<GuardTime fdt:readOnly="1" guardTime="1000" />
						XmlNode guardTimeNodeSection = FindXmlNodeRecursive(userParamNode, prefix + "GuardTime");
						// Node guarding support depends only on the guardTime attribute. The life
						// time factor is optional and becomes an empty string when missing.
						if (guardTimeNodeSection != null)
						{
							bool hasWriteAccess = false;
							string sGuardTimeValue = string.Empty;
							string sLifeTimeFactorValue = string.Empty;

							// try to read an offered guardTime ...
							XmlAttribute attribute = guardTimeNodeSection.Attributes["fdt:writeAccess"];
							if (attribute != null)
							{
								hasWriteAccess = attribute.Value == "1";
							}

							attribute = guardTimeNodeSection.Attributes["guardTime"];
							if (attribute != null)
							{
								sGuardTimeValue = attribute.Value;

								hasNodeGuarding = true;
							}

							// This lookup starts from userParamNode, not from the GuardTime
							// element. A writeAccess attribute on LifeTimeFactor overrides the one
							// on GuardTime.
							XmlNode lifeTimeFactorNode = FindXmlNodeRecursive(userParamNode, prefix + "LifeTimeFactor");
							if (lifeTimeFactorNode != null)
							{
								attribute = lifeTimeFactorNode.Attributes["fdt:writeAccess"];
								if (attribute != null)
								{
									hasWriteAccess = attribute.Value == "1";
								}

								// try to read an offered lifeTimeFactor ...
								attribute = lifeTimeFactorNode.Attributes["lifeTimeFactor"];
								if (attribute != null)
								{
									sLifeTimeFactorValue = attribute.Value;
								}
							}

							if (cANParamSet != null && hasNodeGuarding && cANParamSectionCAN != null)
							{
								// Write access "1" gives ReadWrite and anything else gives Read.
								// The right is applied only when the parameter is created.
								AccessRight accessRight = AccessRight.ReadWrite;
								if (hasWriteAccess == false)
								{
									accessRight = AccessRight.Read;
								}

								if (!cANParamSet.Contains(CANConstants.CAN_DEVICE_NODEGUARDING))
								{
									IStringRef sr1 = table.CreateStringRef(string.Empty, string.Empty, string.Empty);
									IStringRef sr2 = table.CreateStringRef(string.Empty, string.Empty, "Nodeguarding");
									cANParam = cANParamSet.AddParameter(CANConstants.CAN_DEVICE_NODEGUARDING, sr2, sr1, AccessRight.Read, accessRight, ChannelType.None, "localTypes:" + CANConstants.CAN_STRUCT_NODEGUARDING, cANParamSectionCAN);
								}
								else
								{
									cANParam = cANParamSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
								}

								if (cANParam != null) //not added if locked by SIL
								{
									// Both sub-values are overwritten on every run, including on
									// an existing parameter.
									cANParam.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value = sGuardTimeValue;
									cANParam.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value = sLifeTimeFactorValue;

									if (configVersion >= new Version(3, 5, 1, 0) && cANParam is IParameter4)
									{
										// only allow download if guardTime and lifeTimeFactor are both set
										try
										{
											object integerValue;
											TypeClass dummy;
											// GetInteger converts the stored IEC values. Example:
											// guard time 1000 with factor 3 enables download,
											// while factor 0 disables it. Any exception, such as a
											// conversion failure or a ToUInt16 overflow, leaves
											// the download setting as it was.
											iconverter.GetInteger(cANParam.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value, out integerValue, out dummy);
											uint heartbeatNodeGuardingGuardTime = Convert.ToUInt32(integerValue);
											iconverter.GetInteger(cANParam.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value, out integerValue, out dummy);
											ushort heartbeatNodeGuardingLifeTimeFactor = Convert.ToUInt16(integerValue);

											bool enableNodeGuarding = heartbeatNodeGuardingGuardTime != 0 && heartbeatNodeGuardingLifeTimeFactor != 0;

											// set download according to enableNodeGuarding
											(cANParam as IParameter4).SetDownload(enableNodeGuarding);
										}
										catch { }
									}
								}
							}
						}

						//<CobIdSyncMessage>
						//<COBId comment="CobIdSync" id="128" fdt:readOnly="1" fdt:idType="11Bit" identifier="128" fdt:canopenManagerCobId="TRUE" />
						//</CobIdSyncMessage>
						XmlNode cobIdSyncMessageNodeSection = FindXmlNodeRecursive(userParamNode, prefix + "CobIdSyncMessage");
						// The sync parameters are created only when at least one COBId child is
						// read by GetCobId with success.
						if (cobIdSyncMessageNodeSection != null)
						{
							// The starting value of 128 is overwritten by the out parameter of
							// every GetCobId call. After the loop it holds the value from the last
							// COBId child.
							UInt32 identifier = 128;
							UInt32 nodeId = 0;
							bool isCANOpenConfigCobId = false;
							int communicationCyclePeriod = 0;
							int synchronousWindowLength = 0;

							bool isCANOpenConfigFallback = false;

							AccessRight accessRight = AccessRight.ReadWrite;

							// Access drops to Read as soon as any COBId child is not a manager
							// COB-ID, and stays Read.
							foreach (XmlNode childNode in cobIdSyncMessageNodeSection)
							{
								if (childNode.Name != prefix + "COBId")
								{
									continue;
								}

								if (GetCobId(childNode, prefix, out identifier, out isCANOpenConfigFallback, out nodeId, out isCANOpenConfigCobId))
								{
									hasSync = true;
								}

								if (isCANOpenConfigCobId == false)
								{
									accessRight = AccessRight.Read;
								}
							}

							// Cycle period and window length are looked up from userParamNode, not
							// from the sync element. A value that does not parse becomes 0.
							XmlNode communicationCyclePeriodNode = FindXmlNodeRecursive(userParamNode, prefix + "CommunicationCyclePeriod");
							if (communicationCyclePeriodNode != null)
							{
								string outValue = string.Empty;
								bool autoCreateIfMissing = false;

								if (GetDataObjectValue(communicationCyclePeriodNode, prefix, out outValue, out autoCreateIfMissing))
								{
									int.TryParse(outValue, out communicationCyclePeriod);
								}
							}

							// The window length is reported as available only when
							// GetDataObjectValue returns true.
							XmlNode synchronousWindowLengthNode = FindXmlNodeRecursive(userParamNode, prefix + "SynchronousWindowLength");
							if (synchronousWindowLengthNode != null)
							{
								string outValue = string.Empty;
								bool autoCreateIfMissing = false;

								if (GetDataObjectValue(synchronousWindowLengthNode, prefix, out outValue, out autoCreateIfMissing))
								{
									hasSyncWindowLength = true;
									int.TryParse(outValue, out synchronousWindowLength);
								}
							}

							if (cANParamSet != null && hasSync)
							{
								IParameterSection2 cANParamSyncSec = ParameterHelper.GetOrCreateSection(cANParamSet, cANParamSectionCAN, "Sync");
								if (cANParamSyncSec != null)
								{
									if (!cANParamSet.Contains(CANConstants.CAN_DEVICE_SYNC))
									{
										IStringRef sr1 = table.CreateStringRef(string.Empty, string.Empty, string.Empty);
										IStringRef sr2 = table.CreateStringRef(string.Empty, string.Empty, "Sync-General Parameters");
										AccessRight ar = AccessRight.ReadWrite;
										// The access right derived from the COBId children is
										// passed as the second right. The first right is always
										// ReadWrite.
										cANParam = cANParamSet.AddParameter(CANConstants.CAN_DEVICE_SYNC, sr2, sr1, ar, accessRight, ChannelType.None, "localTypes:" + CANConstants.CAN_STRUCT_SYNC, cANParamSyncSec);
									}
									else
									{
										cANParam = cANParamSet.GetParameter(CANConstants.CAN_DEVICE_SYNC);
									}

									if (cANParam != null) //not added if locked by SIL
									{
										// The COB-ID is written as an IEC hex literal, so 128
										// becomes "16#80". Both values are rewritten on existing
										// parameters as well.
										cANParam.SubElements[CANConstants.CAN_SYNC_SYNCCOBID].Value = "16#" + Convert.ToString(identifier, 16);
										cANParam.SubElements[CANConstants.CAN_SYNC_COMMCYCLEPERIOD].Value = communicationCyclePeriod.ToString();
									}

									if (!cANParamSet.Contains(CANConstants.CAN_DEVICE_SYNCWINDOWLENGTH))
									{
										IStringRef sr1 = table.CreateStringRef(string.Empty, string.Empty, string.Empty);
										IStringRef sr2 = table.CreateStringRef(string.Empty, string.Empty, "Synchronous Window Length");
										AccessRight ar = AccessRight.ReadWrite;
										// The window length parameter is a UDINT that sits in the
										// CAN-Parameter section, not in the Sync subsection.
										cANParam = cANParamSet.AddParameter(CANConstants.CAN_DEVICE_SYNCWINDOWLENGTH, sr2, sr1, ar, accessRight, ChannelType.None, "std:UDINT", cANParamSectionCAN);
									}
									else
									{
										cANParam = cANParamSet.GetParameter(CANConstants.CAN_DEVICE_SYNCWINDOWLENGTH);
									}

									if (cANParam != null) //not added if locked by SIL
									{
										cANParam.Value = synchronousWindowLength.ToString();
									}
								}
							}
						}

						//<CobIdTimeStampObject>
						//<COBId comment="CANopenConfigCobId" id="1" fdt:readOnly="1" fdt:idType="11Bit" identifier="100" fdt:canopenManagerCobId="TRUE" />
						//</CobIdTimeStampObject>
						XmlNode cobIdTimeStampObjectNodeSection = FindXmlNodeRecursive(userParamNode, prefix + "CobIdTimeStampObject");
						// Time stamp support follows the same COBId pattern as sync. The access
						// right, however, is taken once after the loop, from the last child only.
						if (cobIdTimeStampObjectNodeSection != null)
						{
							UInt32 identifier = 0;
							UInt32 nodeId = 0;
							bool isCANOpenConfigCobId = false;
							bool isCANOpenConfigFallback = false;
							AccessRight accessRight = AccessRight.ReadWrite;

							foreach (XmlNode childNode in cobIdTimeStampObjectNodeSection)
							{
								if (childNode.Name != prefix + "COBId")
								{
									continue;
								}

								if (GetCobId(childNode, prefix, out identifier, out isCANOpenConfigFallback, out nodeId, out isCANOpenConfigCobId))
								{
									hasTimestamp = true;
								}
							}

							if (isCANOpenConfigCobId == false)
							{
								accessRight = AccessRight.Read;
							}

							if (cANParamSet != null && hasTimestamp && cANParamSectionCAN != null)
							{
								if (!cANParamSet.Contains(CANConstants.CAN_DEVICE_TIMESTAMP))
								{
									IStringRef sr1 = table.CreateStringRef(string.Empty, string.Empty, string.Empty);
									IStringRef sr2 = table.CreateStringRef(string.Empty, string.Empty, "Time Stamp");
									cANParam = cANParamSet.AddParameter(CANConstants.CAN_DEVICE_TIMESTAMP, sr2, sr1, AccessRight.Read, accessRight, ChannelType.None, "localTypes:" + CANConstants.CAN_STRUCT_TIMESTAMP, cANParamSectionCAN);
								}
								else
								{
									cANParam = cANParamSet.GetParameter(CANConstants.CAN_DEVICE_TIMESTAMP);
								}

								if (cANParam != null) //not added if locked by SIL
								{
									// Example: identifier 256 becomes "16#100". Both enable flags
									// are reset to False on every run.
									cANParam.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_COBID].Value = "16#" + Convert.ToString(identifier, 16);
									cANParam.SubElements[CANConstants.CAN_TIMESTAMP_TIME_CONSUMING_ENABLE].Value = bool.FalseString;
									cANParam.SubElements[CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE].Value = bool.FalseString;
								}
							}
						}

						//<CobIdEMCY>
						//<COBId comment="CobIdEMCY" id="129" fdt:readOnly="1" fdt:idType="11Bit" identifier="129" fdt:canopenManagerCobId="FALSE" fdt:function="UserEmergencyObject" />
						//</CobIdEMCY>
						XmlNode cobIdEmcyNodeSection = FindXmlNodeRecursive(userParamNode, prefix + "CobIdEMCY");
						// cobId is shared with the later COB-ID passes and is reset here. Any
						// COBId child sets hasEmergency, whatever GetCobId returns, and the last
						// child's values win.
						if (cobIdEmcyNodeSection != null)
						{
							cobId = 0;
							UInt32 nodeId = 0;
							bool isCANOpenConfigCobId = false;
							bool isCANOpenConfigFallback = false;

							foreach (XmlNode childNode in cobIdEmcyNodeSection)
							{
								if (childNode.Name != prefix + "COBId")
								{
									continue;
								}

								GetCobId(childNode, prefix, out cobId, out isCANOpenConfigFallback, out nodeId, out isCANOpenConfigCobId);

								hasEmergency = true;
							}

							// Unlike the other sections, the emergency parameters are created even
							// without any COBId child. In that case the COB-ID written is "16#0"
							// and the enable flag is not set.
							if (cANParamSet != null)
							{
								IParameterSection2 cANParamEmcySec = ParameterHelper.GetOrCreateSection(cANParamSet, cANParamSectionCAN, "Emergency");
								if (cANParamEmcySec != null)
								{
									AccessRight accessRight = AccessRight.ReadWrite;
									if (isCANOpenConfigCobId == false)
									{
										accessRight = AccessRight.Read;
									}

									// Both rights end up equal: ReadWrite for a manager COB-ID and
									// Read otherwise.
									AccessRight hideAccessRight = AccessRight.Read;
									if (isCANOpenConfigCobId)
									{
										hideAccessRight = AccessRight.ReadWrite;
									}

									if (!cANParamSet.Contains(CANConstants.CAN_DEVICE_EMERGENCY))
									{
										IStringRef sr1 = table.CreateStringRef(string.Empty, string.Empty, string.Empty);
										IStringRef sr2 = table.CreateStringRef(string.Empty, string.Empty, "Emergency-General Parameters");
										cANParam = cANParamSet.AddParameter(CANConstants.CAN_DEVICE_EMERGENCY, sr2, sr1, hideAccessRight, accessRight, ChannelType.None, "localTypes:" + CANConstants.CAN_STRUCT_EMERGENCY, cANParamEmcySec);
										if (cANParam != null && hasEmergency)
										{
											cANParam.SubElements[CANConstants.CAN_EMERGENCY_ENABLE].Value = bool.TrueString;
										}
									}
									else
									{
										cANParam = cANParamSet.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
									}

									if (cANParam != null) //not added if locked by SIL
									{
										cANParam.SubElements[CANConstants.CAN_EMERGENCY_EMCYCOBID].Value = "16#" + Convert.ToString(cobId, 16);
									}

									if (!cANParamSet.Contains(CANConstants.CAN_DEVICE_GENERICEMCYCOBID))
									{
										IStringRef sr1 = table.CreateStringRef(string.Empty, string.Empty, string.Empty);
										IStringRef sr2 = table.CreateStringRef(string.Empty, string.Empty, "Generic Emergency COBID");
										cANParam = cANParamSet.AddParameter(CANConstants.CAN_DEVICE_GENERICEMCYCOBID, sr2, sr1, hideAccessRight, accessRight, ChannelType.None, "std:STRING", cANParamEmcySec);
									}
									else
									{
										cANParam = cANParamSet.GetParameter(CANConstants.CAN_DEVICE_GENERICEMCYCOBID);
									}

									if (cANParam != null) //not added if locked by SIL
									{
										// With the fallback set, the generic COB-ID is stored as a
										// quoted expression, for example "'$NODEID+16#80'" for
										// node offset 0x80. Otherwise the plain hex COB-ID is
										// stored.
										if (isCANOpenConfigFallback)
										{
											cANParam.Value = "'$NODEID+16#" + Convert.ToString(nodeId, 16).ToUpperInvariant() + "'";
										}
										else
										{
											cANParam.Value = "16#" + Convert.ToString(cobId, 16);
										}

										// Download of the generic COB-ID is switched off only when
										// the parameter implements IParameter5.
										IParameter5 param5 = cANParam as IParameter5;
										if (param5 != null)
										{
											param5.SetDownload(false);
										}
									}
								}
							}
						}

						//<InhibitTimeEMCY>
						//<InhibitTime fdt:readOnly="1" value="10000" />
						//</InhibitTimeEMCY>
						XmlNode inhibitTimeEmcyNodeSection = FindXmlNodeRecursive(userParamNode, prefix + "InhibitTimeEMCY");
						// Here writeAccess and the value are read from the InhibitTimeEMCY element
						// itself, and the value attribute must be named inhibitTimeEMCY.
						if (inhibitTimeEmcyNodeSection != null)
						{
							bool hasWriteAccess = false;

							XmlAttribute attribute = inhibitTimeEmcyNodeSection.Attributes["fdt:writeAccess"];
							if (attribute != null)
							{
								hasWriteAccess = attribute.Value == "1";
							}

							// A value that fails to parse as UInt16, for example one above 65535,
							// is written as "0".
							attribute = inhibitTimeEmcyNodeSection.Attributes["inhibitTimeEMCY"];
							if (attribute != null)
							{
								UInt16 wInhibitTime;
								UInt16.TryParse(attribute.Value, out wInhibitTime);

								hasEmergencyInhibitTime = true;

								if (cANParamSet != null)
								{
									IParameterSection2 cANParamEmcySec = ParameterHelper.GetOrCreateSection(cANParamSet, cANParamSectionCAN, "Emergency");
									if (cANParamEmcySec != null)
									{
										AccessRight accessRight = AccessRight.ReadWrite;
										if (hasWriteAccess == false)
										{
											accessRight = AccessRight.Read;
										}

										if (!cANParamSet.Contains(CANConstants.CAN_DEVICE_EMCYINHIBITTIME))
										{
											IStringRef sr1 = table.CreateStringRef(string.Empty, string.Empty, string.Empty);
											IStringRef sr2 = table.CreateStringRef(string.Empty, string.Empty, "Inhibit Time");
											// Both access rights come from writeAccess. The
											// parameter goes into the Emergency subsection, and
											// its download is switched off.
											cANParam = cANParamSet.AddParameter(CANConstants.CAN_DEVICE_EMCYINHIBITTIME, sr2, sr1, accessRight, accessRight, ChannelType.None, "std:UINT", cANParamEmcySec);
										}
										else
										{
											cANParam = cANParamSet.GetParameter(CANConstants.CAN_DEVICE_EMCYINHIBITTIME);
										}

										if (cANParam != null) //not added if locked by SIL
										{
											cANParam.Value = wInhibitTime.ToString();

											if (cANParam is IParameter4)
											{
												(cANParam as IParameter4).SetDownload(false);
											}
										}
									}
								}
							}
						}

						//Process channel object mapping.
						//Handle first the non dynamic entries because these are the fixed slave entries.
						bool hasRxPDOs = false;
						// Mapping support is reported exactly when the matching PDO list is
						// non-empty, so each pair of flags is always equal.
						bool hasRxPDOMapping = false;
						bool hasTxPDOs = false;
						bool hasTxPDOMapping = false;

						SDOHelper sdoHelper;

						try
						{
							// The extra process channel documents and userParamNode together
							// produce the receive and transmit PDO lists.
							List<DTMProcessChannel> dtmProcessChannels = GetProcessChannels(xmlProcessChannels);

							List<PDO> rxPDOs;
							List<PDO> txPDOs;

							ReadPDOSettings(userParamNode, dtmProcessChannels, prefix, out rxPDOs, out txPDOs);

							if (rxPDOs != null && rxPDOs.Count > 0)
							{
								hasRxPDOs = true;
								hasRxPDOMapping = true;
							}

							if (txPDOs != null && txPDOs.Count > 0)
							{
								hasTxPDOs = true;
								hasTxPDOMapping = true;
							}

							// Both helpers run even for empty or null lists. true marks the
							// receive side and false the transmit side, and each helper builds its
							// I/O mapping before saving to the connector.
							PDOHelper rxPDOHelper = new PDOHelper(true, canopenDevice, rxPDOs, null);
							rxPDOHelper.CreateIOMapping(canopenConnector);
							rxPDOHelper.SaveToConfig(canopenConnector);

							PDOHelper txPDOHelper = new PDOHelper(false, canopenDevice, txPDOs, null);
							txPDOHelper.CreateIOMapping(canopenConnector);
							txPDOHelper.SaveToConfig(canopenConnector);

							// This recomputes the emergency COB-ID from the generic COB-ID string,
							// with its quotes removed, and the node id read from canNodeID.
							// Tristate.on is passed when an EMCY COBId child was present.
							if (cANParamSet.Contains(CANConstants.CAN_DEVICE_EMERGENCY)) //not added if locked by SIL
							{
								IParameter cANParamEmcy = cANParamSet.GetParameter(CANConstants.CAN_DEVICE_EMERGENCY);
								if (cANParamEmcy != null)
								{
									//hardcodec informative value to inform the user
									Tristate isDisabled = Tristate.off;
									if (hasEmergency)
									{
										isDisabled = Tristate.on;
									}

									if (cANParamSet.Contains(CANConstants.CAN_DEVICE_GENERICEMCYCOBID))
									{
										string cobIdString = cANParamSet.GetParameter(CANConstants.CAN_DEVICE_GENERICEMCYCOBID).Value;

										if (cobIdString != null && cobIdString != string.Empty)
										{
											cobIdString = cobIdString.Replace(@"'", string.Empty); //remove
											CobIdHelper.CalcCobId(false, cobIdString, cANParamEmcy, CANConstants.CAN_EMERGENCY_EMCYCOBID, isDisabled, CANopenConfigCobId, out cobId);
										}
									}
								}
							}

							// Visits as many existing receive PDO slots as the device reports
							// supporting. Slots are taken at START + k * INCREMENT, and a slot
							// counts only if address + 1 exists.
							if (cANParamSet.Contains(CANConstants.CAN_PDORECEIVE_NUMBER_SUPPORTED)) //not added if locked by SIL
							{
								int pdoIterator;
								int.TryParse(cANParamSet.GetParameter(CANConstants.CAN_PDORECEIVE_NUMBER_SUPPORTED).Value, out pdoIterator);

								int tempIterator = 0;
								// Example: with 2 supported PDOs and slots present at k = 0 and k
								// = 3, the first pass takes k = 0 and the second skips k = 1 and 2
								// to take k = 3. The search stops at k = 512.
								for (int i = 0; i < pdoIterator; i++)
								{
									long pdoAddress = CANConstants.CAN_PDORECEIVE_START_ADDRESS + (tempIterator * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO);

									while (!cANParamSet.Contains(pdoAddress + 1) && tempIterator < 512)
									{
										tempIterator++;
										pdoAddress = CANConstants.CAN_PDORECEIVE_START_ADDRESS + (tempIterator * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO);
									}

									if (cANParamSet.Contains(pdoAddress + 1))
									{
										string cobIdString = cANParamSet.GetParameter(pdoAddress + 1).Value;
										{
											if (!String.IsNullOrEmpty(cobIdString))
											{
												// Removes the quotes so that an expression such as
												// '$NODEID+16#200' reaches CalcCobId bare. A null or
												// empty string is passed on unchanged.
												cobIdString = cobIdString.Replace(@"'", string.Empty); //remove
											}
										}

										if (cANParamSet.Contains(pdoAddress))
										{
											IParameter cANParamPDOReceive = cANParamSet.GetParameter(pdoAddress);
											if (cANParamPDOReceive != null)
											{
												// we are _loading_ a configuration, so ignore 'isDisabled' and don't show a warning.
												if (!CobIdHelper.CalcCobId(false, cobIdString, cANParamPDOReceive, CANConstants.CAN_PARAMETER_PDO_COBID, Tristate.tristate, CANopenConfigCobId, out cobId))
												{
													CobIdHelper.CheckPdoCobId(cobId);
												}
											}
										}

										tempIterator++;
									}
								}
							}

							if (cANParamSet.Contains(CANConstants.CAN_PDOTRANSMIT_NUMBER_SUPPORTED)) //not added if locked by SIL
							{
								int pdoIterator;
								int.TryParse(cANParamSet.GetParameter(CANConstants.CAN_PDOTRANSMIT_NUMBER_SUPPORTED).Value, out pdoIterator);

								int tempIterator = 0;
								for (int i = 0; i < pdoIterator; i++)
								{
									// The transmit scan works like the receive scan but starts at
									// the transmit address. It uses the same per-PDO step
									// constant.
									long pdoAddress = CANConstants.CAN_PDOTRANSMIT_START_ADDRESS + (tempIterator * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO);

									while (!cANParamSet.Contains(pdoAddress + 1) && tempIterator < 512)
									{
										tempIterator++;
										pdoAddress = CANConstants.CAN_PDOTRANSMIT_START_ADDRESS + (tempIterator * CANConstants.CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO);
									}

									if (cANParamSet.Contains(pdoAddress + 1))
									{
										string cobIdString = cANParamSet.GetParameter(pdoAddress + 1).Value;
										{
											if (!String.IsNullOrEmpty(cobIdString))
											{
												cobIdString = cobIdString.Replace(@"'", string.Empty); //remove
											}
										}

										if (cANParamSet.Contains(pdoAddress))
										{
											IParameter cANParamPDOTransmit = cANParamSet.GetParameter(pdoAddress);
											if (cANParamPDOTransmit != null)
											{
												// we are _loading_ a configuration, so ignore 'isDisabled' and don't show a warning.
												if (!CobIdHelper.CalcCobId(false, cobIdString, cANParamPDOTransmit, CANConstants.CAN_PARAMETER_PDO_COBID, Tristate.tristate, CANopenConfigCobId, out cobId))
												{
													CobIdHelper.CheckPdoCobId(cobId);
												}
											}
										}

										tempIterator++;
									}
								}
							}

							// CAN_DEVICE_SUPPORTEDFUNCTIONS can exist here only from an earlier
							// run, because it is created further below.
							if (cANParamSet.Contains(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS)) //not added if read only
							{
								cANParam = cANParamSet.GetParameter(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS);

								ICanEdsFile3 edsFile = null;
								if (cANParam != null && cANParam.SubElements.Contains(CANConstants.CAN_SUPPORTED_MULTIPLESDOCHANNELS))
								{
									// The comparison is case-sensitive. Only the exact text
									// "FALSE" switches the flag to TRUE and tries to add an SDO
									// channel. Any other value, including "False" or "TRUE", is
									// rewritten as bool.FalseString.
									if (cANParam.SubElements[CANConstants.CAN_SUPPORTED_MULTIPLESDOCHANNELS].Value == "FALSE")
									{
										cANParam.SubElements[CANConstants.CAN_SUPPORTED_MULTIPLESDOCHANNELS].Value = "TRUE";

										try
										{
											EDSFileHelper eds = new EDSFileHelper(canopenDevice.MetaObject);
											edsFile = eds.EDSFile as ICanEdsFile3;

											List<int> serverChannelAccessRights = edsFile.GetSDOServerChannelAccessRights();
											if (serverChannelAccessRights != null && serverChannelAccessRights.Count >= 1)
											{
												//write (could be 0 or 4), write (0 or 4) is allowed for both EDS string representation"rw" or "wo"
												//read/write (could be 1 or 5)
												//read (could be 2 or 6), but EDS string representation is not allowed to be "ro"
												if (serverChannelAccessRights[1] != 0 && serverChannelAccessRights[1] != 5)
												{
													CheckCANbusSettings settings = new CheckCANbusSettings();
													// The free node ids are taken from the manager, and
													// the last entry in the list is used.
													List<byte> freeNodeIdList = settings.GetFreeNodeIDs(CANHelper.GetCanOpenManagerDevice(canopenDevice));
													if (freeNodeIdList != null && freeNodeIdList.Count > 0)
													{
														// Both channel parameters are added only when
														// neither exists. The length is fixed at 1 to match
														// the one-element USINT array.
														if (!cANParamSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH) && !cANParamSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIG) )
														{
															IStringRef sr1 = cANParamSet.StringTable.CreateStringRef( string.Empty, string.Empty, string.Empty);
															IStringRef sr2 = cANParamSet.StringTable.CreateStringRef( string.Empty, string.Empty, "SDOChannelConfigLength");
															cANParam = cANParamSet.AddParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH, sr2, sr1, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:USINT", cANParamSectionCAN);
															cANParam.Value = "1";

															string type = "std:ARRAY[0..0] OF USINT";
															sr1 = cANParamSet.StringTable.CreateStringRef(string.Empty, string.Empty, string.Empty);
															sr2 = cANParamSet.StringTable.CreateStringRef(string.Empty, string.Empty, "SDOChannelConfig");
															cANParam = cANParamSet.AddParameter(CANConstants.CAN_SDOCHANNEL_CONFIG, sr2, sr1, AccessRight.Read, AccessRight.Read, ChannelType.None, type, cANParamSectionCAN);

															// The chosen node id is stored as a one-element byte
															// array converted to text.
															string nodeByteString = ConvertHelper.ConvertArrayToString(new byte[] { freeNodeIdList[freeNodeIdList.Count - 1] });
															cANParam.Value = nodeByteString;
														}
													}
												}
											}
										}

										catch (Exception ex)
										{
											// Any failure is only written to the debug output. The
											// flag already set to TRUE above stays TRUE.
											Debug.WriteLine("Failed to create additional ODObject channel: " + ex.Message); //log problems
										}
									}
									else
									{
										cANParam.SubElements[CANConstants.CAN_SUPPORTED_MULTIPLESDOCHANNELS].Value = bool.FalseString;
									}
								}
							}

							// The supported functions bitfield is read-only and is created when
							// missing.
							if (cANParamSet != null && cANParamSectionSupportedFunctions != null)
							{
								if (!cANParamSet.Contains(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS))
								{
									IStringRef sr1 = table.CreateStringRef(string.Empty, string.Empty, "Supported Functions");
									IStringRef sr2 = table.CreateStringRef(string.Empty, string.Empty, "SupportedFunctions");
									cANParam = cANParamSet.AddParameter(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS, sr2, sr1, AccessRight.Read, AccessRight.Read, ChannelType.None, "localTypes:" + CANConstants.CAN_BITFIELD_SUPPORTED_FUNCTIONS, cANParamSectionSupportedFunctions);
								}
								else
								{
									cANParam = cANParamSet.GetParameter(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS);
								}

								XmlNode baudRateNodeSection = FindXmlNodeRecursive(userParamNode, prefix + "SupportedBaudRates");
								// All flags below are written only when a SupportedBaudRates
								// element exists. Otherwise the bitfield keeps its previous
								// values.
								if (cANParam != null && baudRateNodeSection != null)
								{
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_RXPDOS].Value = hasRxPDOs.ToString();
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_RXPDOMAPPING].Value = hasRxPDOMapping.ToString();
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_TXPDOS].Value = hasTxPDOs.ToString();
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_TXPDOMAPPING].Value = hasTxPDOMapping.ToString();
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_NODEGUARDING_SUPPORTED].Value = hasNodeGuarding.ToString();
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATCONSUMING_SUPPORTED].Value = hasHearbeatingConsuming.ToString();
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATPRODUCING_SUPPORTED].Value = hasHearbeatingProducing.ToString();
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_TIMESTAMP_SUPPORTED].Value = hasTimestamp.ToString();
									// 29-bit COB-IDs and high-resolution time are always reported
									// as unsupported, and the simple boot-up master as supported.
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_TIME29BITCOBID].Value = bool.FalseString;
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_TIMEHIGHRESOLUTION].Value = bool.FalseString;
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_SYNC_SUPPORTED].Value = hasSync.ToString();
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_SYNC29BITCOBID].Value = bool.FalseString;
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_SYNCWINDOWLENGTHAVAILABLE].Value = hasSyncWindowLength.ToString();
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_EMCY_SUPPORTED].Value = hasEmergency.ToString();
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_INHIBITTIME_AVAILABLE].Value = hasEmergencyInhibitTime.ToString();
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_EMCY29BITCOBID].Value = bool.FalseString;
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_SIMPLEBOOTUPMASTER].Value = bool.TrueString;
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_SIMPLEBOOTUPSLAVE].Value = supportsBootUpSlave.ToString();

									// Every baud rate is cleared first, so only rates listed in
									// this description end up True.
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_10].Value = bool.FalseString;
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_20].Value = bool.FalseString;
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_50].Value = bool.FalseString;
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_100].Value = bool.FalseString;
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_125].Value = bool.FalseString;
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_250].Value = bool.FalseString;
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_500].Value = bool.FalseString;
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_800].Value = bool.FalseString;
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_1000].Value = bool.FalseString;

									cANParam.SubElements[CANConstants.CAN_SUPPORTED_DYNAMICCHANNELSSUPPORTED].Value = supportsDynamicPDOs.ToString();
									cANParam.SubElements[CANConstants.CAN_SUPPORTED_GROUPMESSAGINGSUPPORTED].Value = supportsGroupMessaging.ToString();

									foreach (XmlNode childNode in baudRateNodeSection.ChildNodes)
									{
										if (childNode.Name != prefix + "BaudRate")
										{
											continue;
										}

										XmlAttribute attribute = childNode.Attributes["baudRateValue"];
										if (attribute != null)
										{
											// Values must match exactly, such as "125Kbps". Any
											// other text, for example "125kbps", is ignored.
											switch (attribute.Value)
											{
												case "10Kbps":
													cANParam.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_10].Value = bool.TrueString;
													break;
												case "20Kbps":
													cANParam.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_20].Value = bool.TrueString;
													break;
												case "50Kbps":
													cANParam.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_50].Value = bool.TrueString;
													break;
												case "100Kbps":
													cANParam.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_100].Value = bool.TrueString;
													break;
												case "125Kbps":
													cANParam.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_125].Value = bool.TrueString;
													break;
												case "250Kbps":
													cANParam.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_250].Value = bool.TrueString;
													break;
												case "500Kbps":
													cANParam.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_500].Value = bool.TrueString;
													break;
												case "800Kbps":
													cANParam.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_800].Value = bool.TrueString;
													break;
												case "1000Kbps":
													cANParam.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_1000].Value = bool.TrueString;
													break;
											}
										}
									}
								}
							}

							if (cANParamSet != null && cANParamSectionCAN != null)
							{
								// Device-Type is a read-only UDINT set to "0" on every run.
								if (!cANParamSet.Contains(CANConstants.CAN_DEVICE_DEVICETYPE))
								{
									IStringRef sr1 = table.CreateStringRef(string.Empty, string.Empty, string.Empty);
									IStringRef sr2 = table.CreateStringRef(string.Empty, string.Empty, "Device-Type");
									AccessRight accessRight = AccessRight.Read;
									cANParam = cANParamSet.AddParameter(CANConstants.CAN_DEVICE_DEVICETYPE, sr2, sr1, accessRight, accessRight, ChannelType.None, "std:UDINT", cANParamSectionCAN);
								}
								else
								{
									cANParam = cANParamSet.GetParameter(CANConstants.CAN_DEVICE_DEVICETYPE);
								}

								if (cANParam != null)
								{
									cANParam.Value = "0";
								}
							}

							// Loads the SDOs already stored in the configuration, so entries of
							// other types survive the rewrite.
							sdoHelper = new SDOHelper(canopenDevice, false, new EDSFileHelper(canopenDevice.MetaObject));

							sdoHelper.LoadSDOFromConfig(true, false);

							// Removal runs before AddRange. The list then holds the surviving
							// entries plus this run's ODObjects, in that order, before
							// GenerateAndSaveSDOs writes them.
							sdoHelper.SDOList.RemoveAll(sdo => sdo.eSDOType == SDOType.DeviceParameter);
							sdoHelper.SDOList.AddRange(sdoList);

							sdoHelper.GenerateAndSaveSDOs();

							// SetObject is reached only when every step before it succeeded. Any
							// exception in the PDO, COB-ID, supported-functions or SDO steps
							// returns false first.
							deviceObject.SetObject(true, false);
						}
						catch
						{
							// Any exception from the PDO handling through SDO generation ends in
							// false.
							return false;
						}
					}
				}
			}

			catch
			{
				// Covers failures while opening the modifiable device object and in the parameter
				// sections before the PDO handling.
				return false;
			}

		   // True is also returned when the device had no connectors, so nothing was written.
		   return true;
		}
	}
}
