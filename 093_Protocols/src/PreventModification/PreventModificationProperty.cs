/*
 * Persistent object property holding one modification option: the serialization attributes store
 * it in the integer field under the name Option, and the public property casts between that
 * integer and the enum.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace Protocols.PreventModification
{
  [TypeGuid("{b684df7b-2731-47e3-8f85-3530759ec80d}")]
  [StorageVersion("2.07.300.00")]
  public class PreventModificationProperty : GenericObject2, IPreventModificationProperty
  {
    [StorageVersion("2.07.300.00")]
    [DefaultSerialization("Option")]
    [DefaultDuplication(DuplicationMethod.Deep)]
    private int _option;

    public PreventModificationProperty()
    {
      // Do not cange this: The default constructure must be available
    }

    public PreventModificationProperty(ModificationOption option)
    {
      ModificationOption = option;
    }

    /// <summary>
    /// A null argument throws when its option is read.
    /// </summary>
    public PreventModificationProperty(PreventModificationProperty modificationProperty)
    {
      ModificationOption = modificationProperty.ModificationOption;
    }

    public ModificationOption ModificationOption
    {
      get => (ModificationOption)_option;
      private set => _option = (int)value;
    }
  }
}
