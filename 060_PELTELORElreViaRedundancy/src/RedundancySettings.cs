/*
 * Persistent redundancy configuration: the IP addresses and ports of two links between PLC 1 and
 * PLC 2, a standby wait time, the redundancy task name, a list of synchronisation services,
 * fieldbus flags, NIC settings and MAC addresses. Fields are stored through the serialization
 * attributes at the end of the class and default to all-zero addresses, port 1205 and task name
 * MainTask. IsEqual compares against any IRedundancySettings and widens the check when the other
 * object also implements the newer interfaces. GetLockTimeout finds the named task in the project
 * and turns its interval into milliseconds with a scanner shared by every instance.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects; // generic object
using PELTELOR.ElreVia.Core.Components; // ID
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.TaskConfig;


namespace PELTELOR.ElreVia.Redundancy
{
	[TypeGuid("{5CD2E929-F4BB-4fa9-9BFC-EE91103AD3A0}")]
	[StorageVersion("3.4.0.0")]
	public class RedundancySettings : GenericObject2, IRedundancySettings3
	{
		/// <summary>
		/// Publicly readable upper limits for the counts of input, synchronisation and output
		/// areas.
		/// </summary>
		public static readonly ushort MAX_NUMBER_INPUTAREAS = 100;
		public static readonly ushort MAX_NUMBER_SYNCHROAREAS = 10;
		public static readonly ushort MAX_NUMBER_OUTPUTAREAS = 100;

		/// <summary>
		/// One scanner and one token slot are shared by all instances. ScanDuration and ScanDWORD
		/// reinitialise the scanner with new text on every call and overwrite s_token.
		/// </summary>
		private static IScanner s_scanner = APEnvironment.LanguageModelMgr.CreateScanner( "", false, false, false, false );
		private static IToken s_token;


		/// <summary>
		/// Only this constructor sets IncludeWhitespaces on the shared scanner, and the setting
		/// then applies to every instance.
		/// </summary>
		public RedundancySettings()
		{
			s_scanner.IncludeWhitespaces = true;
		}


		/// <summary>
		/// Copies each argument into its field; UseSecondLink, TransmitSynchServices and both MAC
		/// addresses keep their defaults. The services are appended to the list made by the field
		/// initialiser, so a null array makes AddRange throw ArgumentNullException.
		/// </summary>
		public RedundancySettings( string stIpAddressPlc1FirstLink, string stIpAddressPlc2FirstLink, ushort usPortFirstLink, string stIpAddressPlc1SecondLink, string stIpAddressPlc2SecondLink, ushort usPortSecondLink, uint uiStandbyWaitTime, string stRedundancyTaskName, RedundancySynchService[] aSynchServices, uint uiServiceWaitTime, bool bEthercat, string stEthercatNICSettingPlc1, string stEthercatNICSettingPlc2, bool bProfibus )
		{
			_stIpAddressPlc1FirstLink = stIpAddressPlc1FirstLink;
			_stIpAddressPlc2FirstLink = stIpAddressPlc2FirstLink;
			_usPortFirstLink = usPortFirstLink;
			_stIpAddressPlc1SecondLink = stIpAddressPlc1SecondLink;
			_stIpAddressPlc2SecondLink = stIpAddressPlc2SecondLink;
			_usPortSecondLink = usPortSecondLink;
			_uiStandbyWaitTime = uiStandbyWaitTime;
			_stRedundancyTaskName = stRedundancyTaskName;
			_lSynchServices.AddRange( aSynchServices );
			_bEthercat = bEthercat;
			_stEthercatNICSettingPlc1 = stEthercatNICSettingPlc1;
			_stEthercatNICSettingPlc2 = stEthercatNICSettingPlc2;
			_bProfibus = bProfibus;
		}


		/// <summary>
		/// Same as the previous constructor, and also sets both MAC addresses.
		/// </summary>
		public RedundancySettings( string stIpAddressPlc1FirstLink, string stIpAddressPlc2FirstLink, ushort usPortFirstLink, string stIpAddressPlc1SecondLink, string stIpAddressPlc2SecondLink, ushort usPortSecondLink, uint uiStandbyWaitTime, string stRedundancyTaskName, RedundancySynchService[] aSynchServices, uint uiServiceWaitTime, bool bEthercat, string stEthercatNICSettingPlc1, string stEthercatNICSettingPlc2, bool bProfibus, string stMacAddressPlc1, string stMacAddressPlc2 )
		{
			_stIpAddressPlc1FirstLink = stIpAddressPlc1FirstLink;
			_stIpAddressPlc2FirstLink = stIpAddressPlc2FirstLink;
			_usPortFirstLink = usPortFirstLink;
			_stIpAddressPlc1SecondLink = stIpAddressPlc1SecondLink;
			_stIpAddressPlc2SecondLink = stIpAddressPlc2SecondLink;
			_usPortSecondLink = usPortSecondLink;
			_uiStandbyWaitTime = uiStandbyWaitTime;
			_stRedundancyTaskName = stRedundancyTaskName;
			_lSynchServices.AddRange( aSynchServices );
			_bEthercat = bEthercat;
			_stEthercatNICSettingPlc1 = stEthercatNICSettingPlc1;
			_stEthercatNICSettingPlc2 = stEthercatNICSettingPlc2;
			_bProfibus = bProfibus;
			_stMacAddressPlc1 = stMacAddressPlc1;
			_stMacAddressPlc2 = stMacAddressPlc2;
		}


		/// <summary>
		/// Returns false at the first difference. Scalar fields are compared first. Services must
		/// then match in count and pairwise by group and id in the same order, so the same set in
		/// another order counts as different.
		/// </summary>
		public bool IsEqual( IRedundancySettings settings )
		{
			if (_stIpAddressPlc1FirstLink != settings.IpAddressPlc1FirstLink ||
				_stIpAddressPlc2FirstLink != settings.IpAddressPlc2FirstLink ||
				_bUseSecondLink != settings.UseSecondLink ||
				_stIpAddressPlc1SecondLink != settings.IpAddressPlc1SecondLink ||
				_stIpAddressPlc2SecondLink != settings.IpAddressPlc2SecondLink ||
				_usPortSecondLink != settings.PortSecondLink ||
				_usPortFirstLink != settings.PortFirstLink ||
				_uiStandbyWaitTime != settings.StandbyWaitTime ||
				_stRedundancyTaskName != settings.RedundancyTaskName ||
				_lSynchServices.Count != settings.SynchServices.Count ||
				_bEthercat != settings.Ethercat ||
				_stEthercatNICSettingPlc1 != settings.EthercatNICSettingPlc1 ||
				_stEthercatNICSettingPlc2 != settings.EthercatNICSettingPlc2 ||
				_bProfibus != settings.Profibus)
			{
				return false;
			}

			// The count check above guarantees that index i is also valid in
			// settings.SynchServices.
			for( int i = 0; i < _lSynchServices.Count; i++ )
			{
				if( _lSynchServices[ i ].ServiceGroup != settings.SynchServices[ i ].ServiceGroup ||
					_lSynchServices[ i ].ServiceId != settings.SynchServices[ i ].ServiceId )
				{
					return false;
				}
			}
			
			// An object without MAC address properties is treated as having the all-zero default,
			// so it equals this one only while both MAC addresses are still at that default.
			if( settings is IRedundancySettings2 )
			{
				if( _stMacAddressPlc1 != ( ( IRedundancySettings2 )settings ).MacAddressPlc1 || _stMacAddressPlc2 != ( ( IRedundancySettings2 )settings ).MacAddressPlc2 )
				{
					return false;
				}
			}
			else
			{
				if( _stMacAddressPlc1 != "00-00-00-00-00-00" || _stMacAddressPlc2 != "00-00-00-00-00-00" )
				{
					return false;
				}
			}

			// Likewise, an object without TransmitSynchServices counts as having it set to false.
			if( settings is IRedundancySettings3 )
			{
				if( _bTransmitSynchServices != ( ( IRedundancySettings3 )settings ).TransmitSynchServices )
				{
					return false;
				}
			}
			else
			{
				if( _bTransmitSynchServices != false )
				{
					return false;
				}
			}

			return true;
		}


		public string IpAddressPlc1FirstLink
		{
			get
			{
				return _stIpAddressPlc1FirstLink;
			}
			set
			{
				_stIpAddressPlc1FirstLink = value;
			}
		}


		public string IpAddressPlc2FirstLink
		{
			get
			{
				return _stIpAddressPlc2FirstLink;
			}
			set
			{
				_stIpAddressPlc2FirstLink = value;
			}
		}


		public ushort PortFirstLink
		{
			get
			{
				return _usPortFirstLink;
			}
			set
			{
				_usPortFirstLink = value;
			}
		}


		public bool UseSecondLink
		{
			get
			{
				return _bUseSecondLink;
			}
			set
			{
				_bUseSecondLink = value;
			}
		}


		public string IpAddressPlc1SecondLink
		{
			get
			{
				return _stIpAddressPlc1SecondLink;
			}
			set
			{
				_stIpAddressPlc1SecondLink = value;
			}
		}


		public string IpAddressPlc2SecondLink
		{
			get
			{
				return _stIpAddressPlc2SecondLink;
			}
			set
			{
				_stIpAddressPlc2SecondLink = value;
			}
		}


		public ushort PortSecondLink
		{
			get
			{
				return _usPortSecondLink;
			}
			set
			{
				_usPortSecondLink = value;
			}
		}


		public uint StandbyWaitTime
		{
			get
			{
				return _uiStandbyWaitTime;
			}
			set
			{
				_uiStandbyWaitTime = value;
			}
		}


		public string RedundancyTaskName
		{
			get
			{
				return _stRedundancyTaskName;
			}
			set
			{
				_stRedundancyTaskName = value;
			}
		}


		/// <summary>
		/// The getter hands out the live list, so changes by callers alter this object. The setter
		/// accepts null, which AddSynchService and RemoveSynchService both tolerate.
		/// </summary>
		public List<IRedundancySynchService> SynchServices
		{
			get
			{
				return _lSynchServices;
			}

			set
			{
				_lSynchServices = value;
			}
		}


		public bool Ethercat
		{
			get
			{
				return _bEthercat;
			}
			set
			{
				_bEthercat = value;
			}
		}


		public string EthercatNICSettingPlc1
		{
			get
			{
				return _stEthercatNICSettingPlc1;
			}
			set
			{
				_stEthercatNICSettingPlc1 = value;
			}
		}


		public string EthercatNICSettingPlc2
		{
			get
			{
				return _stEthercatNICSettingPlc2;
			}
			set
			{
				_stEthercatNICSettingPlc2 = value;
			}
		}


		public bool Profibus
		{
			get
			{
				return _bProfibus;
			}
			set
			{
				_bProfibus = value;
			}
		}


		/// <summary>
		/// Creates the list if it was set to null. Duplicates are not checked, so adding the same
		/// group and id twice stores two entries.
		/// </summary>
		public void AddSynchService( ushort usServiceGroup, ushort usServiceId )
		{
			if( _lSynchServices == null )
			{
				_lSynchServices = new List<IRedundancySynchService>();
			}

			RedundancySynchService service = new RedundancySynchService( usServiceGroup, usServiceId );
			_lSynchServices.Add( service );
		}


		/// <summary>
		/// Removes only the first entry that matches both group and id. Does nothing if no entry
		/// matches or the list is null.
		/// </summary>
		public void RemoveSynchService( ushort usServiceGroup, ushort usServiceId )
		{
			if( _lSynchServices == null )
			{
				return;
			}

			for( int i = 0; i < _lSynchServices.Count; i++ )
			{
				if( _lSynchServices[ i ].ServiceGroup == usServiceGroup && _lSynchServices[ i ].ServiceId == usServiceId )
				{
					_lSynchServices.RemoveAt( i );
					return;
				}
			}
		}


		/// <summary>
		/// Returns a timeout taken from the interval of the redundancy task, or 0 when no value can
		/// be found. It takes the first child of the application whose type is a task
		/// configuration, then the first task in it whose name equals RedundancyTaskName. Only a
		/// freewheeling task yields a value.
		/// </summary>
		public uint GetLockTimeout( int nProjectHandle, Guid appGuid )
		{
			if( nProjectHandle < 0 || appGuid == Guid.Empty || _stRedundancyTaskName == null || _stRedundancyTaskName == string.Empty )
			{
				// No application or no task name: there is no task to look up.
				return 0;
			}

			IMetaObjectStub appStub = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjectHandle, appGuid );
			IMetaObjectStub tcStub;

			IMetaObjectStub tcoStub = null;
			foreach( Guid g in appStub.SubObjectGuids )
			{
				tcStub = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjectHandle, g );
				if( typeof( ITaskConfigObject ).IsAssignableFrom( tcStub.ObjectType ) )
				{
					tcoStub = tcStub;
					break;
				}
			}

			if( tcoStub == null )
			{
				return 0;
			}

			// The loop stops at the first task with a matching name, whatever its kind, so later
			// tasks with the same name are never examined.
			foreach( Guid g in tcoStub.SubObjectGuids )
			{
				tcStub = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjectHandle, g );
				if( typeof( ITaskObject ).IsAssignableFrom( tcStub.ObjectType ) && tcStub.Name == _stRedundancyTaskName )
				{
					ITaskObject taskObj = APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle, g ).Object as ITaskObject;
					if( taskObj.KindOf == KindOfTask.Freewheeling )
					{
						uint uiTime = 0;
						// A duration is mapped by the text that follows the parsed number. Text
						// ending in 20ms with uiTime 20 returns 20, text ending in 2s with uiTime
						// 2 returns 2000, and any other ending leads to 0.
						if( ScanDuration( taskObj.Interval, out uiTime ) )
						{
							if( taskObj.Interval.EndsWith( uiTime.ToString() + "ms" ) )
							{
								return uiTime;
							}
							else if( taskObj.Interval.EndsWith( uiTime.ToString() + "s" ) )
							{
								return uiTime * 1000;
							}
						}
						else if( ScanDWORD( taskObj.Interval, out uiTime ) )
						{
							return uiTime;
						}
					}

					break;
				}
			}

			return 0;
		}


		public string MacAddressPlc1
		{
			get
			{
				return _stMacAddressPlc1;
			}
			set
			{
				_stMacAddressPlc1 = value;
			}
		}


		public string MacAddressPlc2
		{
			get
			{
				return _stMacAddressPlc2;
			}
			set
			{
				_stMacAddressPlc2 = value;
			}
		}


		public bool TransmitSynchServices
		{
			get
			{
				return _bTransmitSynchServices;
			}
			set
			{
				_bTransmitSynchServices = value;
			}
		}


		/// <summary>
		/// Succeeds only when the whole text is one duration token with no overflow; any further
		/// token makes it fail. uiDuration keeps whatever GetDuration wrote, even when false is
		/// returned afterwards.
		/// </summary>
		private bool ScanDuration( string st, out uint uiDuration )
		{ 
			uiDuration = 0;
			s_scanner.Initialize( st );
			if( s_scanner.GetNext( out s_token ) == TokenType.TOKEN_DURATION )
			{
				bool bOverflow = false;
				s_scanner.GetDuration( s_token, ref uiDuration, ref bOverflow );
				if( bOverflow )
				{
					return false;
				}
				if( s_scanner.GetNext( out s_token ) != TokenType.TOKEN_NONE )
				{
					return false;
				}
				return true;	
			}

			return false;
		}


		/// <summary>
		/// Accepts a single integer token that fits in 32 bits: 4294967295 passes and 4294967296
		/// fails the range check. A token the scanner flags as unsigned or overflowed also fails,
		/// as does any trailing token. ui stays 0 on every failure.
		/// </summary>
		private static bool ScanDWORD( string st, out uint ui )
		{
			ui = 0;
			s_scanner.Initialize( st );
			if( s_scanner.GetNext( out s_token ) == TokenType.TOKEN_INTEGER )
			{
				bool bUnsigned;
				bool bOverflow;
				Operator optr;

				ulong ul;
				s_scanner.GetInteger( s_token, out ul, out bUnsigned, out optr, out bOverflow );
				if( bUnsigned | bOverflow )
				{
					return false;
				}
				if( ul > uint.MaxValue || ul < 0 )
				{
					return false;
				}

				if( s_scanner.GetNext( out s_token ) != TokenType.TOKEN_NONE )
				{
					return false;
				}

				ui = ( uint )ul;
				return true;
			}

			return false;
		}


		/// <summary>
		/// Each field below is persisted under the key in its DefaultSerialization attribute. The
		/// initialisers give the values a new object starts with.
		/// </summary>
		[DefaultSerialization( "UseSecondLink" ), DefaultDuplication(), StorageVersion( "3.4.0.0" )]
		private bool _bUseSecondLink = false;
		[DefaultSerialization( "Ethercat" ), DefaultDuplication(), StorageVersion( "3.4.0.0" )]
		private bool _bEthercat = false;
		[DefaultSerialization( "Profibus" ), DefaultDuplication(), StorageVersion( "3.4.0.0" )]
		private bool _bProfibus = false;
		/// <summary>
		/// IsEqual treats a missing TransmitSynchServices on the other object as false.
		/// </summary>
		[DefaultSerialization( "TransmitSynchServices" ), DefaultDuplication(), StorageVersion( "3.5.9.0" ), StorageDefaultValue( false )]
		private bool _bTransmitSynchServices = false;

		[DefaultSerialization("IpAddressPlc1FirstLink"), DefaultDuplication(), StorageVersion("3.4.0.0")]
		private string _stIpAddressPlc1FirstLink = "0.0.0.0";
		[DefaultSerialization("IpAddressPlc2FirstLink"), DefaultDuplication(), StorageVersion("3.4.0.0")]
		private string _stIpAddressPlc2FirstLink = "0.0.0.0";
		/// <summary>
		/// Stored under SendPortFirstLink, not under the property name. Keeping that key unchanged
		/// keeps existing stored data mapped to this field, and the same holds for
		/// SendPortSecondLink.
		/// </summary>
		[DefaultSerialization( "SendPortFirstLink" ), DefaultDuplication(), StorageVersion( "3.4.0.0" )]
		private ushort _usPortFirstLink = 1205;
		[DefaultSerialization("IpAddressPlc1SecondLink"), DefaultDuplication(), StorageVersion("3.4.0.0")]
		private string _stIpAddressPlc1SecondLink = "0.0.0.0";
		[DefaultSerialization("IpAddressPlc2SecondLink"), DefaultDuplication(), StorageVersion("3.4.0.0")]
		private string _stIpAddressPlc2SecondLink = "0.0.0.0";
		[DefaultSerialization( "SendPortSecondLink" ), DefaultDuplication(), StorageVersion( "3.4.0.0" )]
		private ushort _usPortSecondLink = 1205;
		[DefaultSerialization("StandbyWaitTime"), DefaultDuplication(), StorageVersion("3.4.0.0")]
		private uint _uiStandbyWaitTime = 30;
		/// <summary>
		/// GetLockTimeout looks for a task with exactly this name.
		/// </summary>
		[DefaultSerialization("RedundancyTaskName"), DefaultDuplication(), StorageVersion("3.4.0.0")]
		private string _stRedundancyTaskName = "MainTask";
		/// <summary>
		/// The only field that uses DuplicationMethod.Reset instead of the default duplication.
		/// </summary>
		[DefaultSerialization("SynchServices"), DefaultDuplication( DuplicationMethod.Reset ), StorageVersion("3.4.0.0")]
		private List<IRedundancySynchService> _lSynchServices = new List<IRedundancySynchService>();
		[DefaultSerialization("EthercatNICSettingPlc1"), DefaultDuplication(), StorageVersion("3.4.0.0")]
		private string _stEthercatNICSettingPlc1 = "00-00-00-00-00-00";
		[DefaultSerialization("EthercatNICSettingPlc2"), DefaultDuplication(), StorageVersion("3.4.0.0")]
		private string _stEthercatNICSettingPlc2 = "00-00-00-00-00-00";
		/// <summary>
		/// IsEqual compares this all-zero default against objects that lack MAC address properties.
		/// </summary>
		[DefaultSerialization("MacAddressPlc1"), DefaultDuplication(), StorageVersion("3.5.6.0"), StorageDefaultValue( "00-00-00-00-00-00" )]
		private string _stMacAddressPlc1 = "00-00-00-00-00-00";
		[DefaultSerialization("MacAddressPlc2"), DefaultDuplication(), StorageVersion("3.5.6.0" ), StorageDefaultValue( "00-00-00-00-00-00" )]
		private string _stMacAddressPlc2 = "00-00-00-00-00-00";
	}
}
