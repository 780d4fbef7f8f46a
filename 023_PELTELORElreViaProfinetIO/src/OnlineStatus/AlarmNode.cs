/*
 * Builds one read-only row of an alarm list in a tree table from an alarm notification. The
 * constructor parses the alarm specifier and, when the alarm carries a payload, asks the diagnosis
 * message factory for the messages of each payload item. The first message fills this row and each
 * further one becomes an AlarmNodeBase child row. If no message comes out, the row gets a blank
 * message whose severity follows from the alarm type, and if reading fails the row reads "<
 * invalid data >". GetValue and GetToolTipText then read the stored message, severity and alarm
 * fields column by column.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
   class AlarmNode : ConfigControls.AbstractTreeNode, Controls.Controls.ITreeTableNode2,  Controls.Controls.ITreeTableNode
   {
      /// <summary>
      /// The notification this row describes; it supplies the time, subslot and alarm type columns.
      /// </summary>
      private readonly OnlineServices.AlarmNotification alarm;
      internal OnlineServices.AlarmNotification Alarm
      {
         get
         {
            return this.alarm;
         }
      }
      /// <summary>
      /// The message shown on this row: its severity picks the icon and the column 5 text, and its
      /// channel data feeds column 3.
      /// </summary>
      OnlineServices.DiagMessage diagMessage;
      /// <summary>
      /// Parsed from the raw specifier in the constructor; only its sequence number is read, as the
      /// label of column 0.
      /// </summary>
      private readonly AlarmSpecifier alarmSpecifier;
      private OnlineServices.DiagMessageFactory _diagFactory;
      /// <summary>
      /// Column 6 text, built by UpdateInfo from the message and, when present, its extended
      /// message.
      /// </summary>
      private string message = string.Empty;
      /// <summary>
      /// Column 6 tooltip, built by UpdateInfo from the help and extended help texts.
      /// </summary>
      string tooltip = string.Empty;

      /// <summary>
      /// Stays empty unless the alarm carries a payload, in which case the constructor replaces it
      /// with the items read from the alarm.
      /// </summary>
      private readonly List<AlarmPayloadItem> payload = new List<AlarmPayloadItem>();

      /// <summary>
      /// The factory is stored before the try block because the payload loop below calls it through
      /// DiagFactory.
      /// </summary>
      public AlarmNode(OnlineServices.AlarmNotification alarm, Controls.Controls.ITreeTableModel treeTableModel, Controls.Controls.ITreeTableNode parent, OnlineServices.DiagMessageFactory diagFactory) : base(treeTableModel, parent)
      {
         this.alarm = alarm;
         this.DiagFactory = diagFactory;
         // Parsed outside the try block, so an exception here is not caught and no node is
         // created.
         this.alarmSpecifier = new AlarmSpecifier(alarm.AlarmSpecifier);
         try
         {
            // Only alarms flagged with hasUSI get their payload read and turned into messages;
            // other alarms go straight to the fallback message below.
            if (alarm.hasUSI)
            {
               this.payload = AlarmPayload.Read(alarm);
               var list = new List<OnlineServices.DiagMessage>();
               foreach (var item in payload)
               {
                  // Maintenance items yield no messages for this row or its children.
                  if (item is MaintenanceItem)
                     continue;
                  var errorMessages = DiagFactory.GetErrorMessages(this.alarm, item);
                  list.AddRange(errorMessages);
               }
               // The first message goes on this row and each later one becomes its own child row.
               // Example: three messages give this row list[0] and two AlarmNodeBase children
               // holding list[1] and list[2].
               if (list.Count >= 1)
               {
                  UpdateInfo(list[0]);

                  for (int i = 1; i < list.Count; i++)
                  {
                     OnlineServices.DiagMessage errorMessage = list[i];
                     var node = new AlarmNodeBase(treeTableModel, this, errorMessage);
                     AddChild(node);
                  }
               }

            }
            // Still null when there was no payload or the factory returned no messages, so the row
            // needs a synthesized message to give it a severity.
            if (diagMessage == null)
            {
               OnlineServices.DiagMessage diag = new OnlineServices.DiagMessage();
               diag.message = string.Empty;
               // These four alarm types get Normal, which shows the info icon and "-" in column 5.
               // Every other type gets Fault and the warning icon.
               if (alarm.AlarmType == PNAlarmType.DIAGNOSIS_DISAPPEARS || alarm.AlarmType == PNAlarmType.PLUG ||
                   alarm.AlarmType == PNAlarmType.RETURN_OF_SUBMODULE || alarm.AlarmType == PNAlarmType.RELEASED)
               {
                  diag.severity = DiagnosisSeverity.Normal;
               }
               else
               {
                  diag.severity = DiagnosisSeverity.Fault;
               }
               this.UpdateInfo(diag);
            }

         }
         catch
         {
               // Any exception from reading the payload or from the factory ends up here. Child
               // rows added before the failure stay in place, and the severity keeps the default
               // of a new DiagMessage.
               OnlineServices.DiagMessage diag = new OnlineServices.DiagMessage();
               diag.message = "< invalid data >";
               this.UpdateInfo(diag);
         }
      }

      /// <summary>
      /// Stores the message for the severity and channel columns and builds the column 6 text.
      /// Example: message "A" with hasExtDiag and extMessage "B" gives "A - B". The tooltip is the
      /// help text, and with extended data " - " plus the extended help is appended.
      /// </summary>
      private void UpdateInfo(OnlineServices.DiagMessage diagMessage)
      {
         this.diagMessage = diagMessage;
         // Reset so a second call does not add to the text of an earlier message.
         this.message = string.Empty;
         this.message += diagMessage.message;
         if (diagMessage.hasExtDiag && !string.IsNullOrEmpty(diagMessage.extMessage))
            this.message += " - " + diagMessage.extMessage;
         if (!string.IsNullOrEmpty(diagMessage.help))
            tooltip = diagMessage.help;
         if (diagMessage.hasExtDiag && !string.IsNullOrEmpty(diagMessage.extHelp))
            tooltip += " - " + diagMessage.extHelp;
      }

      /// <summary>
      /// Set only by the constructor, through the private setter.
      /// </summary>
      internal OnlineServices.DiagMessageFactory DiagFactory
      {
         get
         {
            return this._diagFactory;
         }
         private set
         {
            this._diagFactory = value;
         }
      }



      /// <summary>
      /// Loaded once per type from the resources and shared by every AlarmNode.
      /// </summary>
      private static System.Drawing.Icon s_eventLogWarn = DiagRes.eventlogWarn;
      private static System.Drawing.Icon s_eventLogInfo = DiagRes.eventlogInfo;

      /// <summary>
      /// Columns are 0 icon and sequence number, 1 local time, 2 subslot, 3 channel, 4 alarm type,
      /// 5 severity and 6 message. Any other index gives an empty string.
      /// </summary>
      public override object GetValue(int nColumnIndex)
      {
         switch (nColumnIndex)
         {
            case 0:
               {
                  var icon = GetIcon();
                  return new IconLabelTreeTableViewCellData(icon.ToBitmap(), alarmSpecifier.SequenceNumber.ToString());
               }
            case 1:
               {
                  // A time whose Kind is already Local is returned unchanged; any other value is
                  // treated as UTC and converted.
                  DateTime time = System.TimeZone.CurrentTimeZone.ToLocalTime(this.alarm.AlarmTime);
                  return time.ToString();
               }
            case 2:
               // Pull-module alarms leave the subslot blank. Otherwise the subslot is printed as
               // four hex digits, so subslot 1 shows "0x0001".
               if (alarm.AlarmType != PNAlarmType.PULL_MODULE)
                  return string.Format("0x{0:X4}", this.alarm.Subslot);
               return string.Empty;
            case 3:
               {
                  // The constructor sets diagMessage on every path that completes, so only its
                  // channel data needs a null check.
                  if (this.diagMessage.channelDiag != null)
                  {
                     var diag = this.diagMessage.channelDiag;
                     // Channel number 0x8000 leaves the cell blank. Any other value is printed in
                     // decimal.
                     if (diag.channelNumber != 0x8000)
                        return diag.channelNumber.ToString();
                  }
                  return string.Empty;
               }
            case 4:
               return GetText(this.alarm.AlarmType);


            case 5:
               switch (this.diagMessage.severity)
               {
                  case DiagnosisSeverity.Normal:
                     return "-";
                  case DiagnosisSeverity.Advice:
                     return "Advice";
                  case DiagnosisSeverity.MaintenanceRequired:
                     return "Maintenance Required";
                  case DiagnosisSeverity.MaintenanceDemanded:
                     return "Maintenance Demanded";
                  case DiagnosisSeverity.Fault:
                     return "Fault";
                  default:
                     return string.Empty;
               }

            case 6:
               return message;

         }
         return string.Empty;
      }

      /// <summary>
      /// Normal severity gives the info icon, and every other severity, unknown values included,
      /// gives the warning icon.
      /// </summary>
      private System.Drawing.Icon GetIcon()
      {
         var severity = this.diagMessage.severity;
         if (severity == DiagnosisSeverity.Normal)
            return s_eventLogInfo;
         else
            return s_eventLogWarn;
      }

      /// <summary>
      /// Maps each known alarm type to a display label. An unlisted value falls to its hex code, so
      /// a type of value 31 shows "0x001F".
      /// </summary>
      private object GetText(PNAlarmType alarmType)
      {
         switch (alarmType)
         {
            case PNAlarmType.RESERVED:
               return "Reserved";
            case PNAlarmType.DIAGNOSIS:
               return "Diagnosis";
            case PNAlarmType.PROCESS:
               return "Process";
            case PNAlarmType.PULL:
               return "Pull";
            case PNAlarmType.PLUG:
               return "Plug";
            case PNAlarmType.STATUS:
               return "Status";
            case PNAlarmType.UPDATE:
               return "Update";
            case PNAlarmType.REDUNDANCY:
               return "Media Redundancy";
            case PNAlarmType.CONTROLLED_BY_SUPERVISOR:
               return "Controlled by supervisor";
            case PNAlarmType.RELEASED:
               return "Released";
            case PNAlarmType.PLUG_WRONG_MODULE:
               return "Plug Wrong Submodule";
            case PNAlarmType.RETURN_OF_SUBMODULE:
               return "Return of Submodule";
            case PNAlarmType.DIAGNOSIS_DISAPPEARS:
               return "Diagnosis disappears";
            case PNAlarmType.MULTICAST_MISMATCH:
               return "Multicast communication mismatch";
            case PNAlarmType.PORT_DATA_CHANGED:
               return "Port data change";
            case PNAlarmType.SYNC_DATA_CHANGED:
               return "Sync data changed";
            case PNAlarmType.ISOCHRONOUS_MODE_PROBLEM:
               return "Isochronous mode problem";
            case PNAlarmType.NETWORK_COMPONENT_PROBLEM:
               return "Network component problem";
            case PNAlarmType.TIME_DATA_CHANGED:
               return "Time data changed";
            case PNAlarmType.DFP_PROBLEM_NOTIFICATION:
               return "Dynamic Frame Packing problem";
            case PNAlarmType.MRDP_PROBLEM_NOTIFICATION:
               return "MRPD problem";
            case PNAlarmType.SYSTEM_REDUNDANCY_NOTIFICATION:
               return "System Redundancy";
            case PNAlarmType.MULTIPLE_INTERFACE_MISMATCH_NOTIFICATION:
               return "Multiple interface mismatch";
            case PNAlarmType.UPLOAD_RETRIEVAL:
               return "Upload and retrieval";
            case PNAlarmType.PULL_MODULE:
               return "Pull module";

            default:
               return string.Format("0x{0:X4}",(ushort)this.alarm.AlarmType);
         }
      }

      /// <summary>
      /// Column 5 explains the current severity and column 6 shows the tooltip built by UpdateInfo.
      /// Other columns have no tooltip.
      /// </summary>
      public string GetToolTipText(int nColumnIndex)
      {
         switch (nColumnIndex)
         {
            case 5:
               switch (this.diagMessage.severity)
               {
                  case DiagnosisSeverity.Normal:
                     return "Normal operation, all OK.";
                  case DiagnosisSeverity.Advice:
                     return "Advice means normal operation; however, the process delivers an advice for the usere";
                  case DiagnosisSeverity.MaintenanceRequired:
                     return "Maintenance required means that maintenance should be done in a near future.";
                  case DiagnosisSeverity.MaintenanceDemanded:
                     return "Maintenance demanded demands maintenance as fast as possibl";
                  case DiagnosisSeverity.Fault:
                     return "Fault means immediate action; the channel is no longer working";
                  default:
                     return string.Empty;
               }
            case 6:
               return this.tooltip;
         }
         return string.Empty;
      }


      /// <summary>
      /// Left empty because the rows are display-only.
      /// </summary>
      public override void SetValue(int nColumnIndex, object value)
      {
      }
   }
}
