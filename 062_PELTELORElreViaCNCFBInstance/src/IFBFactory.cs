/*
 * Registry of block types: it finds metadata by name, lists what is registered, gives default
 * config by name or metadata, creates a filter with a queue capacity and maps error IDs to text.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    [ReleasedInterface]
    public interface IFBFactory
    {
        IFBMetaData GetMetaData(String name);
        IFBFilter Create(Int32 iQueueCapacity, IFBConfigData values);
        IEnumerable<IFBMetaData> GetRegisteredFBs();
        IFBConfigData GetDefVals(String name);
        IFBConfigData GetDefVals(IFBMetaData md);
        string GetErrorText(int iErrID);
    }
}
