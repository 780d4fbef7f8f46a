/*
 * Builds redundancy requests for a connected PLC through an IOnlineDevice, decodes the replies,
 * and offers each operation as a Begin/End pair in the IAsyncResult pattern. Each Begin method
 * creates a handler derived from AbstractRedundancyServiceAsyncHandler and fills a tagged service
 * writer. It then passes that handler as the state of BeginExecuteService. One of three private
 * callbacks reads the reply tags, stores either a result or an exception on the handler, and
 * completes it. The matching End method blocks on the handler's wait handle, disposes it, rethrows
 * any stored exception and returns the stored result. Each End call must receive the object
 * returned by its own kind of Begin method, and a handler can be ended only once.
 */
namespace PELTELOR.ElreVia.Redundancy
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Threading;

	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.DeviceObjectAccess;

	/// <summary>
	///  Klasse handhabt das Redundancy Service
	/// </summary>
	public class RedundancyServiceHandler : IRedundancyServiceHandler3
	{
		/// <summary>
		/// 	Gruppen und IDs der zu übertragenden Services, welche die Variablenliste implizieren
		/// </summary>
		internal static readonly ushort SRV_LOGINDEV_GROUP = 0x01;
		internal static readonly ushort SRV_LOGINDEV_ID = 0x02;
		internal static readonly ushort SRV_LOGOUTDEV_GROUP = 0x01;
		internal static readonly ushort SRV_LOGOUTDEV_ID = 0x03;
		internal static readonly ushort SRV_LOGINAPP_GROUP = 0x02;
		internal static readonly ushort SRV_LOGINAPP_ID = 0x01;
		internal static readonly ushort SRV_LOGOUTAPP_GROUP = 0x02;
		internal static readonly ushort SRV_LOGOUTAPP_ID = 0x02;
		internal static readonly ushort SRV_WRITEVAR_GROUP = 0x03;
		internal static readonly ushort SRV_WRITEVAR_ID = 0x02;
		internal static readonly ushort SRV_FORCEVAR_GROUP = 0x03;
		internal static readonly ushort SRV_FORCEVAR_ID = 0x03;
		internal static readonly ushort SRV_RELEASEFORCELIST_GROUP = 0x02;
		internal static readonly ushort SRV_RELEASEFORCELIST_ID = 0x20;
		internal static readonly ushort SRV_ONLINECHANGE_GROUP = 0x02;
		internal static readonly ushort SRV_ONLINECHANGE_ID = 0x06;
		internal static readonly ushort SRV_CREATEBOOTAPP_GROUP = 0x02;
		internal static readonly ushort SRV_CREATEBOOTAPP_ID = 0x23;
		internal static readonly ushort SRV_FILESTARTDOWNLOAD_GROUP = 0x08;
		internal static readonly ushort SRV_FILESTARTDOWNLOAD_ID = 0x02;
		internal static readonly ushort SRV_FILERESTARTDOWNLOAD_GROUP = 0x08;
		internal static readonly ushort SRV_FILERESTARTDOWNLOAD_ID = 0x03;
		internal static readonly ushort SRV_FILEDOWNLOAD_GROUP = 0x08;
		internal static readonly ushort SRV_FILEDOWNLOAD_ID = 0x04;
		internal static readonly ushort SRV_FILEEND_GROUP = 0x08;
		internal static readonly ushort SRV_FILEEND_ID = 0x08;
		internal static readonly ushort SRV_FILECANCEL_GROUP = 0x08;
		internal static readonly ushort SRV_FILECANCEL_ID = 0x09;

		#region private

		/// <summary>
		/// Basisklasse zum Implementieren des BeginXXX und EndXXX Async Patterns
		/// </summary>
		internal abstract class AbstractRedundancyServiceAsyncHandler : IAsyncResult
		{
			
			/// <summary>
			/// User callback passed to Begin. Complete invokes it only after
			/// ResetCompletedSynchronously has cleared the synchronous flag, and Dispose clears it.
			/// </summary>
			private AsyncCallback _callback;
			private object _state;
			/// <summary>
			/// Manual-reset event that starts unsignalled and is set once by Complete. End methods
			/// block on it and IsCompleted polls it. It is null after Dispose, which is what
			/// Validate tests.
			/// </summary>
			private ManualResetEvent _waitHandle;
			/// <summary>
			/// Filled by a Begin method or a callback instead of throwing on the service thread.
			/// The End method rethrows it after the wait.
			/// </summary>
			private Exception _ex;
			/// <summary>
			/// Starts true and is cleared only by ResetCompletedSynchronously. It decides both the
			/// reported CompletedSynchronously value and whether Complete calls the user callback.
			/// </summary>
			private bool _bCompletedSynchronously;
			/// <summary>
			/// Guarded by lock(this) in Complete, so the event is set and the callback runs at most
			/// once. This matters because callbacks call Complete on early returns and again in
			/// their finally blocks.
			/// </summary>
			private bool _bCompleted;

			
			/// <summary>
			/// Every handler starts flagged as synchronous with an unsignalled event. The Begin
			/// method that owns it clears the flag if the work is still pending when Begin is about
			/// to return.
			/// </summary>
			internal AbstractRedundancyServiceAsyncHandler(AsyncCallback callback, object state)
			{
				_callback = callback;
				_state = state;
				_waitHandle = new ManualResetEvent(false);
				_bCompletedSynchronously = true;
			}

			/// <summary>
			/// Liefert bzw setzt die aufgetretene Exception, welche in EndXXX geworfen werden soll
			/// </summary>
			internal Exception Exception
			{
				get { return _ex; }
				set { _ex = value; }
			}

			/// <summary>
			/// Schliesst den Aufruf ab und ruft ggf Callback und setzt die Complete Event
			/// </summary>
			internal void Complete()
			{
				// The check-and-set runs under the lock, so repeated or concurrent Complete calls
				// collapse into one. The event and the user callback are handled outside the lock.
				lock (this)
				{
					if (_bCompleted)
					{
						return;
					}
					_bCompleted = true;
				}
				try
				{
					// The event is set before the callback runs, so the callback can call the
					// matching End method without blocking. Any exception from Set or from the
					// user callback is swallowed and never leaves Complete.
					_waitHandle.Set();

					if (_callback != null && !_bCompletedSynchronously)
					{
						_callback(this);
					}
				}
				catch
				{}
			}

			/// <summary>
			/// Entfernt die Waithandle
			/// </summary>
			internal void Dispose()
			{
				// The null test makes a second Dispose a no-op. Afterwards AsyncWaitHandle and
				// AsyncState return null, and the released callback and state are no longer
				// referenced by the handler.
				if (_waitHandle != null)
				{
					_waitHandle.Close();
					_waitHandle = null;
					_state = null;
					_callback = null;
				}
			}

			/// <summary>
			/// Checks whether everything is still in place to execute Complete, Dispose or WaitHandle.
			/// </summary>
			internal void Validate()
			{
				lock (this)
				{
					// A null event means Dispose already ran, so an End method was called twice
					// for the same result. This throws InvalidOperationException before any wait
					// on a missing handle.
					if (_waitHandle == null)
					{
						throw new InvalidOperationException();
					}
				}
			}

			/// <summary>
			/// Called by each Begin method when the handler is not yet completed at the end of
			/// Begin. A later Complete from the service thread then invokes the user callback, and
			/// CompletedSynchronously reports false.
			/// </summary>
			internal void ResetCompletedSynchronously()
			{
				_bCompletedSynchronously = false;
			}

			#region IAsyncResult Members

			public object AsyncState
			{
				get { return _state; }
			}

			public WaitHandle AsyncWaitHandle
			{
				get { return _waitHandle; }
			}

			/// <summary>
			/// The explicit interface member forwards to the public property, so both views return
			/// the same event object.
			/// </summary>
			System.Threading.WaitHandle System.IAsyncResult.AsyncWaitHandle
			{
				get { return AsyncWaitHandle; }
			}

			public bool CompletedSynchronously
			{
				get { return _bCompletedSynchronously; }
			}

			public bool IsCompleted
			{
				// Polls the event with a zero timeout instead of keeping a separate flag, so it
				// reflects the Set in Complete. It depends on the event and is meaningful only
				// before Dispose.
				get { return _waitHandle.WaitOne(0, false); }
			}

			#endregion
		}

		/// <summary>
		/// AsyncHandler für BeginReadRedundancySettings
		/// </summary>
		internal class ReadRedundancySettingsServiceAsyncHandler : AbstractRedundancyServiceAsyncHandler
		{
			/// <summary>
			/// Redundancy Settings mit denen der Device geantwortet hat.
			/// </summary>
			private IRedundancySettings _settings = APEnvironment.CreateRedundancySettings();

			/// <summary>
			/// The settings object from the field initializer is replaced by a fresh one at the
			/// start of CBReadRedundancySettings, which then fills it channel by channel.
			/// </summary>
			internal ReadRedundancySettingsServiceAsyncHandler(AsyncCallback callback, object state)
				: base(callback, state)
			{}

			/// <summary>
			/// Returned by EndReadSettings after the wait. A custom-settings provider may hand back
			/// a different instance through its ref parameter, and the callback stores that
			/// instance here.
			/// </summary>
			internal IRedundancySettings Settings
			{
				get
				{
					return _settings;
				}
				set
				{
					_settings = value;
				}
			}

		}

		/// <summary>
		/// AsyncHandler für BeginReadEthercatNICSettings
		/// </summary>
		internal class ReadEthercatNICSettingsServiceAsyncHandler : AbstractRedundancyServiceAsyncHandler
		{
			/// <summary>
			/// EtherCAT NIC Setting, mit dem der Device geantwortet hat.
			/// </summary>
			private byte[] _abyEthercatNicSetting = new byte[6];

			/// <summary>
			/// Carries only the standard callback and state. The NIC bytes live in a six-element
			/// array that the setter replaces as a whole.
			/// </summary>
			internal ReadEthercatNICSettingsServiceAsyncHandler(AsyncCallback callback, object state)
				: base(callback, state)
			{}

			/// <summary>
			/// The setter stores the given array reference, so later changes a caller makes to that
			/// array show through this property.
			/// </summary>
			internal byte[] EthercatNICSetting
			{
				get
				{
					return _abyEthercatNicSetting;
				}
				set
				{
					_abyEthercatNicSetting = value;
				}
			}

		}

		/// <summary>
		/// AsyncHandler für BeginReadRedundancyState
		/// </summary>
		internal class ReadRedundancyStateServiceAsyncHandler : AbstractRedundancyServiceAsyncHandler
		{
			/// <summary>
			/// AsyncResult des ausgeführten Service
			/// </summary>
			private IAsyncResult _executeServiceAsyncResult;

			/// <summary>
			/// Redundancy Status, mit dem der Device geantwortet hat.
			/// </summary>
			private RedundancyState _redundancyState = unchecked((RedundancyState)(-1));

			/// <summary>
			/// RedundancyState starts as -1 cast to the enum. EndReadRedundancyState returns that
			/// value whenever the reply carried no defined state.
			/// </summary>
			internal ReadRedundancyStateServiceAsyncHandler(AsyncCallback callback, object state)
				: base(callback, state)
			{}

			internal RedundancyState RedundancyState
			{
				get
				{
					return _redundancyState;
				}
				set
				{
					_redundancyState = value;
				}
			}

			/// <summary>
			/// AsyncResult des ausgeführten Service
			/// </summary>
			internal IAsyncResult ExecuteServiceAsyncResult
			{
				// Set by BeginReadRedundancyState right after BeginExecuteService returns, before
				// the synchronous-completion check.
				get { return _executeServiceAsyncResult; }
				set { _executeServiceAsyncResult = value; }
			}

		}

		/// <summary>
		/// AsyncHandler für BeginWriteRedundancySettings
		/// </summary>
		internal class RedundancyServiceAsyncHandler : AbstractRedundancyServiceAsyncHandler
		{
			/// <summary>
			/// Stays false until CBRedundancyService sees ChannelRedOk. A reply with neither that
			/// channel nor an error leaves it false, and the End methods return that value.
			/// </summary>
			private bool _bSuccess;

			internal RedundancyServiceAsyncHandler(AsyncCallback callback, object state)
				: base(callback, state)
			{}

			internal bool Success
			{
				get { return _bSuccess; }
				set { _bSuccess = value; }
			}
		}

		#endregion

		#region Membervariablen

		/// <summary>
		/// The device on which every request is created and executed. It is set once by the
		/// constructor and used by every Begin method and callback.
		/// </summary>
		private IOnlineDevice _onlineDevice = null;

        /// <summary>
        /// Provider sequence fetched once per instance. It is enumerated on write, adding one
        /// complex tag per provider, and on read, routing complex channels back by vendor tag ID.
        /// </summary>
        private IEnumerable<ICustomRedundancyConnectionSettingsTagProvider> _customRedundancyConnectionSettingsTagProviders = APEnvironment.CreateCustomRedundancyConnectionSettingsTagProviders();

		#endregion

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="device">IOnlineDevice, mit dem kommuniziert werden soll</param>
		public RedundancyServiceHandler(IOnlineDevice device)
		{
			// No null check is made here. A null device raises an exception inside the first Begin
			// call, where it is caught and stored on the handler.
			this._onlineDevice = device;
		}

		#region Public Interface Members

		/// <summary>
		/// Sendet die übergebenen Settings (die Settings des Devices werden überschrieben)
		/// </summary>
		/// <param name="callback"></param>
		/// <param name="state"></param>
		/// <param name="settings"></param>
		/// <param name="stBootapplication"></param>
		/// <param name="uiLockTimeout"></param>
		/// <param name="bPlc1"></param>
		/// <returns></returns>
		public IAsyncResult BeginWriteSettings(AsyncCallback callback, object state
			, IRedundancySettings settings
			, String stBootapplication, uint uiLockTimeout, bool bPlc1
			)
		{
			// Serializes the settings into one RedundancySettingsWrite request in a fixed tag
			// order, then follows the same send, synchronous-decode and completion steps as every
			// other Begin method.
			RedundancyServiceAsyncHandler ah = new RedundancyServiceAsyncHandler(callback, state);

			try
			{
				// Unlike the other requests, this one carries no SessionId tag. Any exception
				// while building it, such as from a null settings argument, lands in the catch
				// below and is rethrown by EndWriteSettings.
				ITaggedServiceWriter sw = _onlineDevice.CreateService((long)AP_Constants.APGID
					, (int)APServiceIDs.RedundancySettingsWrite);

				IDataNodeWriter dw;

				// ETH IP IP 1. Link
				dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsIPAdressPlc1FirstLink, ContentAlignment.Align42);
				// bPlc1 selects the point of view: the slots named Plc1 receive the addresses of
				// the selected PLC and the Plc2 slots those of its partner. For example, with
				// bPlc1 false, IpAddressPlc2FirstLink goes into the Plc1FirstLink tag and
				// IpAddressPlc1FirstLink into the Plc2FirstLink tag.
				if (bPlc1)
				{
					dw.Write(settings.IpAddressPlc1FirstLink, Encoding.ASCII);
				}
				else
				{
					dw.Write(settings.IpAddressPlc2FirstLink, Encoding.ASCII);
				}
				// 0 terminated string
				dw.AlignWithFillByte(0); // FillBytes

				dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsIPAdressPlc2FirstLink, ContentAlignment.Align42);
				if (bPlc1)
				{
					dw.Write(settings.IpAddressPlc2FirstLink, Encoding.ASCII);
				}
				else
				{
					dw.Write(settings.IpAddressPlc1FirstLink, Encoding.ASCII);
				}
				// 0 terminated string
				dw.AlignWithFillByte(0); // FillBytes

				// ETHERPORT 1. Link
				dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsPortFirstLink, ContentAlignment.Align40);
				dw.Write((UInt32)settings.PortFirstLink);

				// SECLINK
				dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsSecondLink, ContentAlignment.Align40);
				// UseSecondLink travels as a 16-bit 1 or 0, padded by the fill-byte call. On read,
				// Convert.ToBoolean turns any nonzero value back into true.
				if (settings.UseSecondLink)
				{
					dw.Write((UInt16)1);
				}
				else
				{
					dw.Write((UInt16)0);
				}
				dw.AlignWithFillByte(0); // FillBytes

				// ETH IP 2. Link
				dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsIPAdressPlc1SecondLink, ContentAlignment.Align42);
				if (bPlc1)
				{
					dw.Write(settings.IpAddressPlc1SecondLink, Encoding.ASCII);
				}
				else
				{
					dw.Write(settings.IpAddressPlc2SecondLink, Encoding.ASCII);
				}
				// 0 terminated string
				dw.AlignWithFillByte(0); // FillBytes

				// ETH IP 2. Link
				dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsIPAdressPlc2SecondLink, ContentAlignment.Align42);
				if (bPlc1)
				{
					dw.Write(settings.IpAddressPlc2SecondLink, Encoding.ASCII);
				}
				else
				{
					dw.Write(settings.IpAddressPlc1SecondLink, Encoding.ASCII);
				}
				// 0 terminated string
				dw.AlignWithFillByte(0); // FillBytes

				// ETHERPORT 2. Link
				dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsPortSecondLink, ContentAlignment.Align40);
				dw.Write((UInt32)settings.PortSecondLink);

				// MAC-Adressen
				string mac = "00-00-00-00-00-00";
				// Only IRedundancySettings2 carries MAC addresses. Other settings types use the
				// fixed default string above, so the MAC tag is always sent.
				if (settings is IRedundancySettings2)
				{
					if (bPlc1)
					{
						mac = ((IRedundancySettings2)settings).MacAddressPlc1;
					}
					else
					{
						mac = ((IRedundancySettings2)settings).MacAddressPlc2;
					}

				}
				dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsMacAddress, ContentAlignment.Align40);
				// Each of the six address bytes is widened to a UInt16, giving twelve payload
				// bytes, and CBReadRedundancySettings narrows each ushort back to a byte. For
				// example, byte 0x1A goes out as the 16-bit value 0x001A.
				MacAddress address = new MacAddress(mac);

				Byte[] abyMac = address.GetMacAddressArray;
				dw.Write((UInt16)abyMac[0]);
				dw.Write((UInt16)abyMac[1]);
				dw.Write((UInt16)abyMac[2]);
				dw.Write((UInt16)abyMac[3]);
				dw.Write((UInt16)abyMac[4]);
				dw.Write((UInt16)abyMac[5]);

				// STANDBYDELAY
				dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsWaitTimeOfStandby, ContentAlignment.Align40);
				// StandbyWaitTime comes from the settings. The lock timeout and boot application
				// that follow come from the method parameters, and the read callback does not
				// decode them.
				dw.Write(settings.StandbyWaitTime);
				// Lockout Timeout
				dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsLockoutTimeout, ContentAlignment.Align40);
				dw.Write(uiLockTimeout);
				// Bootapplikation
				dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsBootapplication, ContentAlignment.Align42);
				dw.Write(stBootapplication, Encoding.ASCII);
				dw.AlignWithFillByte(0); // FillBytes

				// Taskname
				dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsRedundancyTaskName, ContentAlignment.Align42);
				dw.Write(settings.RedundancyTaskName, Encoding.ASCII);
				dw.AlignWithFillByte(0); // FillBytes

				// Synchronisierte Online Change Funktionen
				// LogInDevice
				dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsSynchronizedService, ContentAlignment.Align40);
				// Each synchronized service is its own tag under the same channel ID, holding the
				// group then the ID as two ushorts. These four login/logout pairs are sent
				// whatever the settings type.
				dw.Write(SRV_LOGINDEV_GROUP);
				dw.Write(SRV_LOGINDEV_ID);
				
				// LogOutDevice
				dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsSynchronizedService, ContentAlignment.Align40);
				dw.Write(SRV_LOGOUTDEV_GROUP);
				dw.Write(SRV_LOGOUTDEV_ID);
				
				// LogInApplication
				dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsSynchronizedService, ContentAlignment.Align40);
				dw.Write(SRV_LOGINAPP_GROUP);
				dw.Write(SRV_LOGINAPP_ID);
				
				// LogOutApplication
				dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsSynchronizedService, ContentAlignment.Align40);
				dw.Write(SRV_LOGOUTAPP_GROUP);
				dw.Write(SRV_LOGOUTAPP_ID);
				
				// The caller's list replaces the four defaults only when the settings implement
				// IRedundancySettings3 and TransmitSynchServices is true. Otherwise SynchServices
				// is ignored and the write, force, release-force-list and online-change pairs are
				// sent. An empty list with the flag set sends only the four login/logout pairs.
				if ((settings is IRedundancySettings3)
					&& ((IRedundancySettings3)settings).TransmitSynchServices)
				{
					foreach (IRedundancySynchService service in settings.SynchServices)
					{
						dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsSynchronizedService, ContentAlignment.Align40);
						dw.Write(service.ServiceGroup);
						dw.Write(service.ServiceId);
					}
				}
				else
				{
					// WriteVariables
					dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsSynchronizedService, ContentAlignment.Align40);
					dw.Write(SRV_WRITEVAR_GROUP);
					dw.Write(SRV_WRITEVAR_ID);
					
					// ForceVariable
					dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsSynchronizedService, ContentAlignment.Align40);
					dw.Write(SRV_FORCEVAR_GROUP);
					dw.Write(SRV_FORCEVAR_ID);

					// ReleaseForceList
					dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsSynchronizedService, ContentAlignment.Align40);
					dw.Write(SRV_RELEASEFORCELIST_GROUP);
					dw.Write(SRV_RELEASEFORCELIST_ID);

					// OnlineChange
					dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsSynchronizedService, ContentAlignment.Align40);
					dw.Write(SRV_ONLINECHANGE_GROUP);
					dw.Write(SRV_ONLINECHANGE_ID);
				}

				// Master / Slave
				dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsMasterSlave, ContentAlignment.Align40);
				// One tag carries two 16-bit flags in order, Profibus then Ethercat.
				// CBReadRedundancySettings reads them back in the same order.
				if (settings.Profibus)
				{
					dw.Write((UInt16)1);
				}
				else
				{
					dw.Write((UInt16)0);
				}
				if (settings.Ethercat)
				{
					dw.Write((UInt16)1);
				}
				else
				{
					dw.Write((UInt16)0);
				}
				
				// Ethernetadresse Plc1
				// Ethernetadresse Plc2
				string ehtercatnic;
				// Same point-of-view switch as for the IP addresses. Only the NIC setting of the
				// PLC chosen by bPlc1 is sent, as six widened bytes like the MAC tag.
				if (bPlc1)
				{
					ehtercatnic = settings.EthercatNICSettingPlc1;
				}
				else
				{
					ehtercatnic = settings.EthercatNICSettingPlc2;
				}
				dw = sw.AddDataTag((int)APChannelIDs.RedundancySettingsEthercatNIC, ContentAlignment.Align40);
				MacAddress m = new MacAddress(ehtercatnic);


				Byte[] abyEthercatNic = m.GetMacAddressArray;
				dw.Write((UInt16)abyEthercatNic[0]);
				dw.Write((UInt16)abyEthercatNic[1]);
				dw.Write((UInt16)abyEthercatNic[2]);
				dw.Write((UInt16)abyEthercatNic[3]);
				dw.Write((UInt16)abyEthercatNic[4]);
				dw.Write((UInt16)abyEthercatNic[5]);

                // Each provider gets a complex tag whose ID places its VendorSpecificTagID in the
                // upper 16 bits above RedundancySettingsComplex. For example, provider ID 2 yields
                // RedundancySettingsComplex + 0x20000, and the read callback recovers 2 with
                // (TagId & 0xFFFF0000) >> 16. With no providers, no complex tags are added.
                foreach (var provider in _customRedundancyConnectionSettingsTagProviders)
                {
                    int tagId = (int)APChannelIDs.RedundancySettingsComplex + (provider.VendorSpecificTagID << 16);
                    IComplexNodeWriter complexWriter = sw.AddComplexTag(tagId);
                    provider.WriteCustomRedundancyConnectionSettingsTags(complexWriter, settings, bPlc1);
                }

                // Den Service anstossen.
				IAsyncResult executeServiceAsyncResult = _onlineDevice.BeginExecuteService
					((IServiceWriter)sw,
					new AsyncCallback(CBRedundancyService),
					ah);

				// On synchronous completion the reply is decoded right here, by calling the
				// callback method directly with the service's result.
				if (executeServiceAsyncResult.CompletedSynchronously)
				{
					CBRedundancyService(executeServiceAsyncResult);
				}
			}
			catch (Exception ex)
			{
				// Build or send failures are stored instead of thrown. Complete runs while the
				// synchronous flag is still set, so the user callback is not invoked and the error
				// appears only when EndWriteSettings rethrows it.
				ah.Exception = ex;
				ah.Complete();
			}

			// If the handler already completed, CompletedSynchronously stays true and the user
			// callback was not called, so the caller handles the returned result directly.
			// Otherwise the flag is cleared and the later Complete invokes the callback.
			if (!ah.IsCompleted)
			{
				ah.ResetCompletedSynchronously();
			}

			return ah;
		}

		/// <summary>
		/// Wartet auf ende eines BeginWriteRedundancySettings() Calls
		/// </summary>
		/// <param name="result"></param>
		/// <returns>True, wenn die Daten erfolgreich gesendet wurden</returns>
		public bool EndWriteSettings(IAsyncResult result)
		{
			// Shares EndRedundancyService with the switch and synchronize operations, because they
			// all use RedundancyServiceAsyncHandler and CBRedundancyService.
			return EndRedundancyService(result);
		}

		/// <summary>
		/// Fordert die Redundancy Settings an.
		/// </summary>
		/// <param name="callback"></param>
		/// <param name="state"></param>
		/// <returns>IAsyncResult</returns>
		public IAsyncResult BeginReadSettings(AsyncCallback callback, object state)
		{
			// Same Begin flow as BeginWriteSettings, but the request holds only the session ID and
			// CBReadRedundancySettings decodes the reply into the handler's Settings.
			ReadRedundancySettingsServiceAsyncHandler ah = new ReadRedundancySettingsServiceAsyncHandler(callback, state);

			try
			{
				ITaggedServiceWriter sw = _onlineDevice.CreateService((long)AP_Constants.APGID, (int)APServiceIDs.RedundancySettingsRead);

				// SessionID
				sw.AddDataTag((int)APChannelIDs.SessionId, ContentAlignment.Align40).Write(this._onlineDevice.SessionId);

				// Den Service anstossen.
				IAsyncResult executeServiceAsyncResult = _onlineDevice.BeginExecuteService
					((IServiceWriter)sw,
					new AsyncCallback(CBReadRedundancySettings),
					ah);

				if (executeServiceAsyncResult.CompletedSynchronously)
				{
					CBReadRedundancySettings(executeServiceAsyncResult);
				}
			}
			catch (Exception ex)
			{
				// As in every Begin method, errors before or during sending are stored here and
				// surface only through the End call.
				ah.Exception = ex;
				ah.Complete();
			}

			if (!ah.IsCompleted)
			{
				ah.ResetCompletedSynchronously();
			}

			return ah;
		}

		/// <summary>
		/// Wartet auf Empfang der Redundancy Settings von PLC
		/// </summary>
		/// <param name="result"></param>
		/// <returns>IRedundancySettings oder Null falls Fehler</returns>
		public IRedundancySettings EndReadSettings(IAsyncResult result)
		{
			// Parameter Überprüfung
			if (result == null)
			{ throw new ArgumentNullException(String.Format("result", new object[] { })); }

			// The cast rejects results from other Begin methods, including the write and switch
			// operations, with ArgumentException.
			ReadRedundancySettingsServiceAsyncHandler ah = result as ReadRedundancySettingsServiceAsyncHandler;
			if (ah == null)
			{ throw new ArgumentException(String.Format("result", new object[] { })); }

			// Validate fails on a second End call for the same result. WaitOne then blocks until a
			// callback, or the catch block in Begin, has called Complete. Dispose releases the
			// event before the stored outcome is checked.
			ah.Validate();
			ah.AsyncWaitHandle.WaitOne();
			ah.Dispose();
			if (ah.Exception != null)
			{ throw ah.Exception; }

			// Settings may be only partly filled if the reply lacked some channels; fields of
			// missing channels keep the values CreateRedundancySettings gave them.
			return ah.Settings;
		}

		/// <summary>
		/// Fordert den Redundancy Status des PLC an
		/// </summary>
		/// <param name="callback"></param>
		/// <param name="state"></param>
		/// <returns></returns>
		public IAsyncResult BeginReadRedundancyState(AsyncCallback callback, object state)
		{
			// Requests RedundancyStatusRead with only the session ID, and CBReadRedundancyState
			// decodes the reply.
			ReadRedundancyStateServiceAsyncHandler ah = new ReadRedundancyStateServiceAsyncHandler(callback, state);

			try
			{
				ITaggedServiceWriter sw = _onlineDevice.CreateService((long)AP_Constants.APGID, (int)APServiceIDs.RedundancyStatusRead);

				// SessionID
				sw.AddDataTag((int)APChannelIDs.SessionId, ContentAlignment.Align40).Write(this._onlineDevice.SessionId);

				// Den Service anstossen.
				IAsyncResult executeServiceAsyncResult = _onlineDevice.BeginExecuteService(
					(IServiceWriter)sw,
					new AsyncCallback(CBReadRedundancyState),
					ah);
				// The underlying service result is stored on the handler before the possible
				// synchronous decode below.
				ah.ExecuteServiceAsyncResult = executeServiceAsyncResult;
				if (executeServiceAsyncResult.CompletedSynchronously)
				{
					CBReadRedundancyState(executeServiceAsyncResult);
				}
			}
			catch (Exception ex)
			{
				ah.Exception = ex;
				ah.Complete();
			}

			if (!ah.IsCompleted)
			{
				ah.ResetCompletedSynchronously();
			}

			return ah;
		}

		/// <summary>
		/// Wartet auf Empfang des Redundancy Status von PLC
		/// </summary>
		/// <param name="result"></param>
		/// <returns>RedundancyState</returns>
		public RedundancyState EndReadRedundancyState(IAsyncResult result)
		{
			// Parameter Überprüfung
			if (result == null)
			{ throw new ArgumentNullException(String.Format("result", new object[] { })); }

			// Only a ReadRedundancyStateServiceAsyncHandler from BeginReadRedundancyState is
			// accepted; anything else throws ArgumentException.
			ReadRedundancyStateServiceAsyncHandler ah = result as ReadRedundancyStateServiceAsyncHandler;
			if (ah == null)
			{ throw new ArgumentException(String.Format("result", new object[] { })); }

			ah.Validate();
			ah.AsyncWaitHandle.WaitOne();
			ah.Dispose();
			if (ah.Exception != null)
			{ throw ah.Exception; }

			// Returns -1 cast to RedundancyState when no defined state arrived, and
			// RS_CYCLE_STANDALONE when the device reported the redundancy service as not
			// supported.
			return ah.RedundancyState;
		}

		/// <summary>
		/// Führt SwitchActiveToStandby aus
		/// </summary>
		/// <param name="callback"></param>
		/// <param name="state"></param>
		/// <returns>IAsyncResult</returns>
		public IAsyncResult BeginSwitchActiveToStandby(AsyncCallback callback, object state)
		{
			// Sends a RedundancyActiveToStandby request with only the session ID. The reply goes
			// through CBRedundancyService, like every command that returns no data.
			RedundancyServiceAsyncHandler ah = new RedundancyServiceAsyncHandler(callback, state);

			try
			{
				ITaggedServiceWriter sw = _onlineDevice.CreateService((long)AP_Constants.APGID, (int)APServiceIDs.RedundancyActiveToStandby);

				// SessionID
				sw.AddDataTag((int)APChannelIDs.SessionId, ContentAlignment.Align40).Write(this._onlineDevice.SessionId);

				// Den Service anstossen.
				IAsyncResult executeServiceAsyncResult = _onlineDevice.BeginExecuteService
					((IServiceWriter)sw,
					new AsyncCallback(CBRedundancyService),
					ah);

				if (executeServiceAsyncResult.CompletedSynchronously)
				{
					CBRedundancyService(executeServiceAsyncResult);
				}
			}
			catch (Exception ex)
			{
				ah.Exception = ex;
				ah.Complete();
			}

			if (!ah.IsCompleted)
			{
				ah.ResetCompletedSynchronously();
			}

			return ah;
		}

		/// <summary>
		/// Führt SwitchActiveToStandby aus
		/// </summary>
		/// <param name="result"></param>
		/// <returns>True, wenn der Request erfolgreich positiv bestätigt wurde</returns>
		public bool EndSwitchActiveToStandby(IAsyncResult result)
		{
			// True only when the reply contained ChannelRedOk. NAK replies and standby refusals
			// are rethrown as exceptions rather than returned as false.
			return EndRedundancyService(result);
		}

		/// <summary>
		/// Führt SwitchPassiveToSimulation aus
		/// </summary>
		/// <param name="callback"></param>
		/// <param name="state"></param>
		/// <returns>IAsyncResult</returns>
		public IAsyncResult BeginSwitchPassiveToSimulation(AsyncCallback callback, object state)
		{
			// Same command flow as BeginSwitchActiveToStandby, apart from the
			// RedundancyPassiveToSimulation service ID.
			RedundancyServiceAsyncHandler ah = new RedundancyServiceAsyncHandler(callback, state);

			try
			{
				ITaggedServiceWriter sw = _onlineDevice.CreateService((long)AP_Constants.APGID, (int)APServiceIDs.RedundancyPassiveToSimulation);

				// SessionID

				sw.AddDataTag((int)APChannelIDs.SessionId, ContentAlignment.Align40).Write(this._onlineDevice.SessionId);

				// Den Service anstossen.
				IAsyncResult executeServiceAsyncResult = _onlineDevice.BeginExecuteService
					((IServiceWriter)sw,
					new AsyncCallback(CBRedundancyService),
					ah);

				if (executeServiceAsyncResult.CompletedSynchronously)
				{
					CBRedundancyService(executeServiceAsyncResult);
				}
			}
			catch (Exception ex)
			{
				ah.Exception = ex;
				ah.Complete();
			}

			if (!ah.IsCompleted)
			{
				ah.ResetCompletedSynchronously();
			}

			return ah;
		}

		/// <summary>
		/// Führt SwitchPassiveToSimulation aus
		/// </summary>
		/// <param name="result"></param>
		/// <returns>True, wenn der Request erfolgreich positiv bestätigt wurde</returns>
		public bool EndSwitchPassiveToSimulation(IAsyncResult result)
		{
			return EndRedundancyService(result);
		}

		/// <summary>
		/// Führt Synchronize aus
		/// </summary>
		/// <param name="callback"></param>
		/// <param name="state"></param>
		/// <returns>IAsyncResult</returns>
		public IAsyncResult BeginSynchronize(AsyncCallback callback, object state)
		{
			// Same command flow with the RedundancySynchronize service ID.
			RedundancyServiceAsyncHandler ah = new RedundancyServiceAsyncHandler(callback, state);

			try
			{
				ITaggedServiceWriter sw = _onlineDevice.CreateService((long)AP_Constants.APGID, (int)APServiceIDs.RedundancySynchronize);

				// SessionID
				sw.AddDataTag((int)APChannelIDs.SessionId, ContentAlignment.Align40).Write(this._onlineDevice.SessionId);

				// Den Service anstossen.
				IAsyncResult executeServiceAsyncResult = _onlineDevice.BeginExecuteService
					((IServiceWriter)sw,
					new AsyncCallback(CBRedundancyService),
					ah);

				if (executeServiceAsyncResult.CompletedSynchronously)
				{
					CBRedundancyService(executeServiceAsyncResult);
				}
			}
			catch (Exception ex)
			{
				ah.Exception = ex;
				ah.Complete();
			}

			if (!ah.IsCompleted)
			{
				ah.ResetCompletedSynchronously();
			}

			return ah;

		}

		/// <summary>
		/// Führt Synchronize aus
		/// </summary>
		/// <param name="result"></param>
		/// <returns></returns>
		public bool EndSynchronize(IAsyncResult result)
		{
			// Success is true only for a ChannelRedOk reply; see EndRedundancyService for the
			// checks and the rethrow.
			return EndRedundancyService(result);
		}

		/// <summary>
		/// Führt SwitchSimulationToStandalone aus
		/// </summary>
		/// <param name="callback"></param>
		/// <param name="state"></param>
		/// <returns>IAsyncResult</returns>
		public IAsyncResult BeginSwitchSimulationToStandalone(AsyncCallback callback, object state)
		{
			RedundancyServiceAsyncHandler ah = new RedundancyServiceAsyncHandler(callback, state);

			try
			{
				// The request uses the RedundancyActiveToStandalone service ID; the rest matches
				// the other switch commands.
				ITaggedServiceWriter sw = _onlineDevice.CreateService((long)AP_Constants.APGID, (int)APServiceIDs.RedundancyActiveToStandalone);

				// SessionID
				sw.AddDataTag((int)APChannelIDs.SessionId, ContentAlignment.Align40).Write(this._onlineDevice.SessionId);

				// Den Service anstossen.
				IAsyncResult executeServiceAsyncResult = _onlineDevice.BeginExecuteService
					((IServiceWriter)sw,
					new AsyncCallback(CBRedundancyService),
					ah);

				if (executeServiceAsyncResult.CompletedSynchronously)
				{
					CBRedundancyService(executeServiceAsyncResult);
				}
			}
			catch (Exception ex)
			{
				ah.Exception = ex;
				ah.Complete();
			}

			if (!ah.IsCompleted)
			{
				ah.ResetCompletedSynchronously();
			}

			return ah;
		}

		/// <summary>
		/// Führt SwitchSimulationToStandalone aus
		/// </summary>
		/// <param name="result"></param>
		/// <returns>True, wenn der Request erfolgreich positiv bestätigt wurde</returns>
		public bool EndSwitchSimulationToStandalone(IAsyncResult result)
		{
			return EndRedundancyService(result);
		}

		/// <summary>
		/// Führt SwitchSimulationToActive aus
		/// </summary>
		/// <param name="callback"></param>
		/// <param name="state"></param>
		/// <returns>IAsyncResult</returns>
		public IAsyncResult BeginSwitchSimulationToActive(AsyncCallback callback, object state)
		{
			RedundancyServiceAsyncHandler ah = new RedundancyServiceAsyncHandler(callback, state);

			try
			{
				// The request uses the RedundancyNotMaster service ID; the rest matches the other
				// switch commands.
				ITaggedServiceWriter sw = _onlineDevice.CreateService((long)AP_Constants.APGID, (int)APServiceIDs.RedundancyNotMaster);

				// SessionID
				sw.AddDataTag((int)APChannelIDs.SessionId, ContentAlignment.Align40).Write(this._onlineDevice.SessionId);

				// Den Service anstossen.
				IAsyncResult executeServiceAsyncResult = _onlineDevice.BeginExecuteService
					((IServiceWriter)sw,
					new AsyncCallback(CBRedundancyService),
					ah);

				if (executeServiceAsyncResult.CompletedSynchronously)
				{
					CBRedundancyService(executeServiceAsyncResult);
				}
			}
			catch (Exception ex)
			{
				ah.Exception = ex;
				ah.Complete();
			}

			if (!ah.IsCompleted)
			{
				ah.ResetCompletedSynchronously();
			}

			return ah;

		}

		/// <summary>
		/// Führt SwitchSimulationToActive aus
		/// </summary>
		/// <param name="result"></param>
		/// <returns></returns>
		public bool EndSwitchSimulationToActive(IAsyncResult result)
		{
			return EndRedundancyService(result);
		}

		#endregion

		#region Private Interface Members



		#region Callbacks

		// ------------------------------------
		// private Callback Methoden
		// ------------------------------------

		/// <summary>
		/// Nuzlast der Antwort wird gelesen
		/// </summary>
		/// <param name="asRes"></param>
		private void CBReadRedundancySettings(IAsyncResult asRes)
		{
			// AsyncState is the handler that was passed to BeginExecuteService. A fresh settings
			// object replaces the initial one, so each decode starts from CreateRedundancySettings
			// defaults.
			ReadRedundancySettingsServiceAsyncHandler ah = asRes.AsyncState as ReadRedundancySettingsServiceAsyncHandler;
            ah.Settings = APEnvironment.CreateRedundancySettings();

			try
			{
                // EndExecuteService yields the reply tags. A vendor tag holds the data channels, a
                // ServiceResponseNak tag holds a 16-bit error reason, and any other tag fails the
                // call. Exceptions from EndExecuteService or from reading are caught below and
                // stored.
                foreach (IServiceTagReader reply in _onlineDevice.EndExecuteService(asRes))
                {
                    // Herstellerspezifischer Service
                    if (reply.TagId == (long)ZallanexOptions.VendorId)
                    {
                        foreach (IServiceTagReader receiveChannel in reply)
                        {
                            // Only the low 8 bits of the tag ID select the case. The upper 16 bits
                            // of a complex tag carry the provider's vendor tag ID, which the
                            // complex case checks separately.
                            int channel = (int)(receiveChannel.TagId & 0x000000FF);

                            switch (channel)
                            {
                                // IP-Adresse des 1. Link PLC1
                                case (int)APChannelIDs.RedundancySettingsIPAdressPlc1FirstLink:
                                    ah.Settings.IpAddressPlc1FirstLink = receiveChannel.ReadString(Encoding.ASCII);
                                    break;

                                // IP-Adresse des 1. Link PLC2
                                case (int)APChannelIDs.RedundancySettingsIPAdressPlc2FirstLink:
                                    ah.Settings.IpAddressPlc2FirstLink = receiveChannel.ReadString(Encoding.ASCII);
                                    break;

                                // Ethernetport des 1. Link PLC
                                case (int)APChannelIDs.RedundancySettingsPortFirstLink:
                                    ah.Settings.PortFirstLink = receiveChannel.ReadUShort();
                                    break;

                                // Zweiter Link verwenden (true/false)
                                case (int)APChannelIDs.RedundancySettingsSecondLink:
                                    // Any nonzero 16-bit value counts as true.
                                    ah.Settings.UseSecondLink = Convert.ToBoolean(receiveChannel.ReadUShort());
                                    break;

                                // IP-Adresse des 2. Link PLC1
                                case (int)APChannelIDs.RedundancySettingsIPAdressPlc1SecondLink:
                                    ah.Settings.IpAddressPlc1SecondLink = receiveChannel.ReadString(Encoding.ASCII);
                                    break;

                                // IP-Adresse des 2. Link PLC2
                                case (int)APChannelIDs.RedundancySettingsIPAdressPlc2SecondLink:
                                    ah.Settings.IpAddressPlc2SecondLink = receiveChannel.ReadString(Encoding.ASCII);
                                    break;

                                // Ethernetport des 2. Link PLC
                                case (int)APChannelIDs.RedundancySettingsPortSecondLink:
                                    ah.Settings.PortSecondLink = receiveChannel.ReadUShort();
                                    break;

                                // Mac-Adresse der Ethernetkarte des PLC
                                case (int)APChannelIDs.RedundancySettingsMacAddress:
                                    // Each of the six MAC bytes arrives as a ushort and is
                                    // narrowed back to a byte. All six are read to consume the
                                    // channel, even when the settings type cannot store them.
                                    Byte[] bysMacAdress = new Byte[6];

                                    bysMacAdress[0] = (Byte)receiveChannel.ReadUShort();
                                    bysMacAdress[1] = (Byte)receiveChannel.ReadUShort();
                                    bysMacAdress[2] = (Byte)receiveChannel.ReadUShort();
                                    bysMacAdress[3] = (Byte)receiveChannel.ReadUShort();
                                    bysMacAdress[4] = (Byte)receiveChannel.ReadUShort();
                                    bysMacAdress[5] = (Byte)receiveChannel.ReadUShort();
                                    // The address is stored only as MacAddressPlc1, as upper-case
                                    // hex pairs joined by hyphens. For example, bytes 0x0A and
                                    // 0xFF become the pairs 0A and FF.
                                    if (ah.Settings is IRedundancySettings2)
                                    {
                                        ((IRedundancySettings2)ah.Settings).MacAddressPlc1
                                            = String.Format("{0:X02}-{1:X02}-{2:X02}-{3:X02}-{4:X02}-{5:X02}"
                                            ,
                                            bysMacAdress[0],
                                            bysMacAdress[1],
                                            bysMacAdress[2],
                                            bysMacAdress[3],
                                            bysMacAdress[4],
                                            bysMacAdress[5]);
                                    }
                                    break;

                                // Wartezeit des Standby
                                case (int)APChannelIDs.RedundancySettingsWaitTimeOfStandby:
                                    ah.Settings.StandbyWaitTime = receiveChannel.ReadUInt();
                                    break;

                                // Task Name
                                case (int)APChannelIDs.RedundancySettingsRedundancyTaskName:
                                    ah.Settings.RedundancyTaskName = receiveChannel.ReadString(Encoding.ASCII);
                                    break;

                                // Synchronisierte Online Change Funktionen
                                case (int)APChannelIDs.RedundancySettingsSynchronizedService:
                                    // A new service object is created for each channel. It is
                                    // added unless it matches one of the four login/logout pairs
                                    // that BeginWriteSettings always sends. For example, group
                                    // 0x02 with ID 0x01 is dropped, while group 0x03 with ID 0x02
                                    // is kept.
                                    IRedundancySynchService synchService = APEnvironment.CreateRedundancySynchService();
                                    synchService.ServiceGroup = receiveChannel.ReadUShort();
                                    synchService.ServiceId = receiveChannel.ReadUShort();
                                    // Each parenthesized term is true when the service differs
                                    // from one fixed pair, and all four must hold for the service
                                    // to be kept.
                                    if ((synchService.ServiceGroup != SRV_LOGINDEV_GROUP ||
                                        synchService.ServiceId != SRV_LOGINDEV_ID) &&
                                        (synchService.ServiceGroup != SRV_LOGOUTDEV_GROUP ||
                                        synchService.ServiceId != SRV_LOGOUTDEV_ID) &&
                                        (synchService.ServiceGroup != SRV_LOGINAPP_GROUP ||
                                        synchService.ServiceId != SRV_LOGINAPP_ID) &&
                                        (synchService.ServiceGroup != SRV_LOGOUTAPP_GROUP ||
                                        synchService.ServiceId != SRV_LOGOUTAPP_ID))
                                    {
                                        ah.Settings.SynchServices.Add(synchService);
                                    }
                                    break;

                                // Ethernetadresse Plc2 wird, hier nicht verarbeitet 
                                // Ethernetadresse Plc1
                                case (int)APChannelIDs.RedundancySettingsEthercatNIC:
                                    // Decoded like the MAC channel and stored only as
                                    // EthercatNICSettingPlc1; EthercatNICSettingPlc2 keeps its
                                    // default.
                                    Byte[] ethercatnicPlc1 = new Byte[6];

                                    ethercatnicPlc1[0] = (Byte)receiveChannel.ReadUShort();
                                    ethercatnicPlc1[1] = (Byte)receiveChannel.ReadUShort();
                                    ethercatnicPlc1[2] = (Byte)receiveChannel.ReadUShort();
                                    ethercatnicPlc1[3] = (Byte)receiveChannel.ReadUShort();
                                    ethercatnicPlc1[4] = (Byte)receiveChannel.ReadUShort();
                                    ethercatnicPlc1[5] = (Byte)receiveChannel.ReadUShort();
                                    ah.Settings.EthercatNICSettingPlc1
                                        = String.Format("{0:X02}-{1:X02}-{2:X02}-{3:X02}-{4:X02}-{5:X02}",
                                        ethercatnicPlc1[0],
                                        ethercatnicPlc1[1],
                                        ethercatnicPlc1[2],
                                        ethercatnicPlc1[3],
                                        ethercatnicPlc1[4],
                                        ethercatnicPlc1[5]);
                                    break;

                                // Master / Slave Master
                                case (int)APChannelIDs.RedundancySettingsMasterSlave:
                                    // Read in the order BeginWriteSettings writes them: Profibus
                                    // first, then Ethercat.
                                    ah.Settings.Profibus = Convert.ToBoolean(receiveChannel.ReadUShort());
                                    ah.Settings.Ethercat = Convert.ToBoolean(receiveChannel.ReadUShort());
                                    break;

                                // Custom settings
                                case (int)APChannelIDs.RedundancySettingsComplex:

                                    // Each provider whose VendorSpecificTagID equals the upper 16
                                    // bits of the tag ID receives the channel and may replace the
                                    // settings object through the ref parameter. A false return
                                    // aborts decoding with ErrorServiceFailed.
                                    foreach (var provider in _customRedundancyConnectionSettingsTagProviders)
                                    {
                                        if (provider.VendorSpecificTagID == (receiveChannel.TagId & 0xFFFF0000) >> 16)
                                        {
                                            IRedundancySettings settings = ah.Settings;
                                            if (!provider.ReadCustomRedundancyConnectionSettingsTags(receiveChannel, ref settings))
                                            {
                                                ah.Exception = new Exception(Redundancy.Properties.Resources.ErrorServiceFailed);
                                                ah.Complete();
                                                return;
                                            }
                                            // Storing the possibly replaced instance means later
                                            // channels write into the object the provider
                                            // returned.
                                            ah.Settings = settings;
                                        }
                                    }

                                    break;

                                // Online Change active
                                case (int)APChannelIDs.ChannelRedStandby:
                                    // ChannelRedStandby in the settings reply aborts the read with
                                    // ErrorServiceFailed. The extra Complete in the finally block
                                    // is ignored by the completed guard.
                                    ah.Exception = new Exception(Redundancy.Properties.Resources.ErrorServiceFailed);
                                    ah.Complete();
                                    return;

                                default:
                                    // Unknown channels are consumed with ReadBytes and ignored.
                                    receiveChannel.ReadBytes();
                                    break;
                            }
                        }
                    }
                    // ServiceNotSupported durch das Protokoll
                    else if (reply.TagId == (long)APChannelIDs.ServiceResponseNak)
                    {
                        // Vendor-level or group-level not-supported reasons become
                        // ErrorRedundancyServiceNotSupported, which keeps a device without this
                        // service distinct from other failures. Every other reason becomes
                        // ErrorServiceFailed.
                        ushort uiErrorReason = reply.ReadUShort();
                        if (uiErrorReason == (ushort)APErrorCodes.ServiceNotSupportedVendor
                            || uiErrorReason == (ushort)APErrorCodes.ServiceNotSupportedGroupId)
                        {
                            ah.Exception = new Exception(Redundancy.Properties.Resources.
                                ErrorRedundancyServiceNotSupported);
                        }
                        else
                        {
                            ah.Exception = new Exception(Redundancy.Properties.Resources.
                                ErrorServiceFailed);
                        }
                        ah.Complete();
                        return;
                    }
                    else
                    {
                        // Any reply tag other than the vendor tag or a NAK fails the whole call,
                        // even if vendor channels were already decoded.
                        ah.Exception = new Exception(Redundancy.Properties.Resources.
                            ErrorServiceFailed);
                        ah.Complete();
                        return;
                    }
                }
			}
			catch (Exception ex)
			{
				// Reader and transport errors are stored here for EndReadSettings to rethrow.
				ah.Exception = ex;
			}
			finally
			{
				// Completes the handler on every path, including a normal end of the reply. On the
				// early-return paths Complete has already run, so this call does nothing.
				ah.Complete();
			}
		}

		/// <summary>
		/// Nuzlast der Antwort wird gelesen
		/// </summary>
		/// <param name="asRes"></param>
		private void CBReadRedundancyState(IAsyncResult asRes)
		{
			// Unlike the settings callback, channels here are matched on the full tag ID, and the
			// first RedundancyState channel ends decoding at once.
			ReadRedundancyStateServiceAsyncHandler ah = asRes.AsyncState as ReadRedundancyStateServiceAsyncHandler;

			try
			{
                foreach (IServiceTagReader reply in _onlineDevice.EndExecuteService(asRes))
                {
                    // Herstellerspezifischer Service
                    if (reply.TagId == (long)ZallanexOptions.VendorId)
                    {
                        foreach (IServiceTagReader receiveChannel in reply)
                        {
                            short shState;
                            switch (receiveChannel.TagId)
                            {
                                case (int)APChannelIDs.ChannelRedStandby:
                                    ah.Exception = new Exception(Redundancy.Properties.Resources.
                                        ErrorServiceFailed);
                                    ah.Complete();
                                    return;

                                // Der aktuelle Redundancy Status
                                case (int)APChannelIDs.RedundancyState:
                                    
									shState = receiveChannel.ReadShort();
                                    // Only values defined in RedundancyState are accepted. An
                                    // undefined value leaves the -1 state, and the call still
                                    // completes without an exception.
                                    if (Enum.IsDefined(typeof(RedundancyState), shState))
                                    {
                                        ah.RedundancyState = (RedundancyState)shState;
                                    }
                                    ah.Complete();
                                    return;

                                default:
									receiveChannel.ReadBytes();
                                    break;
                            }
                        }
                    }
                    // ServiceNotSupported durch das Protokoll
                    else if (reply.TagId == (long)APChannelIDs.ServiceResponseNak)
                    {
                        ushort uiErrorReason = reply.ReadUShort();
                        if (uiErrorReason == (ushort)APErrorCodes.ServiceNotSupportedVendor
                            || uiErrorReason == (ushort)APErrorCodes.ServiceNotSupportedGroupId)
                        {
							// A device that reports the redundancy service as not supported is
							// treated as a standalone PLC rather than as an error.
							ah.RedundancyState = RedundancyState.RS_CYCLE_STANDALONE;
                        }
                        else
                        {
                            ah.Exception = new Exception(Redundancy.Properties.Resources.
                                ErrorServiceFailed);
                        }
                        ah.Complete();
                        return;
                    }
                    else
                    {
                        ah.Exception = new Exception(Redundancy.Properties.Resources.
                            ErrorServiceFailed);
                        ah.Complete();
                        return;
                    }
                }
			}
			catch (Exception ex)
			{
				ah.Exception = ex;
			}
			finally
			{
				// When the reply ends without a state channel, this completes the handler with the
				// -1 state and no exception. On every other path it does nothing.
				ah.Complete();
			}
		}

		private void CBRedundancyService(IAsyncResult asRes)
		{
			// Shared by the write, switch and synchronize commands. It looks only for an
			// acknowledgement or a refusal and skips any other data.
			RedundancyServiceAsyncHandler ah = asRes.AsyncState as RedundancyServiceAsyncHandler;

			try
			{
                foreach (IServiceTagReader reply in _onlineDevice.EndExecuteService(asRes))
                {
                    // Herstellerspezifischer Service
                    if (reply.TagId == (long)ZallanexOptions.VendorId)
                    {
                        foreach (IServiceTagReader receiveChannel in reply)
                        {
                            switch (receiveChannel.TagId)
                            {
                                // ChannelRedOk is the only outcome that sets Success, and channels
                                // after it are not read.
                                case (int)APChannelIDs.ChannelRedOk:
                                    ah.Success = true;
                                    ah.Complete();
                                    return;

                                // ChannelRedStandby is a refusal, reported as ErrorServiceFailed.
                                case (int)APChannelIDs.ChannelRedStandby:
                                    ah.Exception = new Exception(Redundancy.Properties.Resources.
                                        ErrorServiceFailed);
                                    ah.Complete();
                                    return;

                                default:
                                    receiveChannel.ReadBytes();
                                    break;
                            }
                        }
                    }
                    // ServiceNotSupported durch das Protokoll
                    else if (reply.TagId == (long)APChannelIDs.ServiceResponseNak)
                    {
                        ushort uiErrorReason = reply.ReadUShort();
                        if (uiErrorReason == (ushort)APErrorCodes.ServiceNotSupportedVendor
                            || uiErrorReason == (ushort)APErrorCodes.ServiceNotSupportedGroupId)
                        {
                            ah.Exception = new Exception(Redundancy.Properties.Resources.
                                ErrorRedundancyServiceNotSupported);
                        }
                        else
                        {
                            ah.Exception = new Exception(Redundancy.Properties.Resources.
                                ErrorServiceFailed);
                        }
                        ah.Complete();
                        return;
                    }
                    else
                    {
                        ah.Exception = new Exception(Redundancy.Properties.Resources.
                            ErrorServiceFailed);
                        ah.Complete();
                        return;
                    }
                }
			}
			catch (Exception ex)
			{
				ah.Exception = ex;
			}
			finally
			{
				// If the reply carries no ok, standby or error, the handler completes here with
				// Success false and no exception, so the End method returns false.
				ah.Complete();
			}
		}

		/// <summary>
		/// End der RedundancyService Methode
		/// </summary>
		/// <param name="result"></param>
		/// <returns>True, wenn die Daten erfolgreich gesendet wurden</returns>
		private bool EndRedundancyService(IAsyncResult result)
		{
			// Parameter Überprüfung
			if (result == null)
			{ throw new ArgumentNullException(String.Format("result", new object[] { })); }

			// Accepts results from BeginWriteSettings and from every switch and synchronize Begin
			// method, since they share this handler type. Results from the read methods are
			// rejected with ArgumentException.
			RedundancyServiceAsyncHandler ah = result as RedundancyServiceAsyncHandler;
			if (ah == null)
			{ throw new ArgumentException(String.Format("result", new object[] { })); }

			// Same validate, wait, dispose and rethrow sequence as the read End methods.
			ah.Validate();
			ah.AsyncWaitHandle.WaitOne();
			ah.Dispose();
			if (ah.Exception != null)
			{ throw ah.Exception; }

			return ah.Success;
		}

		#endregion

		#endregion
	}
}
