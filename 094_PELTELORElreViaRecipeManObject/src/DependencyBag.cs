/*
 * Holds the providers of the services the recipe plug-in needs. The component model's injection
 * fills them in while the bag is being constructed. APEnvironment creates the bag once, lazily,
 * and only reads these properties afterwards. Most providers are shared single instances. One is
 * optional, and one is a plain single-instance provider used for creating objects.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// Holds the providers of the services used by this plug-in.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so the properties are already set when
            // APEnvironment's Lazy returns the bag; GetType() hands over the runtime type whose
            // attributed properties get filled.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable; no work has to follow the injection here.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader> LibraryLoaderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager7> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager30> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        /// <summary>
        /// The only provider marked Optional; APEnvironment passes its value on as
        /// OnlineUIMgrOrNull, so callers there must handle null.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IOnlineUIServices> OnlineUIMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// No Shared flag and a non-shared provider type; APEnvironment.CreatePersistentVariable
        /// calls its Create.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IPersistentVariable> PersistentVariableProvider { get; private set; }
    }
}
