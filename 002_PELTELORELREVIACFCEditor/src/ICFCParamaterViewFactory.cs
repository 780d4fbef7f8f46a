/*
 * Factory for parameter views that tells, by host type, whether it applies.
 */
using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCParamaterViewFactory
    {
        bool AccecptsObject(Type hostType);
        ICFCParameterView Create();
    }
}
