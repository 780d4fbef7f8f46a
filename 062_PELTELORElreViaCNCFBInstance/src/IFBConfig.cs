/*
 * Config data for one block: a name with parameter assignments, turned into a string by Serialize
 * or Display. IFBConfigPersistor rebuilds such objects from strings with the help of an
 * IFBFactory, and it handles whole lists.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    [ReleasedInterface]
    public interface IFBConfigData
    {
        IFBConfigData Clone();
        String GetName();
        IEnumerable<IFBParamAss> GetParams();
        string Serialize();
        string Display();
    }

    [ReleasedInterface]
    public interface IFBConfigPersistor
    {
        IFBConfigData DeSerialize(String st, IFBFactory f);
        IEnumerable<IFBConfigData> ParseList(String st, IFBFactory f);
        String SerializeList(IEnumerable<IFBConfigData> cfgs);
    }
}
