/*
 * Shows one submodule state as a single row with an icon and a text in the first column. GetText
 * and GetIcon walk the state in the same order. With the format indicator set they test AR info
 * first, then ident info, then the takeover flag; without it they use the detail value. When no
 * text applies, the row reads OK or "Diagnosis available!", depending on the flag passed to the
 * constructor.
 */
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
   class SubmoduleStatusNode : DiagNodeBase
   {
      readonly SubmoduleState state;
      /// <summary>
      /// Chooses between the two fallback texts used when the state itself yields no text.
      /// </summary>
      readonly bool hasDiag;

      internal SubmoduleStatusNode(SubmoduleState submoduleState, bool hasDiag)
      {
         this.state = submoduleState;
         this.hasDiag = hasDiag;
      }

      /// <summary>
      /// Only column 0 is filled. Example: format indicator set, AR info OK and ident info Wrong
      /// gives "Submodule-State: Wrong submodule" with the error icon.
      /// </summary>
      public override object GetValue(int nColumnIndex)
      {
         if (nColumnIndex == 0)
         {
            var textState = GetText();
            // No state text means no listed problem, so the row shows only whether diagnosis data
            // exists, using the warning or the info icon.
            if (string.IsNullOrEmpty(textState))
            {
               if(hasDiag)
                  return new IconLabelTreeTableViewCellData(s_eventLogWarn.ToBitmap(), "Submodule-State: Diagnosis available!");
               return new IconLabelTreeTableViewCellData(s_eventLogInfo.ToBitmap(), "Submodule-State: OK");
            }
            var icon = GetIcon();
            // Falls back to the info icon when GetIcon finds no case for a state that does have a
            // text.
            if (icon == null)
               icon = s_eventLogInfo;
            return new IconLabelTreeTableViewCellData(icon.ToBitmap(), "Submodule-State: " + textState);
         }
         return string.Empty;
      }

      /// <summary>
      /// Uses the same branch order as GetText. Locked states, a wrong or missing submodule, and
      /// takeover not allowed give the error icon. Application ready pending gives the warning
      /// icon, and Own or Substitute give the info icon.
      /// </summary>
      private System.Drawing.Icon GetIcon()
      {
         if (this.state.FormatIndicator)
         {
            // The AR info is checked first. An AR info value that is not listed here returns null
            // without going on to the ident info or the takeover flag.
            if (this.state.ARInfo != SubmoduleState.ARInfos.OK)
            {
               switch (state.ARInfo)
               {
                  case SubmoduleState.ARInfos.Own:
                     return s_eventLogInfo;

                  case SubmoduleState.ARInfos.ApplicationReadyPending:
                     return s_eventLogWarn;

                  case SubmoduleState.ARInfos.SuperordinatedLocked:
                  case SubmoduleState.ARInfos.LockedByIOController:
                  case SubmoduleState.ARInfos.LockedByIOSupervisor:
                     return s_eventLogError;
               }
            }
            else if (this.state.IdentInfo != SubmoduleState.IdentInfos.OK)
            {
               switch (this.state.IdentInfo)
               {
                  case SubmoduleState.IdentInfos.OK:
                  case SubmoduleState.IdentInfos.Substitute:
                     return s_eventLogInfo;

                  case SubmoduleState.IdentInfos.NoSubmodule:
                  case SubmoduleState.IdentInfos.Wrong:
                     return s_eventLogError;
               }
            }
            else if (this.state.TakeoverNotAllowed)
            {
               return s_eventLogError;
            }
         }
         else
         {
            // Without the format indicator only the detail value counts. Details that are not
            // listed return null.
            switch (this.state.Detail)
            {
               case SubmoduleState.Details.Substitute:
                  return s_eventLogInfo;
               case SubmoduleState.Details.No_submodule:
               case SubmoduleState.Details.Wrong_submodule:
               case SubmoduleState.Details.LockedByIOController:
               case SubmoduleState.Details.ApplicationReadyPending:
                  return s_eventLogError;
            }   
         }

         return null;
      }
      
      /// <summary>
      /// Returns null when the state matches none of the listed cases, and GetValue treats null
      /// like an empty text.
      /// </summary>
      private string GetText()
      {
         if (this.state.FormatIndicator)
         {
            // AR info takes precedence, so a submodule that is both locked and wrong shows only
            // the lock text.
            if (this.state.ARInfo != SubmoduleState.ARInfos.OK)
            {
               switch (state.ARInfo)
               {
                  case SubmoduleState.ARInfos.Own:
                     return "Own";

                  case SubmoduleState.ARInfos.ApplicationReadyPending:
                     return "Application Ready Pending";

                  case SubmoduleState.ARInfos.SuperordinatedLocked:
                     return "Superordinated Locked";

                  case SubmoduleState.ARInfos.LockedByIOController:
                     return "Locked By IO Controller";

                  case SubmoduleState.ARInfos.LockedByIOSupervisor:
                     return "Locked By IO Supervisor";
               }
            }
            else if (this.state.IdentInfo != SubmoduleState.IdentInfos.OK)
            {
               switch (this.state.IdentInfo)
               {
                  case SubmoduleState.IdentInfos.OK:
                     return "OK";

                  case SubmoduleState.IdentInfos.Substitute:
                     return "Substitute";

                  case SubmoduleState.IdentInfos.Wrong:
                     return "Wrong submodule";

                  case SubmoduleState.IdentInfos.NoSubmodule:
                     return "No submodule";
               }
            }
            else if (this.state.TakeoverNotAllowed)
            {
               return "Takeover is not allowed";
            }
         }
         else
         {
            switch (this.state.Detail)
            {
               case SubmoduleState.Details.No_submodule:
                  return "No submodule";

               case SubmoduleState.Details.Wrong_submodule:
                  return "Wrong submodule";

               case SubmoduleState.Details.LockedByIOController:
                  return "Locked by IO controller";

               case SubmoduleState.Details.ApplicationReadyPending:
                  return "Application ready pending";

               case SubmoduleState.Details.Substitute:
                  return "Substitute";
            }
         }

         return null;
      }

      private static System.Drawing.Icon s_eventLogError = DiagRes.eventlogError;
      private static System.Drawing.Icon s_eventLogInfo = DiagRes.eventlogInfo;
      private static System.Drawing.Icon s_eventLogWarn = DiagRes.eventlogWarn;
   }
}
