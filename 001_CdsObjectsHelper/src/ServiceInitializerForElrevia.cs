/*
 * Exposes core ELREVIA engine objects through the dependency-injection builder. The primary
 * project and its project structure are transient, so each resolution reads them again. The
 * remaining engine interfaces are singletons that forward AP.Deps objects. GetProjectStructure
 * resolves the project and object manager from the container and returns null when there is no
 * project.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;

using CommunityToolkit.Diagnostics;

using DependencyInjection;
using PELTELOR.ElreVia.Core.Engine;

namespace CdsObjectsHelper
{
    [TypeGuid("{142C9371-1E4A-455B-A6D0-B7A9D1A6D17B}")]
    class ServiceInitializerForElrevia : IServiceInitializer
    {
        public void Initialize(IServiceBuilder builder)
        {
            builder.TransientServices
                .Add(_ => AP.Deps.Engine.Projects.PrimaryProject)
                .Add(GetProjectStructure);

            // Each ELREVIA interface is registered separately so consumers can ask for the exact
            // interface they need.
            builder.SingletonServices
                .Add<IObjectManager>(_ => AP.Deps.ObjectMgr)
                .Add<IObjectManager8>(_ => AP.Deps.ObjectMgr)
                .Add<IEngine3>(_ => AP.Deps.Engine)
                .Add<IWinFormWrapper>(_ => AP.Deps.FrameForm)
                .Add<ICommandManager2>(_ => (ICommandManager2)AP.Deps.Engine.CommandManager)
                .Add<IOnlineManager8>(_ => AP.Deps.OnlineMgr)
                .Add<IFrame>(_ => AP.Deps.Engine.Frame);
        }

        internal IProjectStructure GetProjectStructure(IServiceRepository service)
        {
            Guard.IsNotNull(service, nameof(service));

            var objectManager = service.GetService<IObjectManager8>();
            var project = service.GetService<IProject>();

            // A null project yields a null structure, so consumers of IProjectStructure must
            // handle null.
            return project is null
                ? null
                : objectManager.GetProjectStructure(project.Handle);
        }
    }
}
