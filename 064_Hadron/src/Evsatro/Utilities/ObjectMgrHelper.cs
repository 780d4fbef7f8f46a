namespace Evsatro.Utilities
{
    using System;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase.Extensions;

    /// <summary>
    /// Finds objects of a project through the host's object manager.
    /// </summary>
    public static class ObjectMgrHelper
    {
        /// <summary>
        /// Gets the first object of the project of type T that matches the predicate (any, when it
        /// is null); null when there is none.
        /// </summary>
        public static T FindObject<T>(int projectHandle, Func<T, bool> predicate = null) where T : class, IObject
        {
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            return objectManager.GetAllObjects<T>(projectHandle).FirstOrDefault(obj => predicate == null || predicate(obj));
        }
    }
}
