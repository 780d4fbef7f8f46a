/*
 * Replaces the client's SCD with a file the user picks. After an optional confirmation, it loads
 * and verifies the file, then removes the old embedded SCD and the IED devices. It then embeds the
 * new file, refreshes the SCL information, and creates one IED for each entry in the file.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using MMS.Client.SCD;
using MMS.Client.Serializers;

namespace MMS.Client.SCD
{
	[TypeGuid("{30A92252-EE88-41E9-AB6E-D75F3C7E04BD}")]
	public class ImportSCDService : IImportSCDService
	{
		public void Import(IMetaObjectStub mmsClientDeviceStub)
		{
			if (!ShouldOverrideNetworkConfiguration(mmsClientDeviceStub)) return;
			(bool canceled, var filePath) = AP.Deps.ImportCommandHelper.ShouldImportNewConfiguration(Strings.ScdDialogFilter, Strings.ScdOpenDialogTitle);
			if (!canceled) return;
			var newScl = AP.Deps.LoadSCL.Execute(filePath);
			if (!AP.Deps.VerifySCL.Execute(newScl)) return;
			AP.Deps.SCDProvider.RemoveExternalFileByCache();
			AP.Deps.MMSClientService.RemoveIedDevice(mmsClientDeviceStub);
			AP.Deps.SCDExternalFileFactory.Create(mmsClientDeviceStub, filePath);
			AP.Deps.SCLProvider.UpdateSclInformationFrom(mmsClientDeviceStub);
			CreateIEDs(mmsClientDeviceStub, newScl.IEDs);
		}

		private void CreateIEDs(IMetaObjectStub mmsClientDeviceStub, IED[] ieds)
		{
			// Stops at the first IED the factory fails to create, and any IEDs already created
			// stay in place.
			foreach(var ied in ieds) 
				if(!AP.Deps.IEDFactory.TryCreate(mmsClientDeviceStub, ied))
					return;
		}

		private bool ShouldOverrideNetworkConfiguration(IMetaObjectStub mmsclientDeviceStub)
		{
			// The prompt appears only when the device already has sub-objects. A device with none
			// is overwritten without asking.
			if (mmsclientDeviceStub.SubObjectGuids.Length > 0 && AP.Deps.Engine.MessageService.Prompt(Strings.ImportSCDMessage, PELTELOR.ElreVia.Core.PromptChoice.OKCancel, PELTELOR.ElreVia.Core.PromptResult.Cancel) != PELTELOR.ElreVia.Core.PromptResult.OK)
				return false;
			return true;
		}
	}
}
