/*
 * Prepared values of one object, keyed by parameter id, each added with its element id so an
 * element's parameters can be listed.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface IPendingPreparedParameters
    {
    void AddValue(long parameterId, object value, long elementId);
    void ClearParameter(long parameterId);
    IEnumerable<long> GetParameters(long elementId);
    IDictionary<long, object> ParameterIdToValue { get; }
    bool PreparedValuesPending { get; }
    }
}
