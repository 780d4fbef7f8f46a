using System.Text;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.Core.Languages;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.LibraryManager;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.Core.Objects;
using System.Media;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
   class ErrorMessageNode : DiagNodeBase
   {
      private readonly string message;

      internal ErrorMessageNode(string message)
      {
         this.message = message;
      }

      public override object GetValue(int nColumnIndex)
      {
         if (nColumnIndex == 0)
         {
            return new IconLabelTreeTableViewCellData(s_eventLogError.ToBitmap(), message);
         }
         return string.Empty;
      }

      private static System.Drawing.Icon s_eventLogError = DiagRes.eventlogError;
      
   }

   [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
   [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
   [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
   internal class DiagRes
   {

      private static global::System.Resources.ResourceManager resourceMan;

      private static global::System.Globalization.CultureInfo resourceCulture;

      [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
      internal DiagRes()
      {
      }

      [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      internal static global::System.Resources.ResourceManager ResourceManager
      {
         get
         {
            if (object.ReferenceEquals(resourceMan, null))
            {
               global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.ProfinetIO.OnlineStatus.DiagRes", typeof(DiagRes).Assembly);
               resourceMan = temp;
            }
            return resourceMan;
         }
      }

      [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      internal static global::System.Globalization.CultureInfo Culture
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

      internal static string ColumnModule
      {
         get
         {
            return ResourceManager.GetString("ColumnModule", resourceCulture);
         }
      }

      internal static global::System.Drawing.Icon error
      {
         get
         {
            object obj = ResourceManager.GetObject("error", resourceCulture);
            return ((global::System.Drawing.Icon)(obj));
         }
      }

      internal static string ErrorCorruptDiagData
      {
         get
         {
            return ResourceManager.GetString("ErrorCorruptDiagData", resourceCulture);
         }
      }

      internal static string ErrorDeviceNotRunning
      {
         get
         {
            return ResourceManager.GetString("ErrorDeviceNotRunning", resourceCulture);
         }
      }

      internal static string ErrorFailedSendigRequest
      {
         get
         {
            return ResourceManager.GetString("ErrorFailedSendigRequest", resourceCulture);
         }
      }

      internal static string ErrorNoDiagData
      {
         get
         {
            return ResourceManager.GetString("ErrorNoDiagData", resourceCulture);
         }
      }

      internal static global::System.Drawing.Icon eventlogError
      {
         get
         {
            object obj = ResourceManager.GetObject("eventlogError", resourceCulture);
            return ((global::System.Drawing.Icon)(obj));
         }
      }

      internal static global::System.Drawing.Icon eventlogInfo
      {
         get
         {
            object obj = ResourceManager.GetObject("eventlogInfo", resourceCulture);
            return ((global::System.Drawing.Icon)(obj));
         }
      }

      internal static global::System.Drawing.Icon eventlogWarn
      {
         get
         {
            object obj = ResourceManager.GetObject("eventlogWarn", resourceCulture);
            return ((global::System.Drawing.Icon)(obj));
         }
      }

      internal static global::System.Drawing.Icon help
      {
         get
         {
            object obj = ResourceManager.GetObject("help", resourceCulture);
            return ((global::System.Drawing.Icon)(obj));
         }
      }

      internal static string ModuleState_NoModule
      {
         get
         {
            return ResourceManager.GetString("ModuleState_NoModule", resourceCulture);
         }
      }

      internal static string ModuleState_ProperModule
      {
         get
         {
            return ResourceManager.GetString("ModuleState_ProperModule", resourceCulture);
         }
      }

      internal static string ModuleState_Substitute
      {
         get
         {
            return ResourceManager.GetString("ModuleState_Substitute", resourceCulture);
         }
      }

      internal static string ModuleState_WrongModule
      {
         get
         {
            return ResourceManager.GetString("ModuleState_WrongModule", resourceCulture);
         }
      }
   }
}
