/*
 * Writes new Structured Text declaration and implementation texts into a named POU of a project.
 * The finder overload locates the POU stub and hands the edit to the modification guard, which
 * calls back into the editor overload. That overload writes both texts through the POU helper, and
 * a permission refusal becomes an error message instead of an exception.
 */
namespace Hadron.UpdatePrograms.Services;

using CdsObjectsHelper.Messages;
using CdsObjectsHelper.Objects;
using CdsObjectsHelper.Pous;
using CodeBase;
using CodeObject;
using CommunityToolkit.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using Protocols.PreventModification;
using PELTELOR.ElreVia.UserManagement;

internal class UpdatePouContent : IUpdatePouContent
{
    private readonly IPreventObjectModification preventObjectModification;
    private readonly IPouHelper pouHelper;
    private readonly IMessager messager;

    /// <summary>
    /// Takes its collaborators from the shared Hadron.AP.Deps holder. The other constructor accepts
    /// them directly and rejects nulls through Guard.
    /// </summary>
    public UpdatePouContent()
        : this(Hadron.AP.Deps.PreventObjectModification, Hadron.AP.Deps.PouHelper, Hadron.AP.Deps.Messager)
    {
    }

    public UpdatePouContent(
        IPreventObjectModification preventObjectModification,
        IPouHelper pouHelper,
        IMessager messager)
    {
        Guard.IsNotNull(preventObjectModification, nameof(preventObjectModification));
        Guard.IsNotNull(pouHelper, nameof(pouHelper));
        Guard.IsNotNull(messager, nameof(messager));

        this.preventObjectModification = preventObjectModification;
        this.pouHelper = pouHelper;
        this.messager = messager;
    }

    /// <summary>
    /// The POU is looked for directly under the application, then in its folders (the wizard puts
    /// the system programs in SystemPOUs). A missing POU is silently skipped. Otherwise the edit
    /// goes through the modification guard, which opens the editor and saves the object.
    /// </summary>
    public void Execute(IFinder finder, string pouName, string interfaceContent, string implementationContent)
    {
        Guard.IsNotNull(finder, nameof(finder));

        var pouStub = finder.GetPou(pouName)
            ?? finder.ApplicationStub.GetDescendants().FirstOrDefault(stub => stub.HasName<IPOUObject>(pouName));
        if (pouStub is null)
        {
            return;
        }

        // The two texts are captured by the lambda and used only when the guard supplies an
        // editor.
        this.preventObjectModification.TryModifyAndSaveObject(pouStub, (pouEditor) => this.Execute(pouEditor, interfaceContent, implementationContent));
    }

    public void Execute(IEditor pouEditor, string interfaceContent, string implementationContent)
    {
        Guard.IsNotNull(pouEditor, nameof(pouEditor));

        try
        {
            this.pouHelper.UpdateST(pouEditor, interfaceContent, implementationContent);
        }
        catch (PermissionNotGrantedException)
        {
            // The error is reported against the edited object and names it through
            // GetObjectToRead. Exceptions other than PermissionNotGrantedException are not caught
            // here and propagate to the caller.
            this.messager.Add(pouEditor.ToObjectRef(), Severity.Error, CodeBase.Strings.MetaObjectExtension_PermissionNotGrantedException, pouEditor.GetObjectToRead().Name);
        }
    }
}
