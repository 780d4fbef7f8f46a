/*
 * Gives static, obsolete access to the IObjectsImportedManager system instance. Each read of the
 * property asks the component manager's instance factory for the instance, so it always reflects
 * the current registration.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace SafetySupport
{
    public static class Plugin
    {
        /// <summary>
        /// Any use of this class raises a compiler warning that points to dependency injection
        /// instead.
        /// </summary>
        [Obsolete("This approach is obsolete. Use the ELREVIA dependency injection pattern by including `IObjectsImportedManager` in the `IDependencies` interfaces.")]
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "TODO: Fix and remove this when possible.")]
        public static class AP
        {
            public static IObjectsImportedManager ObjectsImported
            {
                get
                {
                    // Availability is checked first, so that when no instance is registered the
                    // property returns null instead of requesting a missing instance.
                    if (ComponentManager.Singleton.InstanceFactory.IsSystemInstanceAvailable<IObjectsImportedManager>())
                    {
                        return ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IObjectsImportedManager>();
                    }

                    // Callers must handle null here, because no manager is registered.
                    return null;
                }
            }
        }
    }
}
