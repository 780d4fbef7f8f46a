/*
 * Presenter for the parameters of one object in one project handle, holding prepared values by id
 * that can be cleared or saved.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCParameterPresenter
    {
        bool CanSavePreparedParameters { get; }
        void ClearPreparedParameters();
        Guid ObjectGuid { get; }
        IDictionary<long, object> PreparedParameters { get; }
        int ProjectHandle { get; }
        void SavePreparedParameters();
    }
}
