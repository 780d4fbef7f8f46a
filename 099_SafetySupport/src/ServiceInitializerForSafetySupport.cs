/*
 * Registers the imported-objects manager for dependency injection, so code resolving
 * IObjectsImportedManager gets the instance exposed by AP.Deps.
 */
namespace SafetySupport
{
    using DependencyInjection;

    #region Service initializer

    /// <summary>
    /// Implements <see cref="IServiceInitializer"/>
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{38E4FB14-8684-4789-BBF4-CF8716ABB9FB}")]
    internal class ServiceInitializerForSafetySupport : IServiceInitializer
    {
        #region IServiceInitializer Members

        public void Initialize(IServiceBuilder builder)
        {
            // The factory ignores its argument and reads AP.Deps.ObjectsImportedManager when it
            // runs.
            builder.SingletonServices.Add<IObjectsImportedManager>(_ => AP.Deps.ObjectsImportedManager);
        }

        #endregion
    }

    #endregion
}
