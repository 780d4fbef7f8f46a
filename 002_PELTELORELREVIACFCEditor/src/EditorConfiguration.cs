using System.Drawing.Imaging;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    ///  Extension component for configuration options of cfc editor
    /// changes have to by stored in newly created EditorConfiguration2
    /// </summary>
    [StorageVersion("4.1.0.0"), TypeGuid("{4F1E43E3-0667-4421-AD70-D7ADF37C167A}")]
    public class EditorConfiguration : GenericObject2, ICFCEditorConfiguration
    {
        /// <summary>
        /// Stored as "HideNamespaces" with a default of false, so data saved without this field
        /// loads as false.
        /// </summary>
        [StorageVersion("4.1.0.0"), DefaultSerialization("HideNamespaces"), DefaultDuplication(DuplicationMethod.Shallow), StorageDefaultValue(false)]
        private bool _hideNamespaces;

        /// <summary>
        /// Must stay equal to the StorageDefaultValue on _hideNamespaces, or new and loaded objects
        /// would differ.
        /// </summary>
        internal static bool DefaultHideNamespaces { get { return false; } }

        /// <summary>
        /// standard ctor
        /// </summary>
        public EditorConfiguration()
            : base()
        {
        }

        /// <summary>
        /// Set or get value of namespace visibilty in Variables of Items in editor
        /// </summary>
        public bool HideNamespaces { get { return _hideNamespaces; } set { _hideNamespaces = value; } }
    }
}
