/*
 * Represents a submodule row in a diagnosis tree, with its slot number, submodule data and latest
 * reported state. The three constructors take the slot from a device config, from a number passed
 * in, or from a device submodule whose api, subslot and ident numbers are copied into a new
 * Submodule. ChangeState replaces the stored state, and CheckNeedStatus then tells whether that
 * state has a condition worth showing.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
   class SubmoduleNode : DiagNodeBase
   {
      private readonly Submodule submodule;
      internal Submodule Submodule
      {
         get
         {
            return this.submodule;
         }
      }

      internal ushort Slot
      {
         get;
         set;
      }

      /// <summary>
      /// Starts from the raw value 0x7FFF until ChangeState stores a reported value.
      /// </summary>
      internal SubmoduleState submoduleState = new SubmoduleState(0x7FFF);

      /// <summary>
      /// Loaded once per type and shared by every submodule row.
      /// </summary>
      private static System.Drawing.Icon s_icon = Strings.SubmoduleIcon;

      internal SubmoduleNode(PNIODevice pnDevice, Submodule submodule)
      {
         this.submodule = submodule;
         // The slot comes from the module of a slave or module config. Any other device type
         // leaves Slot at its default of 0.
         if (pnDevice is SlaveConfig)
         {
            SlaveConfig dev = pnDevice as SlaveConfig;
            this.Slot = dev.module.slotNumber;
         }
         else if (pnDevice is ModuleConfig)
         {
            ModuleConfig dev = pnDevice as ModuleConfig;
            this.Slot = dev.module.slotNumber;
         }
      }

      internal SubmoduleNode(ushort slot, Submodule submodule)
      {
         this.Slot = slot;
         this.submodule = submodule;
      }

      public SubmoduleNode(ushort slotNumber, DeviceSubmodule deviceSubmodule)
      {
         this.Slot = slotNumber;
         // Only the api, subslot and ident numbers are copied, and the other Submodule fields keep
         // their defaults.
         Submodule subModule = new Submodule();
         subModule.api = deviceSubmodule.api;
         subModule.subslotNumber = deviceSubmodule.subslotNumber;
         subModule.identNr = deviceSubmodule.identNr;
         this.submodule = subModule;
      }

      public override object GetValue(int nColumnIndex)
      {
         if (nColumnIndex == 0)
         {
            // Example: name "DI" with subslot 1 shows "DI     (Subslot 0x0001)" after the icon.
            return new IconLabelTreeTableViewCellData(s_icon.ToBitmap(), string.Format("{0}     (Subslot 0x{1:X4})", this.submodule.submoduleName, this.submodule.subslotNumber));
         }
         return string.Format("{0:X4}", this.submoduleState);
      }

      internal void ChangeState(ushort submoduleState)
      {
         this.submoduleState = new SubmoduleState(submoduleState);

      }

      /// <summary>
      /// Checks the same state fields that SubmoduleStatusNode uses to choose its state text. With
      /// the format indicator set, any AR info or ident info other than OK, or takeover not
      /// allowed, returns true. Without it, only the five listed details return true.
      /// </summary>
      internal bool CheckNeedStatus()
      {
         if (this.submoduleState.FormatIndicator)
         {
            return this.submoduleState.TakeoverNotAllowed || (this.submoduleState.ARInfo != SubmoduleState.ARInfos.OK) ||
               (this.submoduleState.IdentInfo != SubmoduleState.IdentInfos.OK);
         }

         switch (this.submoduleState.Detail)
         {
            case SubmoduleState.Details.No_submodule:
            case SubmoduleState.Details.Wrong_submodule:
            case SubmoduleState.Details.LockedByIOController:
            case SubmoduleState.Details.ApplicationReadyPending:
            case SubmoduleState.Details.Substitute:
               return true;

            default:
               return false;
         }
      }
   }
}
