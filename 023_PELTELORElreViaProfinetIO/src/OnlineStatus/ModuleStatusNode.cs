/*
 * Shows a module state code as one labelled row with an icon and a tooltip. The constructor maps
 * the code once through UpdateValues, and GetValue and GetToolTipText only read what was stored.
 * Codes 0 to 3 get their own label, tooltip text and icon, and any other code shows "OK" with the
 * info icon and no tooltip.
 */
using System;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
   class ModuleStatusNode : DiagNodeBase, Controls.Controls.ITreeTableNode2
   {
      private readonly ushort ModuleState;
      private string state = string.Empty;
      private string tooltip = string.Empty;
      private System.Drawing.Icon icon = s_eventLogInfo;

      internal ModuleStatusNode(ushort moduleState)
      {
         this.ModuleState = moduleState;
         this.UpdateValues();
      }

      /// <summary>
      /// Sets the defaults first, so a code outside 0 to 3 keeps "OK", an empty tooltip and the
      /// info icon.
      /// </summary>
      void UpdateValues()
      {
         state = "OK";
         tooltip = String.Empty;
         icon = s_eventLogInfo;
         switch (ModuleState)
         {
            case 0x0000:
               this.state = "No module";
               this.tooltip = DiagRes.ModuleState_NoModule;
               icon = s_eventLogError;
               break;
            case 0x0001:
               this.state = "Wrong module";
               this.tooltip = DiagRes.ModuleState_WrongModule;
               icon = s_eventLogError;
               break;
            case 0x0002:
               this.state = "Proper module";
               this.tooltip = DiagRes.ModuleState_ProperModule;
               // Proper module gets the warning icon and Substitute the info icon, while No module
               // and Wrong module both get the error icon.
               icon = s_eventLogWarn;
               break;
            case 0x0003:
               this.state = "Substitute";
               this.tooltip = DiagRes.ModuleState_Substitute;
               icon = s_eventLogInfo;
               break;
         }
      }

      public override object GetValue(int nColumnIndex)
      {
         if (nColumnIndex == 0)
         {
            // Example: code 0x0001 shows "Module-State: Wrong module" with the error icon.
            return new IconLabelTreeTableViewCellData(icon.ToBitmap(), "Module-State: " + state);
         }
         return string.Empty;
      }

      public string GetToolTipText(int nColumnIndex)
      {
         // The same tooltip is returned whatever column is asked for.
         return this.tooltip;
      }

      private static System.Drawing.Icon s_eventLogError = DiagRes.eventlogError;
      private static System.Drawing.Icon s_eventLogInfo = DiagRes.eventlogInfo;
      private static System.Drawing.Icon s_eventLogWarn = DiagRes.eventlogWarn;
   }
}
