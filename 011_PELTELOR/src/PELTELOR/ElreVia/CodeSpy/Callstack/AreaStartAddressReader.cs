/*
 * Finds the start address of a memory area in an online application. TryGetAreaStartAddress asks
 * the application directly when it implements IOnlineApplication22. Otherwise it builds a reader
 * that first queries the device through a tagged service and, if that fails, calculates the
 * address from the compile output's data layout. The calculation reads a pointer from the device
 * through a temporary monitoring expression and subtracts a known offset. The nested
 * OnlineVariable, OnlineVarRef, VarRef and AbsoluteAddressInfo types implement the monitoring
 * interfaces just far enough for RawDataLoader to register an absolute address, wait for a Good
 * value and unregister again. Every path reports failure as false rather than throwing.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CodeSpy.Callstack
{
	internal partial class AreaStartAddressReader
	{
		/// <summary>
		/// Subtracted from the byte count reported by the echo service to get the payload size, and
		/// also used as the threshold: only counts above 16 produce a payload, e.g. 1024 bytes sent
		/// gives 1008.
		/// </summary>
		public const int MonitoringServiceOverhead = 16;

		private Guid _appGuid = Guid.Empty;
		private IOnlineApplication _onlApp;
		private int _iPointerSize;
		private int _iAreaIndex = -1;
		/// <summary>
		/// Stays null when the device does not implement IOnlineDevice19, when the echo reports too
		/// few bytes, or when the echo throws.
		/// </summary>
		private int? _iPayloadSize;

		/// <summary>
		/// _onlApp must be assigned before UpdatePayloadSize runs, because that method dereferences
		/// _onlApp.OnlineDevice.
		/// </summary>
		private AreaStartAddressReader(Guid appGuid, int iAreaIndex, int iPointerSize)
		{
			_appGuid = appGuid;
			_onlApp = (IOnlineApplication) APEnvironment.OnlineMgr.GetApplication(appGuid);
			_iPointerSize = iPointerSize;
			UpdatePayloadSize();
			_iAreaIndex = iAreaIndex;
		}

		/// <summary>
		/// Any exception from either path is swallowed and turned into false. ulStartAddress is
		/// only meaningful when true is returned.
		/// </summary>
		public static bool TryGetAreaStartAddress(PELTELOR.ElreVia.Core.Online.IOnlineApplication onlApp, int iPointerSize, int iAreaIndex, out ulong ulStartAddress)
		{
			bool bOK = false;
			ulStartAddress = 0L;
			try
			{
				// An application that implements IOnlineApplication22 supplies the address itself,
				// and that path reports success unless it throws. Other applications fall back to
				// the service and layout strategies below.
				IOnlineApplication22 onlApp2 = onlApp as IOnlineApplication22;

				if(onlApp2 == null)
				{
					// iAreaIndex goes both into the constructor and into TryReadAreaAddress; the
					// read itself uses the argument it is given.
					AreaStartAddressReader reader = new AreaStartAddressReader(onlApp.ApplicationGuid, iAreaIndex, iPointerSize);
					bOK = reader.TryReadAreaAddress(iAreaIndex, out ulStartAddress);
				}
				else
				{
					ulStartAddress = onlApp2.GetAreaStartAddress(iPointerSize, iAreaIndex);
					bOK = true;
				}
			}
			catch
			{
				return false;
			}

			return bOK;
		}

		/// <summary>
		/// The layout calculation runs only when the device service returns false, so a service
		/// answer always takes precedence.
		/// </summary>
		private bool TryReadAreaAddress(int iArea, out ulong areaStartAddress)
		{
			bool bOK = false;
			areaStartAddress = 0L;
			bOK = ReadAreaAddressFromService(iArea, out areaStartAddress);
			if(!bOK)
			{
				bOK = TryCalculateAreaAddress(iArea, out areaStartAddress);
			}
			return bOK;
		}

		#region Reading

		/// <summary>
		/// Sends the application session id and the area index as tagged data and reads the address
		/// from the reply tag 20. Success is the default; only tag 0xff7F or an exception set it to
		/// false, so a reply without tag 20 returns true with address 0.
		/// </summary>
		private bool ReadAreaAddressFromService(int iArea, out ulong iAreaStartAddress)
		{
			System.Diagnostics.Debug.Assert(_iPointerSize <= 8, String.Format("Pointer size {0} not supported", _iPointerSize));

			bool bOK = true;
			iAreaStartAddress = 0L;

			// old runtimes (like V3.5.4.x) does not support this fetch mechanism 
			if(GetRuntimeVersion(_onlApp.ApplicationGuid) < new Version(3,5,5,0))
			{
				return false;
			}

			try
			{
				IOnlineDevice device = (IOnlineDevice) _onlApp.OnlineDevice;
				// The service identifiers and tag ids are passed through as given; the session id
				// is written before the area index.
				ITaggedServiceWriter writer = device.CreateService(2, 56);
				writer.AddDataTag(17, ContentAlignment.Align40).Write(_onlApp.ApplicationSessionId);
				writer.AddDataTag(19, ContentAlignment.Align40).Write(iArea);

				foreach (IServiceTagReader reader in device.ExecuteService(writer))
				{
					if (reader.TagId == 20)
					{
						// The pointer size picks the read width: up to 4 bytes reads a 32-bit
						// value, up to 8 reads a 64-bit value. Larger sizes leave the address at
						// 0, because the assert above only fires in debug builds.
						if(_iPointerSize <= 4)
						{
							iAreaStartAddress = reader.ReadUInt();
						}
						else if(_iPointerSize <= 8)
						{
							iAreaStartAddress = reader.ReadULong();
						}
					}
					else if (reader.TagId == 0xff7F)
					{
						bOK = false;
					}
				}
			}
			catch
			{
				bOK = false;
			}
			return bOK;
		}

		/// <summary>
		/// The address read from the device minus the area offset of arrdataSegments gives the area
		/// start. For example, a read value of 0x20001000 with an offset of 0x1000 yields
		/// 0x20000000. Each lookup that finds nothing returns false.
		/// </summary>
		private bool TryCalculateAreaAddress(int area, out ulong areaStartAddress)
		{
			// this fetch mechanism takes the area offset from the datalayout in the compile output
			ulong ulArea = 0L;
			uint areaOffset = 0U;
			int iOffsetInBlock = 0;
			IVariable[] vars = null;

			areaStartAddress = 0L;
			// Needs the reference compile context of the application; without compile output the
			// calculation cannot run.
			ICompileContext10 context = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(_appGuid) as ICompileContext10;
			if(context == null)
			{
				return false;
			}

			// A pointer-typed IType lets ConvertRaw interpret the raw bytes with the target's
			// pointer width.
			IType ulType =  APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder().CreateSimpleType(TypeClass.Pointer);

			// otherwise type cannot be found in ulType.BasicType
			// __DataSegmentInfoVariables contains all service variables in the library __DataSegmentInfo, not just 'arrdataSegments'
			ISignature signature1 = context.GetSignature("__DataSegmentInfoVariables");
			if(signature1 == null)
			{
				return false;
			}
			IScope scopeMemorySegments = context.CreateIScope(signature1.Id);
			vars = scopeMemorySegments.FindVariable("arrdataSegments");
			if (vars.Length < 1)
				return false;
			IDataLocation loc = vars[0].DataLocation;
			// Only the area that holds arrdataSegments can be calculated this way; a request for
			// any other area returns false here.
			if(loc.Area != area)
				return false;
			areaOffset = (uint) loc.Offset;

			vars = scopeMemorySegments.FindVariable("dataSegments");
			if (vars.Length < 1)
				return false;
			// The device location to read is the offset of dataSegments plus the offset of
			// pDataSegments, in the same area as arrdataSegments.
			iOffsetInBlock = vars[0].DataLocation.Offset;

			ISignature signature2 = context.GetSignature("__DataSegments");
			if(signature2 == null)
			{
				return false;
			}

			IScope scopeAreaPointer = context.CreateIScope(signature2.Id);
			vars = scopeAreaPointer.FindVariable("pDataSegments");
			if (vars.Length < 1)
				return false;

			iOffsetInBlock += vars[0].DataLocation.Offset;

			// watch variable

			try
			{
				// Reads context.PointerSize bytes at that area and offset. A failed or timed-out
				// load throws LoadingRawDataException, which the catch turns into false.
				byte[] rawData = RawDataLoader.LoadFromOnlineApplication(_onlApp, (ushort)area, iOffsetInBlock, context.PointerSize);
				// The byte order follows the code generator's MotorolaByteOrder flag: big endian
				// when it is set, little endian otherwise.
				ulArea = Convert.ToUInt64(APEnvironment.LanguageModelMgr.ConvertRaw(rawData, ulType, _appGuid, context.Codegenerator.MotorolaByteOrder ? ByteOrder.BigEndian : ByteOrder.LittleEndian));
			}
			catch
			{
				return false;
			}
			areaStartAddress = ulArea - areaOffset;
			return true;
		}

		#endregion Reading

		#region Static member access

		internal static Version GetRuntimeVersion(Guid appGuid)
		{
			ITargetSettings settings = GetTargetSettings(appGuid);
			if(settings == null)
			{
				return new Version(0, 0, 0, 0);
			}
			string stBuildVersion = LocalTargetSettings.RuntimeVersion.GetStringValue(settings);
			try
			{
				return new Version(stBuildVersion);
			}
			catch
			{
				return new Version(0, 0, 0, 0);
			}
		}

		/// <summary>
		/// Resolves the application's device object in the primary project and looks up its target
		/// settings by device identification. Each missing step returns null.
		/// </summary>
		internal static ITargetSettings GetTargetSettings(Guid appGuid)
		{
			if(APEnvironment.Engine.Projects.PrimaryProject == null)
			{
				return null;
			}
			Guid deviceObjectGuid = GetDeviceObjectGuid(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid);
			IMetaObject deviceObjectMeta = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, deviceObjectGuid);
			if (deviceObjectMeta == null)
			{
				return null;
			}
			IDeviceObject deviceObject = deviceObjectMeta.Object as IDeviceObject;
			if (deviceObject == null)
			{
				return null;
			}
			return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);
		}
		/// <summary>
		/// Walks up the parent chain from the application and returns the first ancestor whose type
		/// implements IDeviceObject. The application itself is not tested. Reaching the root
		/// returns Guid.Empty.
		/// </summary>
		private static Guid GetDeviceObjectGuid(int nProjectHandle, Guid applicationGuid)
		{
			IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, applicationGuid);
			System.Diagnostics.Debug.Assert(metaObject != null);
			while (metaObject.ParentObjectGuid != Guid.Empty)
			{
				metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaObject.ParentObjectGuid);
				System.Diagnostics.Debug.Assert(metaObject != null);
				if (typeof(IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
				{
					return metaObject.ObjectGuid;
				}
			}
			return Guid.Empty;
		}

		#endregion Static member access

		private void UpdatePayloadSize()
		{
			// Check if runtime suports improved monitoring and payload is exceeded, then adapt maximum area read size
			// These adaptations are already done in the engine
			// Monitoring uses a read buffer for each monitoring request
			// This buffer size is adjusted according to the payload size, which can be controlled in the runtime configuration
			// ResponseBufferSize = PayloadSize - MonitoringServiceOverhead - sizeof(ad_service_list)

			if(_onlApp.OnlineDevice is IOnlineDevice19)
			{
				try
				{
					int iBytesSent;
					TimeSpan timeResponse;

					// The echo is sent with the flag set to true. The payload is derived only when
					// the call succeeds and the reported byte count exceeds the overhead.
					if(((IOnlineDevice19)_onlApp.OnlineDevice).SendEchoService(true, out timeResponse, out iBytesSent) && iBytesSent > AreaStartAddressReader.MonitoringServiceOverhead)
					{
						_iPayloadSize = iBytesSent - AreaStartAddressReader.MonitoringServiceOverhead;
					}
				}
				catch
				{
					_iPayloadSize = null;
				}
			}
		}

		#region Inner types

		/// <summary>
		/// The abstract type with a protected constructor serves only as a holder for static
		/// helpers.
		/// </summary>
		private abstract class RawDataLoader
		{
			/// <summary>
			/// Wraps the area, offset and size in an absolute address so the general overload can
			/// monitor it like a variable.
			/// </summary>
			internal static byte[] LoadFromOnlineApplication(IOnlineApplication onlApp, ushort area, int offset, int size)
			{
				AbsoluteAddressInfo addressInfo = new AbsoluteAddressInfo(area, offset, size);
				VarRef varRef = new VarRef(onlApp.ApplicationGuid, addressInfo);
				return LoadFromOnlineApplication(onlApp, varRef);
			}

			/// <summary>
			/// Creates a variable and a handle, registers the variable with the application, waits
			/// up to 5000 ms for a Good state, then unregisters, suspends and releases the handle.
			/// The raw bytes are copied only in the Good state; any other state throws after the
			/// cleanup.
			/// </summary>
			internal static byte[] LoadFromOnlineApplication(IOnlineApplication onlApp, IVarRef varRef)
			{
				byte[] rawData = new byte[0];

				// Creating the handle already resumes monitoring in the OnlineVarRef constructor,
				// so the variable counts as monitored from here on.
				OnlineVariable var = new OnlineVariable(varRef, varRef.AddressInfo);
				IOnlineVarRef onlVarRef = var.CreateOnlineVarRef();
				onlApp.AddMonitoringExpression(var);
				onlVarRef.ResumeMonitoring();

				// wait for the data from the device
				WaitUntilGood(5000, onlVarRef);

				onlApp.RemoveMonitoringExpression(var);
				// The state is captured before SuspendMonitoring, because afterwards the handle
				// reports Suspended; the exception therefore carries the state actually reached.
				VarRefState varRefState = onlVarRef.State;

				if (onlVarRef.State == VarRefState.Good)
					rawData = onlVarRef.RawValue;

				onlVarRef.SuspendMonitoring();
				var.ReleaseVarRef(onlVarRef);

				if (varRefState != VarRefState.Good)
					throw new LoadingRawDataException("raw data could not be loaded", varRefState);

				return rawData;
			}

			/// <summary>
			/// Polls every 50 ms and returns silently on timeout, so the caller must check the
			/// state itself.
			/// </summary>
			private static void WaitUntilGood(int iTimeoutMilliSeconds, IOnlineVarRef onlineVarRef)
			{
				DateTime start = DateTime.UtcNow;
				while (DateTime.UtcNow - start < new TimeSpan(0, 0, 0, 0, iTimeoutMilliSeconds))
				{
					if (onlineVarRef.State == VarRefState.Good)
						break;
					ActiveWait(50);
				}
			}

			/// <summary>
			/// Spins for the whole interval while calling Application.DoEvents, which keeps the
			/// Windows Forms message queue processed instead of blocking the thread.
			/// </summary>
			private static void ActiveWait(int iMilliSeconds)
			{
				DateTime start = DateTime.UtcNow;
				while (DateTime.UtcNow - start < new TimeSpan(0, 0, 0, 0, iMilliSeconds))
				{
					Application.DoEvents();
				}
			}
			protected RawDataLoader()
			{
				;
			}
		}

		internal partial class VarRef : IVarRef
		{

			/// <summary>
			/// A minimal variable reference: only the application guid and the address carry data.
			/// Flags are false and there is no position or constant value.
			/// </summary>
			public VarRef(Guid appGuid, IAbsoluteAddressInfo adrInfo)
			{
				_emptyExpression = new EmptyExpression();
				_appGuid = appGuid;
				_adrInfo = adrInfo;
			}
			public Guid ApplicationGuid
			{
				get
				{
					return _appGuid;
				}
			}
			public IExpression WatchExpression
			{
				get
				{
					return _emptyExpression;
				}
			}
			public bool GetFlag(VarRefFlag vrflag)
			{
				return false;
			}
			public ISourcePosition Position
			{
				get
				{
					return null;
				}
			}
			public IAddressInfo AddressInfo
			{
				get
				{
					return _adrInfo;
				}
			}
			/// <summary>
			/// Must stay null, because OnlineVariable.State reports Good whenever the reference has
			/// a constant value.
			/// </summary>
			public object ConstantValue
			{
				get
				{
					return null;
				}
			}

			private Guid _appGuid;
			private IAbsoluteAddressInfo _adrInfo;
			private EmptyExpression _emptyExpression;
		}

		/// <summary>
		/// The area is stored as ushort and widened to int by the Area property.
		/// </summary>
		internal class AbsoluteAddressInfo : IAbsoluteAddressInfo
		{
			private ushort _area;
			private int _offset;
			private int _size;

			public AbsoluteAddressInfo(ushort area, int offset, int size)
			{
				_area = area;
				_offset = offset;
				_size = size;
			}

			public System.Int32 Area
			{
				get
				{
					return _area;
				}
			}

			public System.Int32 Offset
			{
				get
				{
					return _offset;
				}
			}

			public System.Byte BitOffset
			{
				get
				{
					return 0xff;
				}
			}

			public System.Int32 Size
			{
				get
				{
					return _size;
				}
			}
		}

		/// <summary>
		/// Holds the monitored state, the raw bytes and weak references to the handles created for
		/// it. The variable counts as suspended when no live handle is registered in
		/// _monitoringRefs. Every state or value change raises Changed on each live OnlineVarRef.
		/// </summary>
		internal class OnlineVariable : IMonitoringExpression3
		{
			/// <summary>
			/// Weak references keep handles from being held alive by the variable; entries whose
			/// handles were collected are pruned lazily.
			/// </summary>
			private LList<WeakReference> _monitoringRefs = new LList<WeakReference>(2);
			private LList<WeakReference> _onlineVarRefs = new LList<WeakReference>(2);
			private byte? _preparedValue;
			private IVarRef _varRef;
			private VarRefState _state;
			private bool _bReached;
			private IAddressInfo _addressInfo;
			private byte[] _byRaw;
			private DateTime _timeStamp;
			private LDictionary<object, object> _dicSomething;
			private bool _bInvalidated;

			public DateTime Timestamp
			{
				get
				{
					return _timeStamp;
				}
			}

			/// <summary>
			/// Precedence: an invalidated variable is Invalid, a reference with a constant value is
			/// Good, and anything else returns the stored state.
			/// </summary>
			public VarRefState State
			{
				get
				{
					if (_bInvalidated)
					{
						return VarRefState.Invalid;
					}
					if (_varRef.ConstantValue != null)
					{
						return VarRefState.Good;
					}
					else
					{
						return _state;
					}
				}
				// While no handle is monitoring, _state is first forced to Suspended, so setting
				// Suspended raises no event. Setting Pending changes Suspended to Pending and
				// raises OnStateChanged.
				set
				{
					_timeStamp = DateTime.Now;
					if (MonitoringSuspended)
					{
						_state = VarRefState.Suspended;
					}
					if(_state != value)
					{
						_state = value;
						OnStateChanged();
					}
				}
			}

			public bool Forced
			{
				get
				{
					return false;
				}
				set
				{
				}
			}

			/// <summary>
			/// Holds only a byte. Unboxing any other boxed type throws InvalidCastException, which
			/// leaves the prepared value cleared.
			/// </summary>
			public object PreparedValue
			{
				get
				{
					if (_preparedValue != null)
						return (byte)_preparedValue;
					return null;
				}
				set
				{
					_preparedValue = null;
					if (value != null)
					{
						try
						{
							_preparedValue = (byte)value;
						}
						catch (InvalidCastException)
						{
						}
					}
				}
			}

			/// <summary>
			/// Always 0; the monitored data is available only through RawValue.
			/// </summary>
			public object Value
			{
				get { return 0; }
			}

			internal OnlineVariable(IVarRef varRef, IAddressInfo addressInfo)
			{
				_varRef = varRef;
				_state = VarRefState.Pending;
				_timeStamp = DateTime.Now;
				_addressInfo = addressInfo;
			}

			#region IMonitoringExpression3 Members

			/// <summary>
			/// Ignored after Invalidate. Each call adds a new weak reference, even for a handle
			/// already registered.
			/// </summary>
			public void ResumeMonitoring(IOnlineVarRef varRef)
			{
				if (_bInvalidated == false)
				{
					_monitoringRefs.Add(new WeakReference(varRef));
					if (State == VarRefState.Suspended)
					{
						State = VarRefState.Pending;
					}
				}
			}

			/// <summary>
			/// Removes only the first entry for the given handle, then moves to Suspended if no
			/// live handle remains.
			/// </summary>
			public void SuspendMonitoring(IOnlineVarRef varRef)
			{
				for (int i = 0; i < _monitoringRefs.Count; i++)
				{
					if (_monitoringRefs[i].Target == varRef)
					{
						_monitoringRefs.RemoveAt(i);
						break;
					}
				}
				if (MonitoringSuspended)
				{
					State = VarRefState.Suspended;
				}
			}

			/// <summary>
			/// Prunes dead entries only from the front of the list, then treats an empty list as
			/// suspended.
			/// </summary>
			public bool MonitoringSuspended
			{
				get
				{
					if (_bInvalidated)
					{
						return true;
					}
					while (_monitoringRefs.Count > 0 && _monitoringRefs[0].Target == null)
					{
						_monitoringRefs.RemoveAt(0);
					}
					return (_monitoringRefs.Count == 0);
				}
			}

			public IOnlineVarRef CreateOnlineVarRef()
			{
				OnlineVarRef onlVarRef = new OnlineVarRef(this);
				_onlineVarRefs.Add(new WeakReference(onlVarRef));
				return onlVarRef;
			}

			/// <summary>
			/// Iterates backwards so RemoveAt never shifts entries that have not been visited yet.
			/// It removes the given handle together with any collected ones.
			/// </summary>
			public void ReleaseVarRef(IOnlineVarRef onlineVarRef)
			{
				SuspendMonitoring(onlineVarRef);
				for (int i = _onlineVarRefs.Count - 1; i >= 0; i--)
				{
					object varRef = null;
					try
					{
						varRef = _onlineVarRefs[i].Target;
					}
					catch (InvalidOperationException)
					{
						varRef = null;
					}

					if (varRef == null)
					{
						_onlineVarRefs.RemoveAt(i);
					}
					else if (varRef == onlineVarRef)
					{
						_onlineVarRefs.RemoveAt(i);
					}
				}
			}

			public AreaStartAddressReader.OnlineVarRef[] GetOnlineVarRefs()
			{
				CleanWeakReferenceList(_onlineVarRefs);
				OnlineVarRef[] refs = new OnlineVarRef[_onlineVarRefs.Count];
				for (int i = 0; i < _onlineVarRefs.Count; i++)
				{
					refs[i] = (OnlineVarRef)_onlineVarRefs[i].Target;
				}
				return refs;
			}

			#endregion

			public bool Reached
			{
				get
				{
					return _bReached;
				}
				set
				{
					if (MonitoringSuspended == false)
					{
						_timeStamp = DateTime.Now;
						if(_bReached != value)
						{
							_bReached = value;
							OnStateChanged();
						}
					}
				}
			}

			/// <summary>
			/// The getter checks _state directly, so a constant value does not make it readable;
			/// any state other than Good throws NoMonitoringValueException. The setter is ignored
			/// while suspended. Otherwise it marks the variable Good and raises a change only when
			/// the state or the bytes differ.
			/// </summary>
			public byte[] RawValue
			{
				get
				{
					if (_state != VarRefState.Good)
					{
						throw new NoMonitoringValueException( GetStateMessage() );
					}
					return _byRaw;
				}
				set
				{
					if (MonitoringSuspended == false)
					{
						_timeStamp = DateTime.Now;
						bool bChangedValue = !ArraysEqual(value, _byRaw);
						if (_state != VarRefState.Good || bChangedValue)
						{
							_byRaw = value;
							VarRefState stateOld = _state;
							_state = VarRefState.Good;
							if((stateOld != _state) || bChangedValue)
								OnStateChanged();
						}
					}
				}
			}

			/// <summary>
			/// Equal when the arrays are the same reference, or when both are non-null and match
			/// byte for byte. Exactly one null means not equal.
			/// </summary>
			public bool ArraysEqual(byte[] a, byte[] b)
			{
				if (a == b)
					return true;
				if (a == null || b == null)
					return false;
				if (a.Length != b.Length)
					return false;
				for (int i = 0; i < a.Length; i++)
				{
					if (a[i] != b[i])
						return false;
				}
				return true;
			}

			/// <summary>
			/// Accepts only one-byte arrays; any other length or null clears the prepared value.
			/// </summary>
			public byte[] PreparedRawValue
			{
				get
				{
					if (_preparedValue != null)
						return new byte[] { (byte) _preparedValue};
					return null;
				}
				set
				{
					_preparedValue = null;
					if (value != null && value.Length == 1)
						_preparedValue = value[0];
				}
			}

			public IExpression Expression
			{
				get
				{
					return _varRef.WatchExpression as IExpression;
				}
			}

			/// <summary>
			/// Replacing the reference also takes over its address info and resets the state to
			/// Pending.
			/// </summary>
			public IVarRef VarRef
			{
				get
				{
					return _varRef;
				}
				set
				{
					_varRef = value;
					_addressInfo = _varRef.AddressInfo;
					State = VarRefState.Pending;
				}
			}

			/// <summary>
			/// Permanent, since nothing resets _bInvalidated; afterwards State is Invalid and
			/// MonitoringSuspended is true.
			/// </summary>
			internal void Invalidate()
			{
				_bInvalidated = true;
				State = VarRefState.Invalid;
			}

			internal string GetStateMessage()
			{
				if (_bInvalidated)
				{
					return "Invalid ref";
				}
				else
				{
					return _state.ToString();
				}
			}

			internal IAddressInfo AddressInfo
			{
				get
				{
					return _addressInfo;
				}
			}

			protected void CleanWeakReferenceList(System.Collections.IList list)
			{
				for (int i = list.Count - 1; i >= 0; i--)
				{
					if (((WeakReference)list[i]).Target == null)
					{
						list.RemoveAt(i);
					}
				}

			}
			/// <summary>
			/// Walks backwards so that entries of collected handles can be removed while notifying
			/// the live ones.
			/// </summary>
			protected void OnStateChanged()
			{
				for (int i = _onlineVarRefs.Count - 1; i >= 0; i--)
				{
					OnlineVarRef onlVarRef = (OnlineVarRef)_onlineVarRefs[i].Target;
					if (onlVarRef == null)
						_onlineVarRefs.RemoveAt(i);
					else
						onlVarRef.RaiseChanged();
				}
			}
			protected void RaiseNoMoreOnlineVarRefs()
			{
				if (NoMoreOnlineVarRefs != null)
				{
					NoMoreOnlineVarRefs(this, new EventArgs());
				}
			}
			internal event EventHandler NoMoreOnlineVarRefs;

			private void TestCreateDictionary()
			{
				if (_dicSomething == null)
				{
					_dicSomething = new LDictionary<object, object>();
				}
			}
			/// <summary>
			/// The tag dictionary is created lazily by the first SetMonitoringExpressionTag call;
			/// lookups before that report no tag.
			/// </summary>
			public bool HasMonitoringExpressionTag(object key)
			{
				if (_dicSomething == null)
				{
					return false;
				}
				else
				{
					return _dicSomething.ContainsKey(key);
				}
			}
			public object GetMonitoringExpressionTag(object key)
			{
				if ((_dicSomething == null) || (!_dicSomething.ContainsKey(key)))
				{
					return null;
				}
				else
				{
					return _dicSomething[key];
				}
			}
			public void SetMonitoringExpressionTag(object key, object value)
			{
				TestCreateDictionary();
				_dicSomething[key] = value;
			}
		}

		/// <summary>
		/// A handle on an OnlineVariable. Its own suspended flag overrides the variable's state,
		/// and most other members forward to the variable.
		/// </summary>
		internal class OnlineVarRef : IOnlineVarRef6
		{
			private bool _bSuspended;
			private OnlineVariable _var;
			private object _tag;
			private string _stWatchExpression = string.Empty;

			/// <summary>
			/// Starts suspended and then resumes at once, which registers the handle with the
			/// variable and raises Changed.
			/// </summary>
			internal OnlineVarRef(OnlineVariable ov)
			{
				_var = ov;
				_bSuspended = true;
				ResumeMonitoring();
			}

			#region IOnlineVarRef6 Members

			public event OnChangingPreparedValuesEventHandler OnChangingPreparedValues;
		
			internal OnlineVariable Variable
			{
				get
				{
					return _var;
				}
			}

			#endregion

			#region IOnlineVarRef3 Members

			public DateTime Timestamp
			{
				get
				{
					return _var.Timestamp;
				}
			}

			/// <summary>
			/// Reports Suspended whenever this handle is suspended, whatever state the variable
			/// holds.
			/// </summary>
			public VarRefState State
			{
				get
				{
					if (_bSuspended)
					{
						return VarRefState.Suspended;
					}
					else
					{
						return _var.State;
					}
				}
				set
				{
					_var.State = value;
				}
			}

			public bool Forced
			{
				get
				{
					return false;
				}
				set
				{
				}
			}

			public object PreparedValue
			{
				get
				{
					return _var.PreparedValue;
				}
				set
				{
					_var.PreparedValue = value;
				}
			}

			public object Value
			{
				get
				{
					return _var.Value;
				}
			}

			/// <summary>
			/// The flag makes the call idempotent, so the variable sees each handle suspend at most
			/// once.
			/// </summary>
			public void SuspendMonitoring()
			{
				if (_bSuspended == false)
				{
					_bSuspended = true;
					_var.SuspendMonitoring(this);
				}
			}

			public void ResumeMonitoring()
			{
				if (_bSuspended)
				{
					_bSuspended = false;
					_var.ResumeMonitoring(this);
					RaiseChanged();
				}
			}

			public string GetStateMessage()
			{
				return _var.GetStateMessage();
			}

			#endregion

			public event OnlineVarRefEventHandler Changed;

			#region IOnlineVarRef2 Members

			/// <summary>
			/// Clears _var after unregistering, so a second call throws ObjectDisposedException.
			/// </summary>
			public void Release()
			{
				if (_var == null)
				{
					throw new ObjectDisposedException("Attempt to release an OnlineVarRef more than once.");
				}
				_var.ReleaseVarRef(this);
				_var = null;
			}

			public bool Reached
			{
				get
				{
					return false;
				}
			}

			public bool FlowControl
			{
				get
				{
					return false;
				}
			}

			public byte[] RawValue
			{
				get
				{
					return _var.RawValue;
				}
				set
				{
					_var.RawValue = value;
				}
			}

			public byte[] PreparedRawValue
			{
				get
				{
					return new byte[0];
				}
			}

			public IExpression Expression
			{
				get
				{
					return _var.Expression;
				}
			}

			public object Tag
			{
				get
				{
					return _tag;
				}
				set
				{
					_tag = value;
				}
			}

			#endregion

			internal void RaiseChanged()
			{
				if (Changed != null)
				{
					Changed(this);
				}
			}

			/// <summary>
			/// Checks in this order: a released handle, a missing address or the
			/// const-in-watch-list flag give false. Property addresses need both getter and setter
			/// offsets to be non-negative. Any other address is writeable only if it is one of the
			/// listed kinds, which includes the absolute addresses used here.
			/// </summary>
			public bool Writeable
			{
				get
				{
					if (_var == null)
						return false;
					IVarRef var = _var.VarRef;
					if (var == null || var.AddressInfo == null)
						return false;
					if (var.GetFlag(VarRefFlag.ConstWhenInWatchList))
						return false;	// constant
					if (var is IComplexAddressInfo)
						return false;
					IAddressInfo address = var.AddressInfo;
					if (address is IPropertyAddressInfo)
					{
						IPropertyAddressInfo property = var.AddressInfo as IPropertyAddressInfo;
						return (property.OffsetGet >= 0) && (property.OffsetSet >= 0);
					}
					if (address is IPropertyAddressInfoExtended)
					{
						IPropertyAddressInfoExtended property = var.AddressInfo as IPropertyAddressInfoExtended;
						return (property.VFTableOffsetGet >= 0) && (property.VFTableOffsetSet >= 0);
					}
					bool b = address is IAbsoluteAddressInfo
						|| address is IStackRelativeAddressInfo
						|| address is IPropertyAddressInfo
						|| address is IArrayAccessAddressInfo
						|| address is IDeRefAccessInfo
						|| address is IBitAddressInfo
						|| address is ICompoAddressInfo;
					return b;
				}
			}
			public void SetPreparedRawValue(byte[] byRaw)
			{
				_var.PreparedRawValue = byRaw;
			}
			public string WatchListExpression
			{
				get
				{
					return _stWatchExpression;
				}
				set
				{
					_stWatchExpression = value;
				}
			}
			public IMonitoringExpression3 GetMonitoringExpression()
			{
				return _var;
			}

		}

		/// <summary>
		/// Carries the VarRefState reached when a raw load failed, so callers can tell a timeout in
		/// Pending apart from other states.
		/// </summary>
		internal sealed class LoadingRawDataException : System.ApplicationException
		{
			private VarRefState _varRefState;
			internal LoadingRawDataException(string message, VarRefState varRefState)
				: base(message)
			{
				_varRefState = varRefState;
			}
			internal VarRefState VarState
			{
				get
				{
					return _varRefState;
				}
			}
		}

		#endregion Inner types
	}
}
