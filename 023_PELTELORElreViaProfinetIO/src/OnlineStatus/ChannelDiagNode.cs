/*
 * Displays a single line of text in the first column of a diagnosis tree. Its type picks the icon:
 * error text gets the warning icon and help text gets no icon.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
   internal class ChannelDiagNode : DiagNodeBase
   {
      internal Type MessageType { get; set; }
      internal string MessageText { get; set; }

      internal enum Type
      {
         ErrorText,
         ErrorHelp
      }

      public override object GetValue(int nColumnIndex)
      {
         if (nColumnIndex == 0)
         {
            if (this.MessageType == Type.ErrorText)
            {
               return new IconLabelTreeTableViewCellData(s_eventLogWarn.ToBitmap(), this.MessageText);
            }
            // A null bitmap makes help lines show their text without an icon.
            return new IconLabelTreeTableViewCellData(null, this.MessageText);
			 }
         return string.Empty;
		}

      private static System.Drawing.Icon s_eventLogWarn = DiagRes.eventlogWarn;
      private static System.Drawing.Icon s_eventLogInfo = DiagRes.eventlogInfo;
   }
}
