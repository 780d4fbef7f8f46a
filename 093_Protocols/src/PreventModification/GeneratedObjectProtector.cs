namespace Protocols.PreventModification
{
    using System.Globalization;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Service that is used by the ELREVIA core system and that verifies if a certain object cannot be modified. 
    /// </summary>
    /// <remarks>
    /// A generated object protector monitors the object manager for object add, change and remove operations.
    /// The add operation needs to be supported be the editors and the implementation of the object database.
    /// Any attempt to change or remove an object that is protected in this way should be canceled.
    /// The GeneratedObjectProtector is called by the primary implementation of the object database / object manager
    /// within the events ChangingMetaObject and RemovingMetaObject.
    /// </remarks>
    [TypeGuid("{dd963c34-221a-4c53-be42-674512e03fa2}")]
    public class GeneratedObjectProtector : IGeneratedObjectProtector
    {
        /// <inheritdoc />
        public void CheckPermissionToModify(object editor, MetaObjectCancelEventArgs args)
        {
            // If no IPreventObjectModification service is registered, every change and removal is
            // allowed.
            var preventObjectModification = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IPreventObjectModification>();

            if (preventObjectModification != null)
            {
                ModificationOption modificationOption = preventObjectModification.GetModificationOption(args.ProjectHandle, args.ObjectGuid);

                // Only the Delete flag cancels the operation, so changes are allowed even though
                // this runs for both changing and removing events.
                if (modificationOption.HasFlag(ModificationOption.Delete))
                {
                    // The stub is read only to name the object in the message, and it is assumed
                    // to exist because the object is still being modified.
                    var stub = Protocols.AP.Deps.ObjectMgr.GetMetaObjectStub(args.ProjectHandle, args.ObjectGuid);
                    args.Cancel(new PreventObjectModificationException(string.Format(CultureInfo.InvariantCulture, Protocols.Strings.PreventModification_CannotBeModified, stub.Name)));
                }
            }
        }
    }
}
