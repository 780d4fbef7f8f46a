using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using NextoSet;

namespace MqttWizard
{
    /// <summary>
    /// Collects the IDE services the wizard uses, such as the constraints that can disable it.
    /// </summary>
    interface IDependencies
    {
        IEngine3 Engine { get; }
        ILanguageModelManager21 LanguageModelMgr { get; }
        INextoSetRepository NextoSetRepo { get; }
        IEnumerable<IMqttWizardConstraints> MqttWizardConstraints { get; }
        IObjectManager ObjectMgr { get; }
    }
}
