/*
 * Merges an imported IED into the client's SCD. Execute finds or creates the SCD path, refreshes
 * that file from the temporary SCD, and loads it into newScd. It adds the IED, its data type
 * templates and its connected access points, and reorders the root elements. It then saves the
 * file, passes it to the configuration update, and deletes it.
 */
using System.IO;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using MMS.Client.SCLs;

namespace MMS.Client.SCD
{
    [TypeGuid("{A1B2C3D4-E5F6-7890-ABCD-EF1234567890}")]
    public class MergeSCD : IMergeSCD
    {
        /// <summary>
        /// Shared between Execute and Merge. Merge depends on Execute having loaded it first.
        /// </summary>
        private XDocument newScd;
        private string newScdPath;

        public void Execute(IMetaObjectStub mmsClientStub, ISCLDocument sclImportedDocument, XElement iedImportedXelement, string iedImportedName)
        {
            newScdPath = AP.Deps.GetOrCreateSCDPath.Execute(mmsClientStub);
            AP.Deps.SCDFactory.Create(newScdPath);
            newScd = AP.Deps.LoadSCD.Execute(newScdPath);

            Merge(sclImportedDocument, iedImportedXelement, iedImportedName);

            newScd.Save(newScdPath);
            AP.Deps.UpdateConfiguration.Execute(mmsClientStub, newScdPath);
            File.Delete(newScdPath);
        }

        private void Merge(ISCLDocument sclDocument, XElement iedXelement, string newIedName)
        {
            AP.Deps.SCLDocumentService.AddIEDs(sclDocument, iedXelement, newScd, newIedName);
            AP.Deps.SCLDocumentService.AddDataTemplateTypes(sclDocument, newScd);
            AP.Deps.SCLDocumentService.AddConnectedAPs(sclDocument, newScd, newIedName);
            AP.Deps.SCLDocumentService.ReorderRootElements(newScd);
        }
    }
}
