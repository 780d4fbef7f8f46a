/*
 * Static helpers shared by the CodeSpy views: loading embedded icons by name or by POU and
 * variable kind, classifying precompiled library sets, finding projects and precompile sets by
 * identifier or path, and working out which disassembler to create for a compiled application.
 * DetermineDisassemblerParams reads the code generator of the compiled application. For RISC front
 * ends it also consults the device's target settings through GetTargetSettings. The ICON_
 * constants are the resource names that GetIcon(string) turns into embedded .ico resource paths.
 */
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using System;
using PELTELOR.ElreVia.CodeSpy.Disassembler;

namespace PELTELOR.ElreVia.CodeSpy.Common
{
	internal static class Utils
	{
		#region Icon

		/// <summary>
		/// Returns true only when the set exists, has a non-empty LibraryPath and holds at least
		/// one ISignature6 that is not a compiled library object and whose OrgName contains no
		/// double underscore. Signatures of other types are skipped, so a set whose signatures are
		/// all named with "__" yields false.
		/// </summary>
		internal static bool IsSourceLibrary(ILMPreCompileSet lmPreCompileSet)
		{
			bool bIsSourceLib = false;
			if (lmPreCompileSet != null && !string.IsNullOrEmpty(lmPreCompileSet.LibraryPath))
			{
				// check if pre-compiled set contains at least one signature that is no compiled library object and no internal one
				foreach (ISignature signature in lmPreCompileSet.SignatureSet)
				{
					ISignature6 sValOfSignature = signature as ISignature6;
					if (sValOfSignature != null && sValOfSignature.IsCompiledLibraryObject == false && !signature.OrgName.Contains("__"))
					{
						bIsSourceLib = true;
						break;
					}
				}
			}
			return bIsSourceLib;
		}

		/// <summary>
		/// Gets the Icon with the specified name.
		/// </summary>
		internal static Icon GetIcon(string stName)
		{
			// Icons are embedded resources; "Export" resolves to
			// "PELTELOR.ElreVia.CodeSpy.Resources.Export.ico".
			return (Icon) APEnvironment.Engine.ResourceManager.GetIcon(typeof(Utils),
			                                                           string.Format("PELTELOR.ElreVia.CodeSpy.Resources.{0}.ico", stName));
		}

		/// <summary>
		/// Gets the Icon for a POU type.
		/// </summary>
		internal static Icon GetIcon(Operator ePouType)
		{
			string stIconName = null;
			// Program, function block and function share one icon, as do struct and union; any
			// operator not listed falls back to the generic POU icon.
			switch (ePouType)
			{
				case Operator.Program:
				case Operator.FunctionBlock:
				case Operator.Function:
					stIconName = ICON_STPOU;
					break;
				case Operator.Method:
					stIconName = ICON_STMETHOD;
					break;
				case Operator.Gvl:
					stIconName = ICON_GVL;
					break;
				case Operator.Struct:
				case Operator.Union:
					stIconName = ICON_DUT;
					break;
				case Operator.Interface:
					stIconName = ICON_INTERFACE;
					break;
				default:
					stIconName = ICON_POU;
					break;
			}

			return GetIcon(stIconName);
		}

		/// <summary>
		/// Gets the Icon for an IVariable.
		/// </summary>
		internal static Icon GetIcon(IVariable var)
		{
			string stIconName = null;
			// Flags are tested in a fixed order, so a variable carrying both InOut and Input gets
			// the InOut icon. Static is considered only when no direction flag is set, and plain
			// locals get the default variable icon.
			if (var.GetFlag(VarFlag.InOut))
			{
				stIconName = ICON_VARINOUT;
			}
			else if (var.GetFlag(VarFlag.Input))
			{
				stIconName = ICON_VARINPUT;
			}
			else if (var.GetFlag(VarFlag.Output))
			{
				stIconName = ICON_VAROUTPUT;
			}
			else if (var.GetFlag(VarFlag.Static))
			{
				stIconName = ICON_VARSTAT;
			}
			else
			{
				stIconName = ICON_VAR;
			}

			return GetIcon(stIconName);
		}

		#endregion

		/// <summary>
		/// Returns the current targetsettings for a running application.
		/// </summary>
		internal static ITargetSettings GetTargetSettings(Guid gdApplication, int iProjectHandle)
		{
			ITargetSettings settings = null;
			// Walks up from the application object to the device that owns it; with no owning
			// device the method returns null.
			IMetaObjectStub owningDevice = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle,
			                                                                                 gdApplication,
			                                                                                 typeof(IDeviceObject));
			if (owningDevice != null)
			{
				var device = (IDeviceObject) APEnvironment.ObjectMgr.GetObjectToRead(owningDevice.ProjectHandle,
				                                                                     owningDevice.ObjectGuid).Object;
				var device5 = device as IDeviceObject5;
				IDeviceIdentification deviceIdentification;
				// Devices implementing IDeviceObject5 are looked up by their identification
				// without simulation, others by their plain identification.
				if (device5 == null)
				{
					deviceIdentification = device.DeviceIdentification;
				}
				else
				{
					deviceIdentification = device5.DeviceIdentificationNoSimulation;
				}
				settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);
			}
			return settings;
		}

		/// <summary>
		/// Gets the project of the library with the specified identifier.
		/// </summary>
		internal static IProject GetProjectByLibraryId(string stLibraryId)
		{
			// Case-insensitive ordinal match on the project Id; returns null when no loaded
			// project matches, and the first one when several do.
			return APEnvironment.Engine.Projects.Projects.Where(proj => string.Compare(proj.Id, stLibraryId, StringComparison.OrdinalIgnoreCase) == 0).FirstOrDefault();
		}

		internal static ILMPreCompileSet GetPreCompileSet(string stLibraryPath)
		{
			// Same lookup pattern against LibraryPath across all precompile sets; null when none
			// matches.
			return APEnvironment.LMServiceProvider.PreCompileService.AllPreCompileSets(true, true).Where(precom => string.Compare(precom.LibraryPath, stLibraryPath, StringComparison.OrdinalIgnoreCase) == 0).FirstOrDefault();
		}

		internal static DisassemblerCreateParams DetermineDisassemblerParams(ILMCompiledApplicationSet lmCompiledApplicationSet)
		{
			// These defaults are returned unchanged when the set is null, no compiled application
			// set is found, or it has no code generator.
			var guid = Guid.Empty;
			bool bMotorolaByteOrder = false;
			bool bIsx86_64 = false;

			if (lmCompiledApplicationSet != null)
			{
				var queryCompiledApplicationSet = APEnvironment.LMServiceProvider.CompileService.QueryCompiledApplicationSet(lmCompiledApplicationSet.ApplicationGuid);
				if (queryCompiledApplicationSet != null)
				{
					var codegenerator = queryCompiledApplicationSet.Codegenerator;
					if (codegenerator != null)
					{
						bMotorolaByteOrder = codegenerator.MotorolaByteOrder;
						// The code generator's type must carry a TypeGuidAttribute; its Guid
						// selects the disassembler.
						guid = ((TypeGuidAttribute)codegenerator.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
						if (codegenerator is IRiscFrontEnd)
						{
							// For RISC front ends, a backend Guid from the target settings of the
							// primary project's device replaces the code generator Guid, unless
							// that backend Guid is Guid.Empty.
							var settings = GetTargetSettings(lmCompiledApplicationSet.ApplicationGuid, APEnvironment.Engine.Projects.PrimaryProject.Handle);
							string stBackend = LocalTargetSettings.BackendGuid.GetStringValue(settings);
							var backendGuid = new Guid(stBackend);
							if (Guid.Empty != backendGuid)
							{
								guid = backendGuid;
							}
						}

						// A register size of 8 marks the target as 64-bit; any other size, or a
						// code generator without ICodegenerator3, leaves the flag false.
						if (codegenerator is ICodegenerator3)
						{
							if (((ICodegenerator3)codegenerator).RegisterSize == 8)
							{
									bIsx86_64 = true;
							}
						}

					}
				}
			}

			return new DisassemblerCreateParams(guid, bMotorolaByteOrder, bIsx86_64);
		}

		/// <summary>
		/// Compares interface full names rather than Type objects, over every interface
		/// Type.GetInterfaces reports, including inherited ones; the loop stops at the first exact,
		/// case-sensitive match.
		/// </summary>
		internal static bool ImplementsInterface(Type c, string stInterfaceFullName)
		{
			bool bFound = false;
			var baseInterfaces = c.GetInterfaces();
			if (baseInterfaces != null)
			{
				for (int i = 0; !bFound && i < baseInterfaces.Length; i++)
				{
					bFound = stInterfaceFullName.Equals(baseInterfaces[i].FullName);
				}
			}
			return bFound;
		}

		#region constants

		/// <summary>
		/// Base names of embedded icon resources; GetIcon(string) wraps each one in the CodeSpy
		/// resource namespace and the .ico extension.
		/// </summary>
		internal static string ICON_ADD = "Add";
		internal static string ICON_ALARMCONFIGURATION = "AlarmConfigurationSmall";
		internal static string ICON_APPLICATION = "ApplicationSmall";
		internal static string ICON_CALLSTACK = "CallstackViewSmall";
		internal static string ICON_CHECK = "CheckSmall";
		internal static string ICON_CLOSE = "Close";
		internal static string ICON_COMPARE = "Compare";
		internal static string ICON_COMPARECURRENT = "CompareCurrent";
		internal static string ICON_CROSSREF = "CrossRefSmall";
		internal static string ICON_DATASOURCES = "DataSourcesSmall";
		internal static string ICON_DELETE = "Delete";
		internal static string ICON_DUT = "DUTSmall";
		internal static string ICON_EMPTY = "Empty";
		internal static string ICON_EXPORT = "Export";
		internal static string ICON_FIND = "FindSmall";
		internal static string ICON_FINDOBJECT = "FindObjectIcon";
		internal static string ICON_GOTO = "Goto";
		internal static string ICON_GVL = "GVLSmall";
		internal static string ICON_INFO = "Info";
		internal static string ICON_INTERFACE = "InterfaceSmall";
		internal static string ICON_INTERFACEGROUP = "InterfaceGroupSmall";
		internal static string ICON_LANGUAGEMODEL = "LanguageModel";
		internal static string ICON_LIBRARY = "LibrarySmall";
		internal static string ICON_LIBRARIES = "LibrariesSmall";
		internal static string ICON_LMPOUSETS = "LMPouSetsSmall";
		internal static string ICON_LOAD = "Load";
		internal static string ICON_PASTE = "EditPaste";
		internal static string ICON_POOL = "Pool";
		internal static string ICON_POU = "POUSmall";
		internal static string ICON_PREDEFINED = "Predefined";
		internal static string ICON_PROFILER = "Profiler";
		internal static string ICON_SAVE = "Save16x16";
		internal static string ICON_SORTEDISIGNATURES = "SortedSignatures";
		internal static string ICON_STMETHOD = "STMethodSmall";
		internal static string ICON_STPOU = "STPOUSmall";
		internal static string ICON_VAR = "VarSmall";
		internal static string ICON_VARINOUT = "VarInOutSmall";
		internal static string ICON_VARINPUT = "VarInputSmall";
		internal static string ICON_VAROUTPUT = "VarOutputSmall";
		internal static string ICON_VARSTAT = "VarStatSmall";


		#endregion
	}
}
