using System.CodeDom.Compiler;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Text;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
   #region Class ScriptDirectoryInfo: Implements DirInfo for plugin

   class ScriptDirectoryInfo : IScriptDirectoryInfo
   {
      private readonly IDirInfo3 _dirInfo;

      public ScriptDirectoryInfo(IDirInfo3 dirInfo)
      {
         _dirInfo = dirInfo;
      }

      public System.DateTime creation_time => _dirInfo.Creation;
      public bool is_directory => _dirInfo.Flag == 2u;
      public bool is_file => _dirInfo.Flag == 0u;
      public System.DateTime last_access_time => _dirInfo.LastAccess;
      public System.DateTime last_modification_time => _dirInfo.LastModification;
      public string name => _dirInfo.Name;
      public uint size => _dirInfo.Size;

      public AdditionalDirInfo additional_dir_info => _dirInfo.AdditionalDirInfoFlags;
   }

   #endregion

   #region Class InitialDeviceUserData: initial data for new users, used by ScriptDeviceUserGroup.add_user_with_init method

   class InitialDeviceUserData
   {
      internal InitialDeviceUserData(string username, string password, DeviceUserManagementFlags flags)
      {
         Username = username;
         Password = password;
         Flags = flags;
      }

      public string Username { get; }
      public string Password { get; }
      public DeviceUserManagementFlags Flags { get; }
   }

   #endregion

   #region Class OnlineInstanceRegister: Used to register online objects by script execution and dispose all when script has finished

   static class OnlineInstanceRegister
   {
      private static readonly Dictionary<ScriptExecutionEventArgs, HashSet<IDisposable>> S_DICT =
         new Dictionary<ScriptExecutionEventArgs, HashSet<IDisposable>>(IdentityComparer<ScriptExecutionEventArgs>.Instance);

      internal static void Register(ScriptExecutionEventArgs eventArgs, IDisposable obj)
      {
         lock (S_DICT)
         {
            if (!S_DICT.TryGetValue(eventArgs, out var objs))
            {
               objs = new HashSet<IDisposable>(IdentityComparer<IDisposable>.Instance);
               S_DICT[eventArgs] = objs;
            }

            objs.Add(obj);
         }
      }

      internal static void Unregister(ScriptExecutionEventArgs eventArgs, IDisposable obj)
      {
         lock (S_DICT)
         {
            if (S_DICT.TryGetValue(eventArgs, out var objs))
            {
               objs.Remove(obj);
            }
         }
      }

      internal static void DisposeAll(ScriptExecutionEventArgs eventArgs)
      {
         lock (S_DICT)
         {
            if (S_DICT.TryGetValue(eventArgs, out var objs))
            {
               foreach (var obj in objs.ToArray())
               {
                  try
                  {
                     obj.Dispose();
                  }
                  catch (Exception ex)
                  {
                     if (eventArgs is ScriptExecutionEventArgs2 eventArgs2)
                     {
                        eventArgs2.Executor.AddScriptMessage(Severity.Error,
                           string.Format(Resources.ExceptionDuringDisposalOfX0X1, obj, ex.Message));
                     }
                  }
               }

               S_DICT.Remove(eventArgs);
            }
         }
      }
   }

   #endregion

   static class ParameterConverter
   {
      internal static object ConvertToGatewayParameter(object parameter, ParamType paramType)
      {
         if (parameter == null)
         {
            return null;
         }

         var string_param = parameter as string;
         if (string_param != null)
         {
            switch (paramType)
            {
               case ParamType.vt_i1:
                  return sbyte.Parse(string_param, NumberFormatInfo.InvariantInfo);
               case ParamType.vt_ui1:
                  return byte.Parse(string_param, NumberFormatInfo.InvariantInfo);
               case ParamType.vt_i2:
                  return short.Parse(string_param, NumberFormatInfo.InvariantInfo);
               case ParamType.vt_ui2:
                  return ushort.Parse(string_param, NumberFormatInfo.InvariantInfo);
               case ParamType.vt_i4:
                  return int.Parse(string_param, NumberFormatInfo.InvariantInfo);
               case ParamType.vt_ui4:
                  return uint.Parse(string_param, NumberFormatInfo.InvariantInfo);
               case ParamType.vt_i8:
                  return long.Parse(string_param, NumberFormatInfo.InvariantInfo);
               case ParamType.vt_ui8:
                  return ulong.Parse(string_param, NumberFormatInfo.InvariantInfo);
               case ParamType.vt_wchar:
                  return char.Parse(string_param);
               case ParamType.vt_r4:
                  return float.Parse(string_param, NumberStyles.Float, NumberFormatInfo.InvariantInfo);
               case ParamType.vt_r8:
                  return double.Parse(string_param, NumberStyles.Float, NumberFormatInfo.InvariantInfo);
               case ParamType.vt_bool:
                  return bool.Parse(string_param);
               case ParamType.vt_lpstr:
               case ParamType.vt_bstr:
                  return string_param;
               default:
                  throw new InvalidOperationException("Cannot convert unknown parameter type " + paramType);
            }
         }

         dynamic dynamic_parameter = parameter;

         switch (paramType)
         {
            case ParamType.vt_i1:
               return (sbyte) (dynamic_parameter);
            case ParamType.vt_ui1:
               return (byte) (dynamic_parameter);
            case ParamType.vt_i2:
               return (short) (dynamic_parameter);
            case ParamType.vt_ui2:
               return (ushort) (dynamic_parameter);
            case ParamType.vt_i4:
               return (int) (dynamic_parameter);
            case ParamType.vt_ui4:
               return (uint) (dynamic_parameter);
            case ParamType.vt_i8:
               return (long) (dynamic_parameter);
            case ParamType.vt_ui8:
               return (ulong) (dynamic_parameter);
            case ParamType.vt_wchar:
               return (char) (dynamic_parameter);
            case ParamType.vt_r4:
               return (float) (dynamic_parameter);
            case ParamType.vt_r8:
               return (double) (dynamic_parameter);
            case ParamType.vt_bool:
               return (bool) (dynamic_parameter);
            case ParamType.vt_lpstr:
            case ParamType.vt_bstr:
               return string.Format(CultureInfo.InvariantCulture, "{0}", parameter);

               default:
                  throw new InvalidOperationException("Cannot convert unknown parameter type " + paramType);
         }
      }
   }

   [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0"), DebuggerNonUserCode]
   class Resources
   {
      private static ResourceManager resourceMan;
      private static CultureInfo resourceCulture;

      [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
      internal Resources()
      {
      }

      [EditorBrowsable(EditorBrowsableState.Advanced)]
      internal static ResourceManager ResourceManager
      {
         get
         {
            if (resourceMan == null)
            {
               resourceMan = new ResourceManager("PELTELOR.ElreVia.ScriptDriverOnline.Resources", typeof(Resources).Assembly);
            }
            return resourceMan;
         }
      }

      [EditorBrowsable(EditorBrowsableState.Advanced)]
      internal static CultureInfo Culture
      {
         get
         {
            return resourceCulture;
         }
         set
         {
            resourceCulture = value;
         }
      }

      internal static string ApplicationMustBeLoggedIn
      {
         get
         {
            return ResourceManager.GetString("ApplicationMustBeLoggedIn", resourceCulture);
         }
      }

      internal static string ApplicationNotLoggedIn
      {
         get
         {
            return ResourceManager.GetString("ApplicationNotLoggedIn", resourceCulture);
         }
      }

      internal static string CannotGetIOnlineApplicationInstance
      {
         get
         {
            return ResourceManager.GetString("CannotGetIOnlineApplicationInstance", resourceCulture);
         }
      }

      internal static string CannotStartIfApplicationStateIsX0
      {
         get
         {
            return ResourceManager.GetString("CannotStartIfApplicationStateIsX0", resourceCulture);
         }
      }

      internal static string CannotStopIfApplicationStateIsX0
      {
         get
         {
            return ResourceManager.GetString("CannotStopIfApplicationStateIsX0", resourceCulture);
         }
      }

      internal static string Error_FunctionalityNoLongerSupported
      {
         get
         {
            return ResourceManager.GetString("Error_FunctionalityNoLongerSupported", resourceCulture);
         }
      }

      internal static string Error_OnlineDeviceDoesNotSupportForcedDisconnect
      {
         get
         {
            return ResourceManager.GetString("Error_OnlineDeviceDoesNotSupportForcedDisconnect", resourceCulture);
         }
      }

      internal static string Error_OnlineDeviceDoesNotSupportUserReset
      {
         get
         {
            return ResourceManager.GetString("Error_OnlineDeviceDoesNotSupportUserReset", resourceCulture);
         }
      }

      internal static string Error_OnlineDeviceUserMgmtRequiresConnection
      {
         get
         {
            return ResourceManager.GetString("Error_OnlineDeviceUserMgmtRequiresConnection", resourceCulture);
         }
      }

      internal static string Error_TrustCertDeviceObjectDoesNotImplementIDeviceObject2
      {
         get
         {
            return ResourceManager.GetString("Error_TrustCertDeviceObjectDoesNotImplementIDeviceObject2", resourceCulture);
         }
      }

      internal static string Error_TrustCertMissingNodeName
      {
         get
         {
            return ResourceManager.GetString("Error_TrustCertMissingNodeName", resourceCulture);
         }
      }

      internal static string Error_TrustCertParamDeviceObjectIsNotDeviceObject
      {
         get
         {
            return ResourceManager.GetString("Error_TrustCertParamDeviceObjectIsNotDeviceObject", resourceCulture);
         }
      }

      internal static string Error_TrustCertTlsCommValidatorDoesNotSupportITlsCommunicationValidator3
      {
         get
         {
            return ResourceManager.GetString("Error_TrustCertTlsCommValidatorDoesNotSupportITlsCommunicationValidator3", resourceCulture);
         }
      }

      internal static string Error_WrongDeviceUserManagement0
      {
         get
         {
            return ResourceManager.GetString("Error_WrongDeviceUserManagement0", resourceCulture);
         }
      }

      internal static string ErrorCouldNotGetDeviceObject6
      {
         get
         {
            return ResourceManager.GetString("ErrorCouldNotGetDeviceObject6", resourceCulture);
         }
      }

      internal static string ExceptionDuringDisposalOfX0X1
      {
         get
         {
            return ResourceManager.GetString("ExceptionDuringDisposalOfX0X1", resourceCulture);
         }
      }

      internal static string ExceptionWasRaisedX0
      {
         get
         {
            return ResourceManager.GetString("ExceptionWasRaisedX0", resourceCulture);
         }
      }

      internal static string GatewayX0NotConfigured
      {
         get
         {
            return ResourceManager.GetString("GatewayX0NotConfigured", resourceCulture);
         }
      }

      internal static string GatewayX0NotFound
      {
         get
         {
            return ResourceManager.GetString("GatewayX0NotFound", resourceCulture);
         }
      }

      internal static string GivenObjectIsNoApplicationObject
      {
         get
         {
            return ResourceManager.GetString("GivenObjectIsNoApplicationObject", resourceCulture);
         }
      }

      internal static string LoginFailed
      {
         get
         {
            return ResourceManager.GetString("LoginFailed", resourceCulture);
         }
      }

      internal static string LoginFailed0
      {
         get
         {
            return ResourceManager.GetString("LoginFailed0", resourceCulture);
         }
      }

      internal static string NameX0IsAmbigous
      {
         get
         {
            return ResourceManager.GetString("NameX0IsAmbigous", resourceCulture);
         }
      }

      internal static string NameX0NotFound
      {
         get
         {
            return ResourceManager.GetString("NameX0NotFound", resourceCulture);
         }
      }

      internal static string NoApplicationIsCurrentlyActive
      {
         get
         {
            return ResourceManager.GetString("NoApplicationIsCurrentlyActive", resourceCulture);
         }
      }

      internal static string NoGatewaysConfigured
      {
         get
         {
            return ResourceManager.GetString("NoGatewaysConfigured", resourceCulture);
         }
      }

      internal static string NoPrimaryProjectLoaded
      {
         get
         {
            return ResourceManager.GetString("NoPrimaryProjectLoaded", resourceCulture);
         }
      }

      internal static string OnlineApplicationMustBeOfPrimaryProject
      {
         get
         {
            return ResourceManager.GetString("OnlineApplicationMustBeOfPrimaryProject", resourceCulture);
         }
      }

      internal static string OnlineDevice5NeededForThisOperation
      {
         get
         {
            return ResourceManager.GetString("OnlineDevice5NeededForThisOperation", resourceCulture);
         }
      }

      internal static string ScriptDriverProjectsPluginIsNotInstalled
      {
         get
         {
            return ResourceManager.GetString("ScriptDriverProjectsPluginIsNotInstalled", resourceCulture);
         }
      }

      internal static string ThisOperationNeedsAtLeastIOnlineDevice10
      {
         get
         {
            return ResourceManager.GetString("ThisOperationNeedsAtLeastIOnlineDevice10", resourceCulture);
         }
      }

      internal static string ThisOperationNeedsAtLeastIOnlineDevice7
      {
         get
         {
            return ResourceManager.GetString("ThisOperationNeedsAtLeastIOnlineDevice7", resourceCulture);
         }
      }

      internal static string TimeoutNoResponse
      {
         get
         {
            return ResourceManager.GetString("TimeoutNoResponse", resourceCulture);
         }
      }
   }
}
