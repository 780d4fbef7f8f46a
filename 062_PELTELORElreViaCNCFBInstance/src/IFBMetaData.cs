/*
 * IFBMetaData describes one block type: its name, description and parameters, each parameter with
 * a default value and an IParamType, and it can create a filter from config data. IFBParamAss
 * pairs a parameter name with a settable value.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    [ReleasedInterface]
    public interface IFBMetaData
    {
        String GetName();
        String GetDescription();
        IEnumerable<IFBParam> GetParameters();
        IFBFilter Create(Int32 iQueueCapacity, IFBConfigData cfg);
    }

    [ReleasedInterface]
    public interface IFBParam
    {
        String GetName();
        String GetDescription();
        IParamValue GetDefaultValue();
        IParamType GetParamType();
    }

    [ReleasedInterface]
    public interface IFBParamAss
    {
        String Name { get; }
        IParamValue Val { get; set; }
    }
}
