/*
 * Hides a project object when it is the global variable list for routed connection marks. The
 * object overload delegates to RoutedConnectionMarkHandler, and the handle-plus-GUID overload
 * looks up the meta object stub and reuses the stub check.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.CFCEditor
{
    [TypeGuid("{194B65EA-F64B-4F01-B107-1082D6FAA002}")]
    public class ConnectionMarkGvlHiddenObjectAdorner : IHiddenObjectAdorner
    {
        public bool ShouldBeHidden(IObject obj)
        {
            return RoutedConnectionMarkHandler.ObjectIsGlobalConnectionMarkVariableList(obj);
        }

        public bool ShouldBeHidden(IMetaObjectStub mos)
        {
            Debug.Assert(mos != null);
            // Both tests must pass, so an object with the same name but a type not assignable to
            // IGVLObject4 stays visible.
            if (typeof(IGVLObject4).IsAssignableFrom(mos.ObjectType) &&
                mos.Name == Common.ST_ROUTED_CONNECTIONMARK_GVL)
            {
                return true;
            }
            return false;
        }

        public bool ShouldBeHidden(int projectHandle, Guid objectGuid)
        {
            // The looked-up stub is passed on unchecked.
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);

            return ShouldBeHidden(mos);
        }
    }
}
