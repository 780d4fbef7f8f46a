/*
 * Holds a named definition (identifier, id, parent category, factory GUID) whose display text
 * comes from a localizer chosen by the factory GUID. The instance is filled in two phases.
 * ParentCategory, Id, Identifier and Description can be set only while the read-only flag
 * inherited from ReadOnlyAttribute is clear, and every getter throws until a non-empty factory is
 * set. Assigning a non-empty Factory sets that flag, so callers must set the other values first
 * and the factory last. Subclasses supply StringIdPrefix, which starts each localization key.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia
{
    namespace SFCObject
    {
        [TypeGuid("{9A75F526-C78D-498d-8FED-1514FA2DA986}")]
        [StorageVersion("3.3.0.0")]
        public abstract class AbstractAttribute : ReadOnlyAttribute
        {
            [DefaultDuplication(DuplicationMethod.Reference)]
            [DefaultSerialization("Description")]
            [StorageVersion("3.3.0.0")]
            protected string _description = string.Empty;
            /// <summary>
            /// Guid.Empty means no factory: CheckFactory then rejects every read, and the Factory
            /// setter uses the same test to decide the read-only flag.
            /// </summary>
            [DefaultDuplication(DuplicationMethod.Reference)]
            [DefaultSerialization("Factory")]
            [StorageVersion("3.3.0.0")]
            protected Guid _factory;
            [DefaultDuplication(DuplicationMethod.Reference)]
            [DefaultSerialization("Id")]
            [StorageVersion("3.3.0.0")]
            protected Guid _id;
            [DefaultDuplication(DuplicationMethod.Reference)]
            [DefaultSerialization("Identifier")]
            [StorageVersion("3.3.0.0")]
            protected string _identifier;
            [DefaultDuplication(DuplicationMethod.Reference)]
            [DefaultSerialization("Parent")]
            [StorageVersion("3.3.0.0")]
            protected Guid _parent;

            #region ISFCAttribute Members

            public Guid Factory
            {
                // Reading the factory on an instance that has none throws rather than returning
                // Guid.Empty.
                get
                {
                    CheckFactory();
                    return _factory;
                }
                // A non-empty value locks the instance and Guid.Empty unlocks it, so setting Id
                // after Factory throws unless Factory is first reset to Guid.Empty.
                set
                {
                    _factory = value;

                    _bReadOnlyInst = _factory != Guid.Empty;
                }

            }

            public Guid ParentCategory
            {
                get
                {
                    CheckFactory();
                    return _parent;
                }
                set
                {
                    CheckReadOnly();

                    _parent = value;
                }

            }

            public Guid Id
            {
                get
                {
                    CheckFactory();
                    return _id;
                }
                set
                {
                    CheckReadOnly();

                    _id = value;
                }

            }

            public string Identifier
            {
                get
                {
                    CheckFactory();
                    return _identifier;
                }
                set
                {
                    CheckReadOnly();

                    _identifier = value;
                }

            }

            /// <summary>
            /// Looks up the title through the factory's localizer and falls back to the raw
            /// Identifier when there is no localizer or the lookup yields null or an empty string.
            /// </summary>
            public string Title
            {
                get
                {
                    CheckFactory();
                    if (_factory != Guid.Empty)
                    {
                        ISFCLocalizer loc = LocalizerManager.Singleton.GetLocalizer(_factory);
                        if (loc != null)
                        {
                            // For a prefix P and identifier Foo the key is "P_Foo_" followed by
                            // TOKEN_TITLE.
                            string stID = StringIdPrefix + "_" + Identifier + "_" + SFCAttributeFactory.TOKEN_TITLE;
                            string stResult = loc.GetLocalizedString(stID);

                            if (stResult != null && stResult != String.Empty)
                                return stResult;
                        }
                    }
                    return Identifier;
                }
                set
                {
                    // Title is always computed, so any assignment throws, even before a factory is
                    // set.
                    throw new InvalidOperationException("Title can not be set but is derived from the Identifier");
                }

            }

            /// <summary>
            /// Resolved like Title but with TOKEN_DESCRIPTION; when no localized text is found it
            /// returns Identifier, not the stored _description.
            /// </summary>
            public string Description
            {
                get
                {
                    CheckFactory();
                    if (_factory != Guid.Empty)
                    {
                        ISFCLocalizer loc = LocalizerManager.Singleton.GetLocalizer(_factory);
                        if (loc != null)
                        {
                            string stID = StringIdPrefix + "_" + Identifier + "_" + SFCAttributeFactory.TOKEN_DESCRIPTION;
                            string stResult = loc.GetLocalizedString(stID);

                            if (stResult != null && stResult != String.Empty)
                                return stResult;
                        }
                    }
                    return Identifier;
                }
                set
                {
                    CheckReadOnly();

                    _description = value;
                }

            }

            #endregion

            protected void CheckFactory()
            {
                if (_factory == Guid.Empty)
                {
                    throw new InvalidOperationException("No factory set yet!");
                }
            }

            /// <summary>
            /// First segment of every localization key, so a category and an attribute description
            /// with the same Identifier get different keys.
            /// </summary>
            public abstract string StringIdPrefix { get; }
        }
    }
}
