/*
 * Describes an SFC attribute with four serialized display flags on top of AbstractAttribute, and
 * keys its localized texts with SFCAttributeFactory.TOKEN_ATTRIBUTE. Each flag follows the base
 * rules. Its getter throws until a factory is set. Its setter throws once the instance is locked
 * by a non-empty factory, cloning or deserializing.
 */
using PELTELOR.ElreVia.ProjectInfoObject;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia
{
    namespace SFCObject
    {
        [TypeGuid("{D851789D-AF2C-4990-9D48-A7BDC9181773}")]
        [StorageVersion("3.3.0.0")]
        public class SFCAttributeDescription : AbstractAttribute, ISFCAttributeDescription3
        {
            /// <summary>
            /// Defaults to true; the other three flags default to false.
            /// </summary>
            [DefaultDuplication(DuplicationMethod.Reference)]
            [DefaultSerialization("EditorVisibility")]
            [StorageVersion("3.3.0.0")]
            protected bool _bEditorVisibility = true;
            [DefaultDuplication(DuplicationMethod.Reference)]
            [DefaultSerialization("Hidden")]
            [StorageVersion("3.3.0.0")]
            protected bool _bHidden;
            [DefaultDuplication(DuplicationMethod.Reference)]
            [DefaultSerialization("MultiLineEdit")]
            [StorageVersion("3.3.0.0")]
            protected bool _bMultiLineEdit;
            /// <summary>
            /// A stored property of the described attribute, separate from the instance lock
            /// _bReadOnlyInst; setting it to true does not block any setter here.
            /// </summary>
            [DefaultDuplication(DuplicationMethod.Reference)]
            [DefaultSerialization("ReadOnly")]
            [StorageVersion("3.3.0.0")]
            protected bool _bReadOnly;

            #region ISFCAttributeDescription Members

            public override string StringIdPrefix
            {
                get { return SFCAttributeFactory.TOKEN_ATTRIBUTE; }
            }

            public bool ReadOnly
            {
                get
                {
                    CheckFactory();
                    return _bReadOnly;
                }
                set
                {
                    CheckReadOnly();

                    _bReadOnly = value;
                }

            }

            public bool Hidden
            {
                get
                {
                    CheckFactory();
                    return _bHidden;
                }
                set
                {
                    CheckReadOnly();

                    _bHidden = value;
                }

            }

            /// <summary>
            /// Backed by _bEditorVisibility, which is serialized under "EditorVisibility" rather
            /// than the property's name.
            /// </summary>
            public bool EditorVisibilityHint
            {
                get
                {
                    CheckFactory();
                    return _bEditorVisibility;
                }
                set
                {
                    CheckReadOnly();

                    _bEditorVisibility = value;
                }

            }

            public bool MultiLineEdit
            {
                get
                {
                    CheckFactory();
                    return _bMultiLineEdit;
                }
                set
                {
                    CheckReadOnly();

                    _bMultiLineEdit = value;
                }

            }

            #endregion
        }
    }
}
