using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using CdsObjectsHelper.Editors;

namespace HartWizard
{
    /// <summary>
    /// Collects the IDE services the wizard uses, such as the constraints that can hide it.
    /// </summary>
    interface IDependencies
    {
        IEditorHelper EditorHelper { get; }
        IEngine3 Engine { get; }
        IHartWizardConstraints HartWizardConstraints { get; }
        IObjectManager ObjectMgr { get; }
    }
}
