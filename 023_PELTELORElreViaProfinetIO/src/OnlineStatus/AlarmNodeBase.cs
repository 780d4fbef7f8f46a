/*
 * Shows one extra diagnostic message of an alarm as a child row whose only filled column is the
 * message column, 6. UpdateInfo runs once in the constructor and builds the text and the tooltip
 * that GetValue and GetToolTipText later return.
 */
namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
   class AlarmNodeBase : ConfigControls.AbstractTreeNode, Controls.Controls.ITreeTableNode2,  Controls.Controls.ITreeTableNode
   {
      private string message = string.Empty;
      string tooltip = string.Empty;

      public AlarmNodeBase(Controls.Controls.ITreeTableModel treeTableModel, Controls.Controls.ITreeTableNode parent, OnlineServices.DiagMessage diagMessage)
         : base(treeTableModel, parent)
      {
         UpdateInfo(diagMessage);
      }

      public override object GetValue(int nColumnIndex)
      {
         if (nColumnIndex == 6)
         {
            return message;
         }
         return string.Empty;
      }

      public override void SetValue(int nColumnIndex, object value)
      {
      }

      public string GetToolTipText(int nColumnIndex)
      {
         if (nColumnIndex == 6)
         {
            return tooltip;
         }
         return string.Empty;
      }

      /// <summary>
      /// Builds the text from an optional channel prefix, the message and the extended message
      /// joined by " - ". In the tooltip the extended help replaces the plain help instead of being
      /// appended to it.
      /// </summary>
      private void UpdateInfo(OnlineServices.DiagMessage diagMessage)
      {
         this.message = string.Empty;
         if (diagMessage.channelDiag != null)
         {
            var diag = diagMessage.channelDiag;
            // Channel number 0x8000 adds no prefix. Any other channel number is formatted through
            // the Strings.DiagChannelNr pattern and followed by a space.
            if (diag.channelNumber != 0x8000)
               this.message = string.Format(Strings.DiagChannelNr, diag.channelNumber) + " ";
         }
         this.message += diagMessage.message;
         if (diagMessage.hasExtDiag && !string.IsNullOrEmpty(diagMessage.extMessage))
            this.message += " - " + diagMessage.extMessage;

         if (!string.IsNullOrEmpty(diagMessage.help))
            tooltip = diagMessage.help;
         if (diagMessage.hasExtDiag && !string.IsNullOrEmpty(diagMessage.extHelp))
            tooltip = diagMessage.extHelp;
      }
   }
}
