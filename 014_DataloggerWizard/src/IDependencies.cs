/*
 * Groups the engine, the language model manager, the NextoSet repository and the object manager
 * behind one internal interface, each exposed through a getter only.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

using NextoSet;

namespace DataloggerWizard {
    internal interface IDependencies {
        IEngine3 Engine { get; }

        ILanguageModelManager21 LanguageModelMgr { get; }

        INextoSetRepository NextoSetRepo { get; }

        IObjectManager ObjectMgr { get; }
    }
}
