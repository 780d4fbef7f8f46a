/*
 * Exports the client's SCD to a file the user picks. If the SCL needs an update, the user must
 * confirm first. The export then refreshes the SCL data, checks that an embedded SCD file exists,
 * and writes a freshly loaded copy of the temporary SCD to the chosen path.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using MMS.Client.SCD;

namespace MMS.Client.SCD
{
	[TypeGuid("{DECE12F3-7263-4BEE-851D-A4BA808E6038}")]
	public class ExportSCDService : IExportSCDService
	{
		public void Export(IMetaObjectStub mmsClientStub)
		{
			// Choosing Cancel, which is also the prompt's default result, skips the export
			// entirely. Only OK continues.
			if (AP.Deps.UpdateSCL.NeedUpdate)
			{
				if (AP.Deps.Engine.MessageService.Prompt(Strings.Iec61850CodeGenErrorMessage, PELTELOR.ElreVia.Core.PromptChoice.OKCancel, PELTELOR.ElreVia.Core.PromptResult.Cancel) == PELTELOR.ElreVia.Core.PromptResult.OK)
				{
					ExportSCD(mmsClientStub);
				}
			}
			else
			{
				ExportSCD(mmsClientStub);
			}
		}

		private void ExportSCD(IMetaObjectStub mmsClientStub)
		{
			AP.Deps.UpdateSCL.Execute(mmsClientStub, false);
			AP.Deps.SCLProvider.UpdateSclInformationFrom(mmsClientStub);
			// With no embedded SCD object there is nothing to export, so the user sees an error
			// and no save dialog opens.
			if (AP.Deps.SCDProvider.SCDExternalFileObject == null)
			{
				AP.Deps.Engine.MessageService.Error(Strings.scdFileMissingMessage);
				return;
			}
			var scdFileTempPath = AP.Deps.SCDProvider.GetTemporaryScdFile();
			SaveSCDFile(scdFileTempPath);
		}

        private void SaveSCDFile(string scdFileTempPath)
		{
			using (SaveFileDialog saveFileDialog = new())
			{
				saveFileDialog.Filter = Strings.ScdDialogFilter;
				saveFileDialog.Title = Strings.ScdSaveDialogTitle;
				saveFileDialog.DefaultExt = "scd";
				saveFileDialog.AddExtension = true;
				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					AP.Deps.SCDFactory.Create(scdFileTempPath);
					AP.Deps.LoadSCD.Execute(scdFileTempPath).Save(saveFileDialog.FileName);
				}
			}
		}
	}
}
