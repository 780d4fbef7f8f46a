/*
 * Counts the elements of a given language type within an application and a scope, both identified
 * by guids.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using NetExtensions.Blocking;

namespace DeviceBinding.Mappings.Services
{
    public interface ICountElementsOfType
    {
        int Execute(Guid applicationGuid, Guid scopeGuid, IType type);
    }
}
