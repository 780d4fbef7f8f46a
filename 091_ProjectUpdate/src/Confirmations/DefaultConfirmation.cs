/*
 * Asks the user to confirm a target update through a modal dialog. If the dialog's option asks for
 * it, it also runs the save-send-archive command and shows a follow-up message before the update
 * continues. Execute returns false on any refusal or failed archive step, and
 * ShowConfirmationMessages turns that false into a CancelTargetUpdateException.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using CommunityToolkit.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.MessageService;

namespace ProjectUpdate.Confirmations;

internal class DefaultConfirmation : ITargetUpdateConfirmation
{
    private readonly IEngine3 engine;
    private readonly IWinFormWrapper frameForm;

    public DefaultConfirmation(IEngine3 engine, IWinFormWrapper frameForm)
    {
        Guard.IsNotNull(engine);
        Guard.IsNotNull(frameForm);

        this.engine = engine;
        this.frameForm = frameForm;
    }

    public bool Execute()
    {
        using (var form = new ProjectUpdateDialog())
        {
            var result = form.ShowDialog(frameForm);
            // Any result other than Yes, including closing the dialog, counts as a refusal.
            if (result is not DialogResult.Yes)
                return false;

            // The archive step runs only when the dialog option is set, and a failed or declined
            // archive cancels the update just like answering No.
            if (form.IsSaveProjectArchive && !TrySaveProjectArchive())
                return false;
        }

        return true;
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
        Justification = "General exceptions is appropriate here.")]
    private bool TrySaveProjectArchive()
    {
        var sendArchiveCommand = engine.CommandManager.GetCommand(Evsatro.Utilities.ElreviaGuids.OriginalSaveSendArchiveCommandGuid);
        try
        {
            // The command gets an empty argument array; an exception here or while showing the
            // message is caught below, reported as a backup error, and returns false.
            sendArchiveCommand.ExecuteBatch([]);

            using (var messageForm = new ProjectUpdateMessage())
                if (messageForm.ShowDialog(frameForm) is DialogResult.No)
                    return false;

            return true;
        }
        catch (Exception)
        {
            engine.MessageService.Error(string.Format(CultureInfo.InvariantCulture, Resources.Strings.BackupProjectError));
            return false;
        }
    }
}
