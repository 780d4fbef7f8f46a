/*
 * Pin cell contract that exposes the pin's negation and its set/reset settings.
 */
using System;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCPinCell : ICFCCell
    {
        bool Negated { get; }
        SetReset SetReset { get; }
        SetResetRef SetResetRef { get; }
    }
}
