/*
 * Static helpers for the CANopen device editor: they classify project objects as bus, manager,
 * remote device or module, walk up the object tree to find the bus or manager above a device, read
 * baud rate, cycle time and scan support, check literal values against IEC data types, and build
 * unique identifiers. Every public GetCANopenDeviceType overload ends in the private
 * properties-based one, which calls back into the handle/GUID overload for the parent, so a remote
 * device's type depends on what it sits under. Connector lookups all go through
 * DeviceObjectHelper.GetConnector with a predicate on module type and role. No state is kept; each
 * call queries APEnvironment.ObjectMgr again, and most exceptions are swallowed into NONE, 0,
 * false or default results.
 */
using System;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// Has no fields; all members are static, and GetCANopenDeviceType(IMetaObject),
	/// GetCanOpenManagerDevice, GetRemoteDeviceConnector and GetSupportedFunctions are extension
	/// methods.
	/// </summary>
	public static class CANHelper
	{
		/// <summary>
		/// Optimiert die Konfiguration eines CAN_DEVICE.
		/// </summary>
		/// <param name="deviceToModify">Zu optimierendes CAN_DEVICE</param>
		public static void OptimizeConfig(IDeviceObject deviceToModify)
		{
			// The converter is only used to parse the SDO timeout literal further down.
			IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			bool bSupportedFunctions = true;
			
			// The connector is used without a null check, so the device must have a REMOTE_DEVICE
			// connector with the Child role.
			IConnector remConnector = GetRemoteDeviceConnector(deviceToModify);
			
			IParameter4 param = remConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS) as IParameter4;
			if (param != null)
			{
				if (param.Download == false)
				{
					bSupportedFunctions = false;
				}
				
				// Runs whatever the earlier Download value was, after that value has been read
				// into the flag.
				param.SetDownload(false);
			}
			
			param = remConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SDOTIMEOUT) as IParameter4;
			if (param != null)
			{
				try
				{
					object value;
					TypeClass type;
					// Parses the parameter's IEC literal text. If parsing or the UInt32 conversion
					// throws (for example on a negative or non-numeric value), the empty catch
					// leaves this parameter's download flag as it was.
					converter.GetLiteralValue(param.Value, out value, out type);
					uint timeout = Convert.ToUInt32(value);
					// Download is switched off only for the exact value 1000000: 1000000 gives
					// false, 500 gives true. This step runs even on the early-return path below.
					param.SetDownload(!(timeout == 1000000));
				}
				catch {}
			}
			
			// When supported functions were already excluded, the remaining parameters are left
			// untouched.
			if (bSupportedFunctions == false)
			{
				return;
			}
			
			param = remConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_DEVICETYPE) as IParameter4;
			if (param != null)
			{
				param.SetDownload(false);
			}
			
			param = remConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NROFRXPDO) as IParameter4;
			if (param != null)
			{
				param.SetDownload(false);
			}
			
			// Heartbeat consumer parameter IDs start at CAN_DEVICE_HEARTBEATCONSUMER1 and step by
			// 16. The scan stops at the first missing ID: if the IDs at +0 and +16 exist and +32
			// is missing, two are excluded and +48 is never examined.
			int nStringIndex = 0;
			param = remConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + nStringIndex * 16) as IParameter4;
			while (param != null)
			{
				param.SetDownload(false);
				nStringIndex++;

				param = remConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + nStringIndex * 16) as IParameter4;
			}
			
			// IDs 7 to 10 are removed from the parameter set, not just excluded from download; the
			// Contains check calls RemoveParameter only for IDs that are present.
			for (long parameterId = 7L; parameterId <= 10L; parameterId++)
			{
				if (remConnector.HostParameterSet.Contains(parameterId))
				{
					remConnector.HostParameterSet.RemoveParameter(parameterId);
				}
			}
			
			param = remConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SYNC) as IParameter4;
			if (param != null)
			{
				param.SetDownload(false);
			}
			
			param = remConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SYNCWINDOWLENGTH) as IParameter4;
			if (param != null)
			{
				param.SetDownload(false);
			}
			
			param = remConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EMCYINHIBITTIME) as IParameter4;
			if (param != null)
			{
				param.SetDownload(false);
			}
		}
		
		/// <summary>
		/// Ermittelt, ob das übergebene Objekt die IID vom LibraryManager definiert. Dann gibt die GUID vom ersten Anfang zurück.
		/// </summary>
		public static Guid GetLibraryManagerGuid(int ProjectHandle, Guid ApplicationGuid)
		{
			// Looks only at the direct children of the application object and returns the first
			// one whose stub ObjectType implements ILibManObject. Guid.Empty comes back when the
			// application stub is null or no child matches.
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ApplicationGuid);
			if (mos != null)
			{
				foreach (Guid guid in mos.SubObjectGuids)
				{
					IMetaObjectStub mosLibManager = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, guid);
					if (typeof(PELTELOR.ElreVia.LibManObject.ILibManObject).IsAssignableFrom(mosLibManager.ObjectType))
					{
						return guid;
					}
				}
			}
			return Guid.Empty;
		}
		
		/// <summary>
		/// Walks the properties in order and returns on the first match, so an earlier property
		/// decides over a later one. Within one property the device identification is tested before
		/// the explicit-connector module type. NONE is returned when nothing matches or anything
		/// throws.
		/// </summary>
		private static CANopenDeviceType GetCANopenDeviceType(int iProjectHandle, Guid ParentObjectGuid, IObjectProperty[] properties)
		{
			try
			{
			foreach (IObjectProperty property in properties)
			{
				if(property is IDeviceProperty)
				{
					IDeviceProperty deviceProperty = property as IDeviceProperty;
					if(deviceProperty.DeviceIdentification != null)
					{
						IDeviceIdentification id = deviceProperty.DeviceIdentification;
						if (id.Type == CANConstants.REMOTE_DEVICE || id.Type == CANConstants.SAFE_REMOTE_DEVICE)
						{
							CANopenDeviceType eType = GetCANopenDeviceType(iProjectHandle, ParentObjectGuid);
							// A remote device whose parent classifies as a normal or safety remote
							// device is reported as CAN_MODULE. Under a manager it keeps its own
							// kind, e.g. REMOTE_DEVICE gives CANOPEN_REMOTEDEVICE.
							if (eType == CANopenDeviceType.CANOPEN_REMOTEDEVICE || eType == CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE)
							{
								//falls das Remote_Device an einem CanOpen Remote_Device sitzt ist es ein Modul und kein Slave
								return CANopenDeviceType.CAN_MODULE;
							}

							
							return (id.Type == CANConstants.REMOTE_DEVICE ? CANopenDeviceType.CANOPEN_REMOTEDEVICE : CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE);
						}
						if (id.Type == CANConstants.CAN_TYPE)
							return (CANopenDeviceType.CANBUS);
						if (id.Type == CANConstants.CANOPEN_MANAGER)
							return (CANopenDeviceType.CANOPEN_MANAGER);
					}			
				}
				// Explicit connector properties are mapped straight from ModuleType, with no
				// parent check, so this path never yields CAN_MODULE.
				if(property is IExplicitConProperty)
				{
					IExplicitConProperty explicitCon = property as IExplicitConProperty;
					if (explicitCon.ModuleType == CANConstants.REMOTE_DEVICE)
						return (CANopenDeviceType.CANOPEN_REMOTEDEVICE);
					if (explicitCon.ModuleType == CANConstants.SAFE_REMOTE_DEVICE)
						return (CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE);
					if (explicitCon.ModuleType == CANConstants.CAN_TYPE)
						return (CANopenDeviceType.CANBUS);
					if (explicitCon.ModuleType == CANConstants.CANOPEN_MANAGER)
						return (CANopenDeviceType.CANOPEN_MANAGER);
				}
			}
			}
			catch {}
			return (CANopenDeviceType.NONE);
		}

		/// <summary>
		/// Bestimmt den Typ des Devices von einem IMetaObject. 
		/// Achtung: Wenn es sich um ein Inactive Device handelt, muss dieses zuerst geladen werden!
		/// </summary>
		public static CANopenDeviceType GetCANopenDeviceType(this IMetaObject meta)
		{
			
			CANopenDeviceType eType = CANopenDeviceType.NONE;
			try
			{
				// Anything that isn't a loaded device object is NONE.
				if(meta == null || meta.Object == null || !(meta.Object is IDeviceObject))
					return (CANopenDeviceType.NONE);

				IObjectProperty[] properties = null;
				
				// For slot devices the properties come from a fresh read of the object, and only
				// when ObjectMgr reports that it exists; otherwise properties stay null and the
				// result is NONE.
				if(meta.Object is ISlotDeviceObject)
				{//Slot device may be inactive.
					if(APEnvironment.ObjectMgr.ExistsObject(meta.ProjectHandle, meta.ObjectGuid))
					{
						IDeviceObject device = CANopenCommon.DeviceObjectHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(meta.ProjectHandle, meta.ObjectGuid));
						if(device != null )
							properties = device.MetaObject.Properties;
					}
				}
				else
					properties = meta.Properties;

				if(properties != null)
					eType = GetCANopenDeviceType(meta.ProjectHandle, meta.ParentObjectGuid, properties);
				
				return (eType);
			}
			catch {}
			return (eType);
		}
		
		public static CANopenDeviceType GetCANopenDeviceType(IMetaObjectStub metastub)
		{
			CANopenDeviceType eType = CANopenDeviceType.NONE;
			try
			{
			if(metastub == null)
				return (CANopenDeviceType.NONE);

			// Same logic as the IMetaObject overload, but the device and slot tests use the stub's
			// ObjectType. Only slot devices make it load the full object.
			if(typeof(IDeviceObject).IsAssignableFrom(metastub.ObjectType))
			{
				IObjectProperty[] properties = null;
				
				if(typeof(ISlotDeviceObject).IsAssignableFrom(metastub.ObjectType))
				{//Slot device may be inactive.
					if(APEnvironment.ObjectMgr.ExistsObject(metastub.ProjectHandle, metastub.ObjectGuid))
					{
						IDeviceObject device = CANopenCommon.DeviceObjectHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(metastub.ProjectHandle, metastub.ObjectGuid));
						if(device != null)
							properties = device.MetaObject.Properties;
					}
				}
				else
					properties = metastub.Properties;

				if(properties != null)
					eType = GetCANopenDeviceType(metastub.ProjectHandle, metastub.ParentObjectGuid, properties);
			}
			return (eType);
			}
			catch  {}
			return (eType);
		}
		
		public static CANopenDeviceType GetCANopenDeviceType(int iProjectHandle, Guid ObjectGuid)
		{
			try
			{			
			// The existence check comes first so that GetMetaObjectStub is only called for
			// existing objects; a missing object, or any exception, gives NONE.
			if(APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, ObjectGuid))
			{
				return (GetCANopenDeviceType(APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, ObjectGuid)));
			}
			}
			catch {}
			return (CANopenDeviceType.NONE);			
		}


		/// <summary> 	
		/// Prüfung der Datentypenkorrektheit.
		/// Prüft den Wert, ob dieser 1:n ins Sizeof passt und prüft ob Datatype mit dem Wert korrespondiert bzw. umgekehrt. 
		/// </summary>
		public static bool CheckValues(string stDatatype, string stValues)
		{
			try
			{
			// Upper-cases the values and turns C-style hex prefixes into IEC ones, e.g. "0x1f,
			// 0x20" becomes "16#1F, 16#20". A null stValues throws here and ends as false through
			// the catch.
			stValues = stValues.ToUpperInvariant().Replace("0X","16#");
			// An empty or whitespace data type skips every check and returns true.
			if (string.IsNullOrWhiteSpace(stDatatype) == false)
			{
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDatatype, false, false, false, false);
				IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;

				// If the parser doesn't implement IParser2, no value is checked and the result is
				// true.
				if (parser != null)
				{
					ICompiledType datatype = parser.ParseTypeDeclaration();
                    // typeSize / baseTypeSize is the largest allowed value count: ARRAY[0..3] OF
                    // BYTE has size 4 and base size 1, so four values. A baseTypeSize of 0 throws
                    // on the division and ends as false.
                    int typeSize = datatype.Size(null);
                    int baseTypeSize = datatype.BaseType.Size(null);
					IToken token;
					bool signed;
					Operator Op;
					bool IntegerOp;
					ulong nValue;
					double fValue;

    				int nDataCount = 0;
					// Spaces are removed and every value gets the base type name and '#' as a
					// prefix, so with base type BYTE, "16#1F,16#20" becomes
					// "BYTE#16#1F,BYTE#16#20". The scanner can then read them as typed literals.
					string stValuesDataType = datatype.BaseType + "#" 
                        + stValues.Replace(" ", "").Replace(",", "," + datatype.BaseType + "#");
                    //Parser can't handle Bit Input
					if (stDatatype.ToUpperInvariant() == "BIT" ||
					    stDatatype.ToUpperInvariant() == "BOOL")
					{
						// For BIT or BOOL, BIT is renamed to BOOL and all 16# prefixes are
						// dropped, so "BIT#16#1" becomes "BOOL#1".
						stValuesDataType = stValuesDataType.Replace("BIT", "BOOL");
						stValuesDataType = stValuesDataType.Replace("16#", "");
					}
					
					// The scanner built for the type declaration is re-initialised with the value
					// text and reused.
					scanner.Initialize(stValuesDataType);
					scanner.GetNext(out token);
					do
					{
						// When the scanner sets IntegerOp, the literal is accepted only if Op is
						// not Nothing and the token's own text contains "16#". Without IntegerOp,
						// the integer is accepted here without a range check.
						if (token.Type == TokenType.TOKEN_INTEGER)
						{
							scanner.GetInteger(token, out nValue, out signed, out Op, out IntegerOp);
							if (IntegerOp == true)
							{
								if ((Op != Operator.Nothing) && 
								    stValuesDataType.Substring(token.SourceOffset, 
                                                               token.Length).Contains("16#"))
								{
									// BitConverter.GetBytes gives the eight bytes of the ulong in
									// machine byte order, and every byte from index typeSize on
									// must be zero. With typeSize 1 on a little-endian machine,
									// 16#1FF gives FF 01 00 …, so byte 1 is nonzero and the check
									// fails.
									byte[] converted = BitConverter.GetBytes(nValue);
                                    for (int i = typeSize; i < converted.Length; i++)
                                    {
                                        if (converted[i] != 0)
										{
											return (false);
                                        }
                                    }
								}
								else
								{//no hexadecimal is entered
									return (false);
								}
							}
						}
						else if (token.Type == TokenType.BoolLiteral)
						{
							// The boolean value is read but discarded; the token still counts
							// toward the value count below.
							scanner.GetBoolean(token);
						}
						else if (token.Type == TokenType.Number)
						{
							// Real-number literals are only accepted for REAL and LREAL base
							// types, so "1.5" against an INT base fails.
							if ((datatype.BaseType.Class != TypeClass.REAL) &&
							    (datatype.BaseType.Class != TypeClass.LREAL))
							{
								return (false);
							}
							scanner.GetReal(token, out fValue, out Op, out IntegerOp);
							if (IntegerOp == true)
							{
								return (false);
							}
						}
						else if (token.Type == TokenType.StringLiteral)
						{
							// String literals are always rejected.
							return (false);
						}

						// Every token other than a comma counts as one value. The limit is tested
						// right after each increment, so the first surplus value fails: a type
						// with room for 4 values fails on the fifth.
						if (token.Type != TokenType.COMMA)
						{
							nDataCount++;
						}
						if (nDataCount > (typeSize / baseTypeSize))
						{//too many values
							return (false);
						}
						scanner.GetNext(out token);
					} while (token.Type != TokenType.EOF);
				}
				return (true);
			}
			}
			catch {}
			return (false);
		}

		/// <summary>
		/// Prüft die Werte. Arrays werden nicht geprüft und immer akzeptiert.
		/// </summary>
		public static bool CheckValues(byte byLength, string stDatatype, string stValues)
		{
			// The same normalisation is done again inside the two-argument overload.
			stValues = stValues.ToUpperInvariant().Replace("0X","16#");
			// Any type whose upper-cased name starts with ARRAY is accepted without looking at the
			// values.
			if (stDatatype.ToUpper().StartsWith("ARRAY"))
			{//for arrays -> too difficult to determine every case.
				return (true);
			}
			else
			{
				return (CheckValues(stDatatype, stValues));
			}
		}
		
		/// <summary>
		/// Turns free text into an identifier. stBase must be non-empty, because its first
		/// character is read directly.
		/// </summary>
		public static string BuildIecIdentifier(string stBase)
		{
			bool bLastWasReplecament = false;
			StringBuilder sBuilder = new StringBuilder();
			
			// A leading digit gets an underscore in front. "1 Node" traces to "_", "_1", "_1_",
			// then "_1_Node".
			if ("0123456789".IndexOf(stBase[0]) >= 0)
			{
				sBuilder.Append('_');
				bLastWasReplecament = true;
			}

			for(int i = 0; i < stBase.Length; i++)
			{
				char chr = stBase[i];
				// Only ASCII letters and digits are kept. Any run of other characters, including
				// non-ASCII letters, collapses into one underscore, and the flag stops a second
				// underscore after the one added for a leading digit.
				if ((chr >= '0' && chr <= '9') || 
				    (chr >= 'a' && chr <= 'z') || 
				    (chr >= 'A' && chr <= 'Z'))
				{
					bLastWasReplecament = false;
					sBuilder.Append(chr);
				}
				else
				{
					if (!bLastWasReplecament)
					{
						sBuilder.Append('_');
						bLastWasReplecament = true;
					}
				}
			}
			
			string ret = sBuilder.ToString();
			// Trailing underscores are stripped, so "Node#" gives "Node_" and then "Node".
			while(ret.EndsWith("_"))
			{
				ret = ret.Remove(ret.Length - 1);
			}
			// Only the first scanned token is checked. If the scanner doesn't classify it as an
			// Identifier, an underscore is appended to the result.
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(ret, false, false, false, false);
			IToken token;
			scanner.GetNext(out token);
			if (token.Type != TokenType.Identifier)
				ret = ret + "_";

			return ret;
		}
		
		/// <summary>
		/// Erzeugt einen Unikalen Bezeichner im übertragenen Projecthandle
		/// </summary>
		/// <param name="nProjectHandle">Projecthandle</param>
		/// <param name="stBaseName">Basis Name des Device's</param>
		/// <returns>Unikaler Bezeichner</returns>
		public static string CreateUniqueIdentifier(int nProjectHandle, string stBaseName, IMetaObjectStub hostStub)
		{
			// Tries the base name first, then base_1, base_2 and so on, with no upper bound, until
			// CheckUniqueIdentifier accepts one. If the base already ends in an underscore, the
			// number is appended directly: "Node_" gives "Node_1".
			int i = 1;
			string stIdentifier = stBaseName;

			while (!CheckUniqueIdentifier(nProjectHandle, stIdentifier, hostStub))
			{
				if (stBaseName.EndsWith("_"))
				{
					stIdentifier = stBaseName + i.ToString();
				}
				else
				{
					stIdentifier = stBaseName + "_" + i.ToString();
				}
				i++;
			}
			
			return stIdentifier;
		}
		
		public static bool CheckUniqueIdentifier(int nProjectHandle, string stIdentifier, IMetaObjectStub hostStub)
		{
			// An empty identifier is never unique. An empty base name therefore moves on to "_1"
			// in CreateUniqueIdentifier.
			if (stIdentifier == "")
				return false;     

			// Only objects with the same name that are devices can cause a conflict; objects of
			// other types are ignored.
			Guid[] SimilarObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle, stIdentifier);
			foreach (Guid guid in SimilarObjectGuids)
			{
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
				//Wenn Device: Prüfen, ob es sich um denselben Host handelt. Wenn nein, Gerätebezeichner muss nicht eindeutig sein.
				if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
				{
					// A device with the same name counts as a conflict when no host is given, when
					// its own host can't be found, or when it has the same host. A same-named
					// device under a different host is allowed, and the scan continues.
					if (hostStub == null)
						return false;

					stub = CANopenCommon.DeviceObjectHelper.GetHostStub(nProjectHandle, guid);
					if (stub == null)
						return false;
					
					if (hostStub.ObjectGuid == stub.ObjectGuid)
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Liefert den CAN Bus an dem das Gerät sitzt
		/// </summary>
		public static IDeviceObject GetCANBusDevice(IDeviceObject device)
		{
			// Walks up from the device until a root object is reached (empty ParentObjectGuid) or
			// a parent can't be read. Null means no bus was found on the way.
			IMetaObject metaCAN = device.MetaObject;
			while (metaCAN != null && metaCAN.ParentObjectGuid != Guid.Empty)
			{
				IMetaObject parent = APEnvironment.ObjectMgr.GetObjectToRead(metaCAN.ProjectHandle, metaCAN.ParentObjectGuid);
				if (parent != null)
				{
					try 
					{
					// An explicit connector of CAN_TYPE on the way up returns the device that owns
					// that connector.
					if (parent.Object is IExplicitConnector)
					{
						IExplicitConnector ec = parent.Object as IExplicitConnector;
						if(ec != null)
						{
							if (ec.ModuleType == CANConstants.CAN_TYPE)
							{
								device = ec.GetDeviceObject();
								return (device);
							}
						}
					}
					if(parent.Object is IDeviceObject)
					{
						device = CANopenCommon.DeviceObjectHelper.GetDeviceObject(parent);
						if (device != null && device.DeviceIdentification.Type == CANConstants.CAN_TYPE)
						{
							return(device);
						}
						else if(device != null && parent.ParentObjectGuid == Guid.Empty)
						{//Edge case: discrete host and module busses
							foreach(IConnector connector in device.Connectors)
							{
								if(connector.ModuleType == CANConstants.CAN_TYPE)
								{
									return device;
								}
							}
							return device;
						}
					}
					}
					catch {}
				}
				metaCAN = parent;
			}
			return (null);
		}

		/// <summary>
		/// Liefert den CAN Manager im dem das Device sitzt.
		/// </summary>
		public static IDeviceObject GetCanOpenManagerDevice(this IDeviceObject slavedevice)
		{
			IMetaObject metaManager = slavedevice.MetaObject;
			while (metaManager != null && metaManager.ParentObjectGuid != Guid.Empty)
			{
				IMetaObject parent = APEnvironment.ObjectMgr.GetObjectToRead(metaManager.ProjectHandle, metaManager.ParentObjectGuid);
				metaManager = parent;
				if (parent != null)
				{
					try 
					{
					IDeviceObject dev = CANopenCommon.DeviceObjectHelper.GetDeviceObject(parent);
					// Parents that don't resolve to a device, or whose identification type isn't
					// CANOPEN_MANAGER, are skipped.
					if(dev == null || dev.DeviceIdentification.Type != CANConstants.CANOPEN_MANAGER)
						continue;
					// The manager comes back as the Device of a new DeviceObjectFromEditor built
					// from its project handle and GUID, not as the dev instance read above.
					return
						new CANopenCommon.DeviceObjectFromEditor(dev.MetaObject.ProjectHandle, dev.MetaObject.ObjectGuid, 
						                                         null).Device;
					}
					catch {}
				}
			}
			return (null);
		}
		
		public static bool IsDTMDevice(IDeviceObject device)
		{
			if(device != null && device.Attributes != null)
			{
				try
				{
					// The result is true only when both attributes are non-null; any exception
					// while reading them gives false.
					string dtmType = device.Attributes["dtmType"];
					string dtmProgID = device.Attributes["dtmProgID"];
					if(dtmType != null && dtmProgID != null)
						return (true);
				}
				catch	{}
			}
			return (false);
		}
		
		public static bool IsModularCANDevice(IDeviceObject candevice)
		{
			// True as soon as any connector carries the module connector type; false for a device
			// with no connectors.
			foreach(IConnector con in candevice.Connectors)
			{
				if(con.ModuleType == CANConstants.CAN_DEVICE_MODULE_CONTYPE)
				{
					return (true);
				}
			}
			return (false);
		}
		
		public static uint GetBaudrate(IMetaObject device_meta)
		{
			try
			{
			// Objects that aren't devices, and any exception, give 0.
			if(device_meta.Object is IDeviceObject)
				return (GetBaudrate(CANopenCommon.DeviceObjectHelper.GetDeviceObject(device_meta)));
			return (0);
			}
			catch {}
			return (0);
		}
		
		public static uint GetBaudrate(IDeviceObject device)
		{
			if(device == null)
				return 0;

			uint baud = 0;
			// A bus device reads the baud rate from its own CAN connector with the Parent role.
			// The text is parsed as an unsigned decimal, so "250" gives 250, and text that fails
			// to parse gives 0 through TryParse.
			if (device.DeviceIdentification.Type == CANConstants.CAN_TYPE)
			{
				IConnector canbustype = GetCANBusConnector(device);
				if (canbustype != null && 
                    canbustype.HostParameterSet.Contains(CANConstants.CAN_CANBUS_BAUDRATE))
				{
					string strbaud = canbustype.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_BAUDRATE).Value;
					if (!string.IsNullOrEmpty(strbaud))
					{
						uint.TryParse(strbaud, out baud);
						return (baud);
					}
				}
			}
			
			// Managers, remote devices and modules take the rate from their direct parent. An
			// explicit CAN connector is read directly; any other parent is handled recursively.
			// For example, a module under a remote device under a manager climbs three levels
			// until a CAN_TYPE device answers. Any other device type gives 0.
			if (device.DeviceIdentification.Type == CANConstants.CANOPEN_MANAGER || 
			    device.DeviceIdentification.Type == CANConstants.REMOTE_DEVICE || 
			    device.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE ||
			    device.DeviceIdentification.Type == CANConstants.CAN_MODULE)
			{
				IMetaObject metaCAN = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, 
				                                                             device.MetaObject.ParentObjectGuid);
				if (metaCAN == null)
					return (0);
				
				if (metaCAN.Object is IExplicitConnector)
				{
					IExplicitConnector ec = metaCAN.Object as IExplicitConnector;
					if (ec != null)
					{
						if (ec.ModuleType == CANConstants.CAN_TYPE && 
						    ec.HostParameterSet.Contains(CANConstants.CAN_CANBUS_BAUDRATE))
						{
							string strbaud = ec.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_BAUDRATE).Value;
							if (!string.IsNullOrEmpty(strbaud))
							{
								uint.TryParse(strbaud, out baud);
								return (baud);
							}
						}
					}
				}
				else
				{
					// If the parent doesn't resolve to a device, the recursive call gets null and
					// returns 0.
					baud = GetBaudrate(CANopenCommon.DeviceObjectHelper.GetDeviceObject(metaCAN));
				}
				return (baud);
			}

			return (baud);
		}
		
		public static long GetBusTaskCycleTime(IDeviceObject canmanagerdevice)
		{
			// Devices that don't offer GetBusTaskCycleTime through the generic interface give 0.
			IGenericInterfaceExtensionProvider gieProvider = canmanagerdevice as IGenericInterfaceExtensionProvider;
			if (gieProvider == null || !gieProvider.IsFunctionAvailable("GetBusTaskCycleTime"))
			{
				return 0L;
			}

			// The function is called with an empty Input element as its argument.
			XmlDocument inputDoc = new XmlDocument();
            inputDoc.AppendChild(inputDoc.CreateElement("Input"));
			XmlDocument outputDoc = 
                ((IGenericInterfaceExtensionProvider)canmanagerdevice).CallFunction("GetBusTaskCycleTime", inputDoc); 
			if(outputDoc.DocumentElement == null)
				return 0L;

			// The reply text is read as a 32-bit integer. Any value other than -1 is returned as
			// is; -1 switches to the sync parameters.
			long cycletime = XmlConvert.ToInt32(outputDoc.DocumentElement.InnerText);
			if(cycletime != -1L)
				return (cycletime);
			
			//CanOpen Manager
			bool bSyncExists = false;
			SyncParameters parameters;
			// Only an enabled sync supplies the cycle time. If the function returns "-1" and sync
			// is enabled with uiSyncCycleTime 10000, the result is 10000. A failed read or
			// disabled sync gives 0.
			if (CANConfigurationManager.Instance.ReadSyncParameter(canmanagerdevice, out parameters))
			{
				if(parameters.eSyncType != SyncType.DISABLED)
				{
					bSyncExists = true;
					cycletime = parameters.uiSyncCycleTime;
				}
			}
			
			if(cycletime == -1L || !bSyncExists)
				cycletime = 0L;
			
			return cycletime;
		}
		
		public static bool IsDeviceScanSupported(IDeviceObject2 managerdevice)
		{
			if(managerdevice == null)
				return (false);
			
			if(CANConfigVersionManager.GetConfigVersion(managerdevice) >= new Version(3,5,1,0))
			{
				IDriverInfo3 driver = managerdevice.DriverInfo as IDriverInfo3;
				if(driver == null)
					return (false);
				
				if(driver.DeviceScanSupported)
					return (true);
				
				foreach(IConnector connector in managerdevice.Connectors)
				{
					driver = (IDriverInfo3)((IConnector2)connector).DriverInfo;
					if(driver.DeviceScanSupported && !connector.IsExplicit)
						return (true);
				}
				return (false);
			}
			
			// older version, but DeviceScan possible
			IConnector remconnector = GetCANManagerConnector(managerdevice);

			if (remconnector != null && remconnector.HostParameterSet.Contains(CANConstants.CAN_SUPPORTDEVICESCAN))
			{
				bool bSupportDeviceScan;
				bool.TryParse(remconnector.HostParameterSet.GetParameter(CANConstants.CAN_SUPPORTDEVICESCAN).Value,
				              out bSupportDeviceScan);
				return (bSupportDeviceScan);
			}
			// Without the parameter or the connector, scanning is reported as supported.
			return (true);
		}
		
		public static IConnector GetCANBusConnector(IDeviceObject CANBus)
		{
			// The bus's own CAN connector is the one with the Parent role, whereas a manager's CAN
			// connector (below) has the Child role.
			return (CANopenCommon.DeviceObjectHelper.GetConnector(CANBus, 
			                                                      delegate(IConnector connector) 
			                                                      {return connector.ModuleType == CANConstants.CAN_TYPE &&
			                                                       connector.ConnectorRole == ConnectorRole.Parent;})); 
		}
		public static IConnector GetCANManagerConnector(IDeviceObject CANManager)
		{
			return (CANopenCommon.DeviceObjectHelper.GetConnector(CANManager, 
			                                                      delegate(IConnector connector) 
			                                                      {return connector.ModuleType == CANConstants.CAN_TYPE && 
			                                                       connector.ConnectorRole == ConnectorRole.Child;}));
		}
		
		public static IConnector GetRemoteDeviceConnector(this IDeviceObject RemoteDevice)
		{
			return (CANopenCommon.DeviceObjectHelper.GetConnector(RemoteDevice, 
			                                                      delegate(IConnector connector) 
			                                                      {return connector.ModuleType == CANConstants.REMOTE_DEVICE &&
			                                                       connector.ConnectorRole == ConnectorRole.Child;}));
		}
		
		public static IConnector GetSafetyManagerConnector(IDeviceObject managerDevice)
		{
			// Unlike the other lookups, this predicate doesn't check the connector role.
			return (CANopenCommon.DeviceObjectHelper.GetConnector(managerDevice, 
			                                                      delegate(IConnector connector) 
			                                                      {return connector.ModuleType == CANConstants.SAFE_REMOTE_DEVICE;}));
		}
		
		public static IConnector GetSafetyRemoteDeviceConnector(IDeviceObject RemoteDevice)
		{
			return (CANopenCommon.DeviceObjectHelper.GetConnector(RemoteDevice, 
			                                                      delegate(IConnector connector) 
			                                                      {return connector.ModuleType == CANConstants.SAFE_REMOTE_DEVICE &&
			                                                       connector.ConnectorRole == ConnectorRole.Parent;}));
		}
		
		public static IConnector GetCANModuleConnector(IDeviceObject CANModule)
		{
			return (CANopenCommon.DeviceObjectHelper.GetConnector(CANModule, 
			                                                      delegate(IConnector connector) 
			                                                      {return connector.ModuleType == CANConstants.CAN_MODULE &&
			                                                       connector.ConnectorRole == ConnectorRole.Child;}));
		}
		
		/// <summary>
		/// Classifies the object with GetCANopenDeviceType and applies the predicate to the result.
		/// </summary>
		private static bool CheckDeviceType(IMetaObject meta, Predicate<CANopenDeviceType> predicate)
		{
			CANopenDeviceType eType = GetCANopenDeviceType(meta);
			return (predicate(eType));
		}
		
		private static bool CheckDeviceType(IMetaObjectStub metaStub, Predicate<CANopenDeviceType> predicate)
		{
			CANopenDeviceType eType = GetCANopenDeviceType(metaStub);
			return (predicate(eType));
		}
		
		public static bool IsCANopenSlave(IMetaObjectStub mosdevice)
		{
			// Covers normal and safety remote devices. A remote device nested under another remote
			// device classifies as CAN_MODULE and so doesn't count as a slave.
			return (CheckDeviceType(mosdevice, 
			                        delegate(CANopenDeviceType eType){return eType == CANopenDeviceType.CANOPEN_REMOTEDEVICE ||
			                        eType == CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE;}));
		}
		
		public static bool IsCANopenSlave(IMetaObject modevice)
		{
			return (CheckDeviceType(modevice, 
			                        delegate(CANopenDeviceType eType){return eType == CANopenDeviceType.CANOPEN_REMOTEDEVICE ||
			                        eType == CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE;}));
		}
		
		public static bool IsCANopenManager(IMetaObjectStub mosdevice)
		{
			return (CheckDeviceType(mosdevice, 
			                        delegate(CANopenDeviceType eType){return eType == CANopenDeviceType.CANOPEN_MANAGER;}));
		}
		
		public static bool IsCANopenManager(IMetaObject modevice)
		{
			return (CheckDeviceType(modevice, 
			                        delegate(CANopenDeviceType eType){return eType == CANopenDeviceType.CANOPEN_MANAGER;}));
		}
		
		public static bool IsCANopenModule(IMetaObjectStub mosdevice)
		{
			return (CheckDeviceType(mosdevice, 
			                        delegate(CANopenDeviceType eType){return eType == CANopenDeviceType.CAN_MODULE;}));
		}
		
		public static bool IsCANopenModule(IMetaObject modevice)
		{
			return (CheckDeviceType(modevice, 
			                        delegate(CANopenDeviceType eType){return eType == CANopenDeviceType.CAN_MODULE;}));
		}
		
		public static SupportedFunctions GetSupportedFunctions(this IDeviceObject device)
		{
			IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			// Returns a default SupportedFunctions when there is no remote-device connector or no
			// supported-functions parameter.
			SupportedFunctions data = new SupportedFunctions();
			IConnector remconnector = GetRemoteDeviceConnector(device);
			
			if(remconnector != null && remconnector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS))
			{
				IParameter param = remconnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS);
				// All reads share one try block. If a sub-element is missing or a conversion
				// throws, the fields not yet read keep their defaults, while entries already added
				// stay in the result. The dictionary keys are the rates named in the sub-element
				// constants.
				try
				{
					data.dtBaudrateSupported.Add(10,  converter.GetBoolean(param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_10].Value));
					data.dtBaudrateSupported.Add(20,  converter.GetBoolean(param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_20].Value));
					data.dtBaudrateSupported.Add(50,  converter.GetBoolean(param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_50].Value));
					data.dtBaudrateSupported.Add(100, converter.GetBoolean(param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_100].Value));
					data.dtBaudrateSupported.Add(125, converter.GetBoolean(param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_125].Value));
					data.dtBaudrateSupported.Add(250, converter.GetBoolean(param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_250].Value));
					data.dtBaudrateSupported.Add(500, converter.GetBoolean(param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_500].Value));
					data.dtBaudrateSupported.Add(800, converter.GetBoolean(param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_800].Value));
					data.dtBaudrateSupported.Add(1000,converter.GetBoolean(param.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_1000].Value));
					data.bHeartbeatProducing = converter.GetBoolean(param.SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATPRODUCING_SUPPORTED].Value);
					data.bHeartbeatConsuming = converter.GetBoolean(param.SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATCONSUMING_SUPPORTED].Value);
					data.bNodeguarding = converter.GetBoolean(param.SubElements[CANConstants.CAN_SUPPORTED_NODEGUARDING_SUPPORTED].Value);
					data.bEMCY = converter.GetBoolean(param.SubElements[CANConstants.CAN_SUPPORTED_EMCY_SUPPORTED].Value);
					data.bTIME = converter.GetBoolean(param.SubElements[CANConstants.CAN_SUPPORTED_TIMESTAMP_SUPPORTED].Value);
					data.bSyncProducing = converter.GetBoolean(param.SubElements[CANConstants.CAN_SUPPORTED_SYNC_SUPPORTED].Value);
				}
				catch{}
			}
			return (data);
		}
		
		public static bool CompareCANopenDeviceID(string sDeviceId1, string sDeviceId2)
		{
			// Identical strings match at once; otherwise the underscore decides the format, and an
			// ID without one counts as old format.
			if(sDeviceId1.Equals(sDeviceId2))
				return (true);
			
			bool bOldFormat1 = (sDeviceId1.Contains("_") == false);
			bool bOldFormat2 = (sDeviceId2.Contains("_") == false);
			
			// Two unequal IDs in the same format are never normalised and don't match.
			if(bOldFormat1 == bOldFormat2)
				return (false);
			
			// Only the new-format side is converted. "0000001A_00000002" becomes "262", which then
			// equals an old-format "262".
			if(bOldFormat1 == false)
				sDeviceId1 = ConvertNewToOldDeviceID(sDeviceId1);
			if(bOldFormat2 == false)
				sDeviceId2 = ConvertNewToOldDeviceID(sDeviceId2);
			
			if(sDeviceId1.Equals(sDeviceId2))
				return (true);
			
			return (false);
		}
		
		public static string ConvertNewToOldDeviceID(string sDeviceID)
		{
			// Splits on underscores and ignores any parts after the second. Fewer than two parts
			// return the input unchanged.
			string[] parts = sDeviceID.Split('_');
			string ret = sDeviceID;
			if(parts.Length >= 2)
			{
				uint vendor;
				// Both parts are parsed as hex, and the decimal results are joined as text, e.g.
				// 1A and 2 give "26" + "2". A bad product part returns the fixed string below; a
				// bad vendor part with a valid product returns the input unchanged.
				bool bvendor = uint.TryParse(parts[0], System.Globalization.NumberStyles.HexNumber,
				                             null, out vendor);
				uint product;
				if(uint.TryParse(parts[1], System.Globalization.NumberStyles.HexNumber, 
				                 null, out product) == false)
				{
					return ("00000001");
				}
				else
				{
					if(bvendor)
						return (vendor.ToString() + product.ToString());
				}
			}
			return ret;
		}
	}
}
