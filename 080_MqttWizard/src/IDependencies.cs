/*
 * Declares the services the wizard gets through one object: the engine, the language model
 * manager, a repository, an object manager and a sequence of MQTT wizard constraints.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using NextoSet;

namespace MqttWizard
{
    interface IDependencies
    {
        IEngine3 Engine { get; }
        ILanguageModelManager21 LanguageModelMgr { get; }
        INextoSetRepository NextoSetRepo { get; }
        IEnumerable<IMqttWizardConstraints> MqttWizardConstraints { get; }
        IObjectManager ObjectMgr { get; }
    }
}
