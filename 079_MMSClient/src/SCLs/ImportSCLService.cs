/*
 * Drives the import of an SCL file into an IED device. The user picks a file, which is
 * deserialized and verified, then reread as XML. The XML must hold exactly one IED, and no sibling
 * of the device may already use its name. That IED is merged into the SCD of the device's parent
 * client object, and the device is then updated from the cached SCL. The final forced SCL update
 * runs whenever verification passed, even if the single-IED or duplicate-name check stopped the
 * merge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace MMS.Client.SCLs;

[TypeGuid("{B2F1A3D4-5E6F-4A7B-8C9D-E0F1A2B3C4D5}")]
public class ImportSCLService : IImportSCLService
{
    public void Import(IMetaObjectStub iedDeviceStub)
    {
        var (validSelection, sclFilePath) =
            AP.Deps.ImportCommandHelper.ShouldImportNewConfiguration(
                Strings.SclOpenDialogFilter,
                Strings.SclOpenDialogTitle);
        if (!validSelection)
        {
            return;
        }

        var scl = AP.Deps.LoadSCL.Execute(sclFilePath);
        // Verification shows its own error message, and a null result from loading also fails
        // here, so only a fully checked SCL reaches the merge.
        if (!AP.Deps.VerifySCL.Execute(scl))
        {
            return;
        }

        // The client object is the IED device's parent, and the merge writes into it, not into the
        // device.
        var mmsClientStub = CodeObject.Stubber.ToStub(iedDeviceStub.ProjectHandle, iedDeviceStub.ParentObjectGuid);

        LoadAndUpdateInformation(mmsClientStub, iedDeviceStub, sclFilePath);

        // Forced: the SCL is rewritten even when NeedUpdate is not set.
        AP.Deps.UpdateSCL.Execute(mmsClientStub, true);
    }

    private void LoadAndUpdateInformation(IMetaObjectStub mmsClientStub, IMetaObjectStub iedDeviceStub,
        string sclFilePath)
    {
        var iedsElementPath = "/scl:SCL/scl:IED";

        var sclDocument = AP.Deps.GetSCLDocument.Execute(sclFilePath);
        var ieds = AP.Deps.SCLDocumentService.GetImportedElements(sclDocument, iedsElementPath);
        if (!IsSingleIedInSclFile(ieds, sclFilePath))
        {
            return;
        }

        // The check above passes only when there is exactly one element, so this is that IED.
        var iedImportedXelement = ieds.FirstOrDefault()!;
        // A missing name attribute gives null, which the duplicate check and the merge receive as
        // is.
        var iedImportedName = iedImportedXelement.Attribute("name")?.Value;
        if (HasIEDSameName(iedDeviceStub, iedImportedName))
        {
            return;
        }

        AP.Deps.MergeSCD.Execute(mmsClientStub, sclDocument, iedImportedXelement, iedImportedName);

        UpdateIEDInformation(iedDeviceStub, iedImportedName);
    }

    private void UpdateIEDInformation(IMetaObjectStub iedDeviceStub, string iedImportedName)
    {
        var scl = AP.Deps.SCLProvider.GetSclNodeCacheFrom(iedDeviceStub).Scl;
        // The IED is looked up by exact name in the cached SCL of the device's application; if no
        // name matches, null is passed on.
        var ied = scl.IEDs.Where(i => i.Name == iedImportedName).FirstOrDefault()!;

        AP.Deps.UpdateIED.Execute(iedDeviceStub, ied);
    }

    /// <summary>
    ///     Avoid IED duplicated
    /// </summary>
    private bool HasIEDSameName(IMetaObjectStub iedDeviceStub, string? iedName)
    {
        // Called with the IED device stub, so this resolves the IED device's parent; the IED
        // device itself is skipped, so a re-import keeps its name. The comparison ignores case.
        var mmsClientStub = CodeObject.Stubber.ToStub(iedDeviceStub.ProjectHandle, iedDeviceStub.ParentObjectGuid);
        foreach (var guid in mmsClientStub.SubObjectGuids.Where(guid => guid != iedDeviceStub.ObjectGuid))
        {
            var stub = CodeObject.Stubber.ToStub(mmsClientStub.ProjectHandle, guid);
            if (stub.Name.Equals(iedName, StringComparison.OrdinalIgnoreCase))
            {
                AP.Deps.MessageError.Show(Strings.ErrorIedDuplicateOnImport, iedName);
                return true;
            }
        }

        return false;
    }

    private bool IsSingleIedInSclFile(IList<XElement> ieds, string sclFilePath)
    {
        var sclFileName = System.IO.Path.GetFileName(sclFilePath);
        if (ieds == null || ieds.Count == 0)
        {
            AP.Deps.MessageError.Show(Strings.NoIedFoundMessage, sclFileName);
            return false;
        }

        // Zero was handled above, so reaching here means exactly one IED.
        if (ieds.Count <= 1)
        {
            return true;
        }

        AP.Deps.MessageError.Show(Strings.IedCountError, sclFileName, ieds.Count);
        return false;
    }
}
