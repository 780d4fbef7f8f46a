/*
 * Caches one parsed SCL per application, keyed by the project handle and object guid of the
 * application found from the given stub. A cache miss rebuilds the entry by loading the external
 * SCD, taking a temporary SCD file from the SCD provider, parsing it with LoadSCL and wrapping the
 * result in an SCLNode. The temporary file is deleted afterwards.
 */
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace MMS.Client.SCLs;

[TypeGuid("{D4E5F6A7-B8C9-0D1E-F2A3-B4C5D6E7F8A9}")]
public class SCLProvider : ISCLProvider
{
    public void ClearSclCache()
    {
        sclNodesCache.Clear();
    }

    public ISCLNode GetSclNodeCacheFrom(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub referenceStub)
    {
        if (referenceStub == null!)
        {
            return null!;
        }

        var application = CodeObject.Finder.GetApplicationFrom(referenceStub);
        var objKey = new CodeObject.ObjectRef(application.ProjectHandle, application.ObjectGuid);
        if (sclNodesCache.TryGetValue(objKey, out var sclNode))
        {
            return sclNode;
        }

        // A refresh that finds no external SCD file leaves no entry, so null is returned.
        UpdateSclInformationFrom(referenceStub);
        return sclNodesCache.TryGetValue(objKey, out sclNode) ? sclNode : null!;
    }

    public void UpdateSclInformationFrom(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub referenceStub)
    {
        if (referenceStub == null!)
        {
            return;
        }

        var application = CodeObject.Finder.GetApplicationFrom(referenceStub);
        var objKey = new CodeObject.ObjectRef(application.ProjectHandle, application.ObjectGuid);
        // The old entry is dropped before loading, so when no external SCD file is found the
        // application is left uncached instead of keeping the old entry.
        sclNodesCache.Remove(objKey);
        AP.Deps.SCDProvider.LoadScdExternalFile(referenceStub);
        if (AP.Deps.SCDProvider.SCDExternalFileObject == null)
        {
            return;
        }

        UpdateSclInformation(referenceStub);
    }

    private void UpdateSclInformation(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub referenceStub)
    {
        var tempFile = AP.Deps.SCDProvider.GetTemporaryScdFile();
        OverloadSclNodeCache(referenceStub, tempFile);
        File.Delete(tempFile);
    }

    private void OverloadSclNodeCache(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub referenceStub, string tempFilePath)
    {
        // If parsing fails, LoadSCL returns null and the cached SCLNode is built from that null.
        var scl = AP.Deps.LoadSCL.Execute(tempFilePath);
        var application = CodeObject.Finder.GetApplicationFrom(referenceStub);
        var objKey = new CodeObject.ObjectRef(application.ProjectHandle, application.ObjectGuid);
        sclNodesCache[objKey] = new SCLNode(scl);
    }

    private readonly Dictionary<CodeObject.ObjectRef, ISCLNode> sclNodesCache = new();
}
