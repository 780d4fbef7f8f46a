/*
 * Editor contract that exposes the CFC implementation object being edited.
 */
using System;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCEditor : IEditor
    {
        ICFCImplementationObject ImplementationObject { get; }
    }
}
