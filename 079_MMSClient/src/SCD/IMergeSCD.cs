/*
 * Contract merging an imported IED element, together with its name and source SCL document, into a
 * client stub's SCD.
 */
namespace MMS.Client.SCD
{
    using System.Xml.Linq;
    using PELTELOR.ElreVia.Core.Objects;
    using MMS.Client.SCLs;

    public interface IMergeSCD
    {
        void Execute(IMetaObjectStub mmsClientStub, ISCLDocument sclImportedDocument, XElement iedImportedXelement, string iedImportedName);
    }
}
