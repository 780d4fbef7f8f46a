/*
 * Static lookups over the device tree for the J1939 editors. They find the CAN, manager and ECU
 * connectors by module type and role, climb parent links to reach the top-level PLC or the
 * enclosing manager, and read connector parameters such as the packed configuration version and
 * the local-device flag. They also resolve the folder and files of J1939 databases and turn free
 * text into IEC identifiers. Many lookups return a default, null or false instead of throwing when
 * an object or parameter is missing.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Parameters;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using PELTELOR.ElreVia.DeviceObject.Filters;
using PELTELOR.ElreVia.DeviceEditorJ1939.ManagerPages;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
	public static class J1939Helper
	{
		#region Major/Minor/Build/Revision Properties; D-Word Access
		public static System.Version ReadConfigVersionParam( IDeviceObject device )
		{
			var ret = new System.Version( 3, 5, 0, 0 );
			IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

			if( device?.Connectors != null && converter != null )
			{
				foreach( IConnector connector in device.Connectors )
				{
					if( connector.HostParameterSet != null && ( connector.ModuleType == J1939Constants.MANAGER_TYPE || connector.ModuleType == J1939Constants.DEVICE_TYPE ) )
					{
						ret = J1939Helper.ReadConfigVersionParam( connector );
					}
				}
			}
			return ret;
		}

		private static System.Version ReadConfigVersionParam( IConnector connector )
		{
			//Default Value
			var version = new System.Version( 3, 5, 0, 0 );
			IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

			try
			{
				if( connector.HostParameterSet.Contains( J1939Constants.CONFIG_VERSION ) )
				{
					object value = null;
					TypeClass type;
					IParameter parameter = connector.HostParameterSet.GetParameter( J1939Constants.CONFIG_VERSION );
					converter.GetInteger( parameter.Value, out value, out type );

					//convert uint to byte array
					byte[] bytes = BitConverter.GetBytes( Convert.ToUInt32( value ) );
					// BitConverter yields bytes in machine order, so on a little-endian machine
					// the most significant byte is last and becomes Major. Example: 0x03050A00
					// gives bytes 00 0A 05 03, which yields version 3.5.10.0.
					if( bytes.Length == 4 )
					{
						//revert order of bytes
						version = new System.Version( bytes[3], bytes[2], bytes[1], bytes[0] );
					}
				}
			}
			catch
			{
			}

			return version;
		}
		#endregion

		#region public methods

		public static IConnector GetCanBusConnector( IDeviceObject canBus )
		{
			List<IConnector> connectors = new List<IConnector>();

			if( canBus != null && canBus.Connectors != null )
			{
				foreach( IConnector connector in canBus.Connectors )
				{
					// Prefer a CAN host connector that has a module connected,
					// otherwise fall back to the first CAN host connector
					if( connector.ModuleType == J1939Constants.CAN_TYPE && connector.ConnectorRole == ConnectorRole.Host )
					{
						if( !connector.Adapters.Cast<IAdapter>().Any( adapter =>
						{
							return ( adapter.ModulesCount > 0 && adapter.Modules[0] != Guid.Empty );
						} ) )
						{
							connectors.Add( connector );
						}
						else
						{
							return connector;
						}
					}
				}
			}

			// The fallback list keeps scan order, so element 0 is the earliest CAN host connector
			// with no module; if there is none, null is returned.
			if( connectors.Any() )
			{
				return connectors[0];
			}

			return null;
		}


		public static IConnector GetJ1939ManagerConnector( IDeviceObject device )
		{
			IConnector connector = null;

			if( device?.Connectors != null )
			{
				foreach( IConnector c in device.Connectors )
				{
					if( c.ModuleType == J1939Constants.MANAGER_TYPE && c.ConnectorRole == ConnectorRole.Host )
					{
						connector = c;
						break;
					}
				}
			}
			return connector;
		}

		public static IConnector GetJ1939ECUConnector( this IDeviceObject device )
		{
			IConnector connector = null;
			if( device?.Connectors != null )
			{
				foreach( IConnector c in device.Connectors )
				{
					// The ECU side is the device-role connector of device module type, whereas the
					// manager lookup wants the host role. This method can be called as an
					// extension method.
					if( c.ModuleType == J1939Constants.DEVICE_TYPE && c.ConnectorRole == ConnectorRole.Device )
					{
						connector = c;
						break;
					}
				}
			}
			return connector;
		}

		/// <summary>
		/// Decides from the stored meta stub without loading the object. The first device property
		/// that has an identification settles it by its type, and an explicit-connector property
		/// met before that means no. A missing object, a non-device type or any exception gives
		/// false.
		/// </summary>
		public static bool IsJ1939ECU( int iProjectHandle, Guid ObjectGuid )
		{
			try
			{
				if( !APEnvironment.ObjectMgr.ExistsObject( iProjectHandle, ObjectGuid ) )
				{
					return false;
				}

				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub( iProjectHandle, ObjectGuid );

				if( !typeof( IDeviceObject ).IsAssignableFrom( mos.ObjectType ) )
				{
					return false;
				}

				foreach( IObjectProperty prop in mos.Properties )
				{
					if( prop is IDeviceProperty deviceProperty )
					{
						if( deviceProperty.DeviceIdentification == null )
						{
							continue;
						}

						if( deviceProperty.DeviceIdentification.Type == J1939Constants.DEVICE_TYPE )
						{
							return true;
						}
						else
						{
							return false;
						}
					}
					else if( prop is IExplicitConProperty )
					{
						return false;
					}
				}
			}
			catch
			{
			}

			return false;
		}

		/// <summary>
		/// Resolution order: first the 'J1939 Databases' entry in Settings/RepositoryLocations.ini,
		/// from the current profile's section or else the Default section. Next comes the OEM
		/// customization value, and last a 'J1939 Databases' folder under the component root.
		/// Errors while reading the ini fall through to the next tier.
		/// </summary>
		public static string GetDatabaseFolder()
		{
			string m_Root = string.Empty;

			try
			{
				string stSettingsFolder = Path.Combine( ComponentManager.Singleton.RootFolder, "Settings" );
				string stPath = Path.Combine( stSettingsFolder, "RepositoryLocations.ini" );
				if( AuthFile.Exists( stPath ) )
				{
					IniFile ini = new IniFile();
					ini.Load( stPath );

					string stSection = APEnvironment.ProfileName;
					IniSection section = ini.ReadSection( stSection ) ?? ini.ReadSection( "Default" );

					IniSectionEntry value = section?.GetSectionEntry( "J1939 Databases" );
					if( value != null )
					{
						m_Root = EnsureAbsolutePath( stSettingsFolder, value.GetValue() );
					}
				}
			}
			catch
			{
			}

			if( string.IsNullOrEmpty( m_Root ) && APEnvironment.Engine.OEMCustomization.HasValue( "SystemJ1939DatabaseRepository", "RootFolder" ) )
			{
				m_Root = APEnvironment.Engine.OEMCustomization.GetStringValue( "SystemJ1939DatabaseRepository", "RootFolder" );
			}

			if( string.IsNullOrEmpty( m_Root ) )
			{
				m_Root = Path.Combine( ComponentManager.Singleton.RootFolder, "J1939 Databases" );
			}

			return m_Root;
		}

		/// <summary>
		/// A path rooted in a drive or share is kept as it is. A path whose root is only a
		/// backslash, or a relative path, has leading separators trimmed and is joined to
		/// stRootPath. Example: '\Data' becomes Settings\Data.
		/// </summary>
		private static string EnsureAbsolutePath( string stRootPath, string stRepoPath )
		{
			string path = string.Empty;

			if( Path.IsPathRooted( stRepoPath ) && !@"\".Equals( Path.GetPathRoot( stRepoPath ) ) )
				path = stRepoPath;
			else
			{
				if( stRepoPath.StartsWith( Path.DirectorySeparatorChar.ToString() ) )
					stRepoPath = stRepoPath.TrimStart( Path.DirectorySeparatorChar );
				path = Path.Combine( stRootPath, stRepoPath );
			}

			return Path.GetFullPath( path );
		}

		/// <summary>
		/// Joins the database folder with the file name held in the manager connector's host
		/// parameter. An empty string comes back when there is no manager, no such parameter or an
		/// empty name.
		/// </summary>
		public static string GetCurrentDatabasePath( IDeviceObject J1939Manager )
		{
			string stRootPath = GetDatabaseFolder();
			string fileName = string.Empty;

			if( J1939Manager != null )
			{
				IConnector connector = null;
				foreach( IConnector conn in J1939Manager.Connectors )
				{
					if( conn.ModuleType == J1939Constants.MANAGER_TYPE )
					{
						connector = conn;
						break;
					}
				}

				if( connector?.HostParameterSet != null && connector.HostParameterSet.Contains( J1939Constants.MANAGER_DATABASE_NAME ) )
				{
					IParameter param = connector.HostParameterSet.GetParameter( J1939Constants.MANAGER_DATABASE_NAME );
					if( !string.IsNullOrEmpty( param.Value ) )
					{
						fileName = param.Value;
						return Path.Combine( stRootPath, fileName );
					}
				}
			}
			return fileName;
		}

		/// <summary>
		/// Keeps files ending in .db or .dbc, ignoring case, sorted by display name; errors from
		/// reading the folder are not caught here.
		/// </summary>
		public static List<DatabaseNode> GetDatabases()
		{
			return Directory.GetFiles( GetDatabaseFolder(), "*.*" )
				.Where( filename => filename.EndsWith( ".db", StringComparison.InvariantCultureIgnoreCase ) || filename.EndsWith( ".dbc", StringComparison.InvariantCultureIgnoreCase ) )
				.Select( path => new DatabaseNode( path ) )
				.OrderBy( item => item.DisplayName )
				.ToList();
		}

		/// <summary>
		/// Follows parent guids through the meta stubs to the top-level object, then loads it for
		/// reading from the primary project. Returns it only if it is a device, otherwise null.
		/// </summary>
		public static IDeviceObject GetPLCDevice( IDeviceObject device )
		{
			IMetaObjectStub mos = null;
			IMetaObject mo = null;
			IDeviceObject PLC = null;
			int nProjectHandle = 0;

			if( null != APEnvironment.Engine.Projects.PrimaryProject )
			{
				nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}

			if( device?.MetaObject != null )
			{
				mos = device.MetaObject as IMetaObjectStub;

				while( mos != null && mos.ParentObjectGuid != Guid.Empty )
				{
					mos = APEnvironment.ObjectMgr.GetMetaObjectStub( mos.ProjectHandle, mos.ParentObjectGuid );
				}
			}

			if( mos != null )
			{
				mo = APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle, mos.ObjectGuid );
				if( mo?.Object is IDeviceObject )
				{
					PLC = (IDeviceObject)mo.Object;
				}
			}
			return PLC;
		}

		// determines the IoApplication guid in the PLC
		public static Guid GetIoApplicationGuid( IDeviceObject PLC )
		{
			// find IEC application container and get language model context from there
			Guid IoAppGuid = Guid.Empty;

			// Guid.Empty is returned when the PLC is not an IDeviceObject2 or its driver info is
			// not IDriverInfo2.
			IDeviceObject2 plc2 = PLC as IDeviceObject2;
			if( plc2?.DriverInfo is IDriverInfo2 )
			{
				IoAppGuid = ( plc2.DriverInfo as IDriverInfo2 ).IoApplication;
			}
			return IoAppGuid;
		}

		/// <summary>
		/// Starts at the ECU's parent, so the ECU itself is never tested, and returns the first
		/// ancestor whose identification is of manager type. A parent that cannot be read ends the
		/// walk with null, and ancestors that fail the cast or lack an identification are skipped.
		/// </summary>
		public static IDeviceObject GetJ1939ManagerDevice( IDeviceObject ECU )
		{
			IMetaObject mo = ECU.MetaObject;

			while( mo != null && mo.ParentObjectGuid != Guid.Empty )
			{
				mo = APEnvironment.ObjectMgr.GetObjectToRead( mo.ProjectHandle, mo.ParentObjectGuid );

				if( mo == null )
				{
					continue;
				}
				try
				{
					var dev = (IDeviceObject)mo.Object;
					if( dev != null && dev.DeviceIdentification.Type == J1939Constants.MANAGER_TYPE )
					{
						return dev;
					}
				}
				catch
				{
				}
			}

			return null;
		}

		/// <summary>
		/// A remote ECU is watched through the instances of its driver's function blocks; the local
		/// ECU (the controller itself) has no such instance, so its instance variables are not created.
		/// </summary>
		public static void SetFBInstance( IDeviceObject device, bool bLocalDevice )
		{
			IDriverInfo driverInfo = ( device as IDeviceObject2 )?.DriverInfo;
			if( driverInfo?.RequiredLibs == null )
			{
				return;
			}
			// Every instance of every required library gets the same flag, so for a local device
			// none of them create variables.
			foreach( IRequiredLib lib in driverInfo.RequiredLibs )
			{
				foreach( IFbInstance fbInstance in lib.FbInstances )
				{
					if( fbInstance.Instance != null )
					{
						fbInstance.Instance.CreateVariable = !bLocalDevice;
					}
				}
			}
		}

		/// <summary>
		/// Reads the local-device flag from the ECU connector's host parameters through the IEC
		/// converter. Returns false when there are no connectors, no ECU connector or no such
		/// parameter.
		/// </summary>
		public static bool IsLocalDevice( IDeviceObject device )
		{
			IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			if( ( device?.Connectors != null ) && ( device.Connectors.Count > 0 ) && ( converter != null ) )
			{
				IConnector connector = GetJ1939ECUConnector( device );
				if( ( connector?.HostParameterSet != null ) && connector.HostParameterSet.Contains( J1939Constants.ECU_LOCALDEVICE ) )
				{
					IParameter bLocalDevice = connector.HostParameterSet.GetParameter( J1939Constants.ECU_LOCALDEVICE );
					return converter.GetBoolean( bLocalDevice.Value );
				}
			}
			return false;
		}

		// convert a string to a valid IEC identifier by stripping invalid characters
		public static string BuildIecIdentifier( string stBase )
		{
			// Anything other than an ASCII letter or digit is replaced, underscores included, and
			// a run of such characters becomes a single underscore. Example: '1st Speed!' gives
			// '_1st_Speed_'.
			bool bLastWasReplaced = false;

			var sb = new System.Text.StringBuilder();

			// identifier cannot start with digit
			if( "0123456789".IndexOf( stBase[0] ) >= 0 )
			{
				sb.Append( '_' );
				bLastWasReplaced = true;
			}

			for( int i = 0; i < stBase.Length; ++i )
			{
				char c = stBase[i];

				if( c >= '0' && c <= '9' || ( c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z' ) )
				{
					sb.Append( c );
					bLastWasReplaced = false;
				}
				else if( !bLastWasReplaced )
				{
					sb.Append( '_' );
					bLastWasReplaced = true;
				}
			}

			string stIdentifier = sb.ToString();

			// make sure identifier is not a reserved word (e.g. VAR)
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner( stIdentifier, false, false, false, false );

			IToken tok;
			// Only the first token is classified; if it is not an identifier, an underscore is
			// appended.
			scanner.GetNext( out tok );

			if( tok.Type == TokenType.Identifier )
			{
				return stIdentifier;
			}

			return stIdentifier + "_";
		}

		/// <summary>
		/// Returns the top-level stub above the object, or null for an empty or nonexistent guid.
		/// </summary>
		internal static IMetaObjectStub GetHostStub( int nProjectHandle, Guid ObjectGuid )
		{
			// If the ObjectGuid is valid then
			// return the meta object stub
			if( ( ObjectGuid != Guid.Empty ) && APEnvironment.ObjectMgr.ExistsObject( nProjectHandle, ObjectGuid ) )
			{
				// Iterate up the tree till
				// the parent object id is empty
				IMetaObjectStub mos;

				for( mos = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjectHandle, ObjectGuid ); mos.ParentObjectGuid != Guid.Empty; mos = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjectHandle, mos.ParentObjectGuid ) ) ;

				return mos;
			}

			return null;
		}
		#endregion
	}
}
