/*
 * This hidden, transient object ties step meta data to a POU. It stores the POU and parent object
 * guids plus step and transition counts, type names and a validity flag. It answers the object
 * interfaces with fixed values: no children, no renaming, no content and no language model text.
 * Initialize binds it to its owning meta object and decides whether the stored guids are replaced.
 * The static CleanUpDict works on a name-to-guid dictionary shared by every instance. When
 * deactivated, it removes matching signature models and, if ProjectHasUsedMetaSteps finds no SFC
 * object using meta steps, the two shared meta step type models.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Reporting;
using PELTELOR.ElreVia.Core.MessageService;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.SFC.Analyzation;
using PELTELOR.ElreVia.Core.Engine;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>
    /// Provide a stabile type to reference to meta step types
    /// </summary>
    [TypeGuid("{105B6885-ECCA-4F7D-8D9C-8EB2D9A8B480}")]
    [StorageVersion("4.3.0.0")]
    public class MetaStepsType : GenericObject2, IObject, IGenericObject, IArchivable, ICloneable, IComparable, ILanguageModelProvider, IHiddenObject, ITransientObject
    {
        #region storage fields
        /// <summary>
        /// Guid of the containing POU, set by Initialize or POUGuid. Guid.Empty means not yet
        /// assigned, and Initialize treats it that way.
        /// </summary>
        [DefaultSerialization("GuidPOU"), StorageVersion("4.3.0.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Shallow)]
        private Guid _guidPOU = Guid.Empty;

        /// <summary>
        /// Guid of the meta object this type was last initialized with. Initialize compares it with
        /// the current meta object to detect a move to another parent.
        /// </summary>
        [DefaultSerialization("GuidParentObject"), StorageVersion("4.3.0.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Shallow)]
        private Guid _guidParentObject = Guid.Empty;

        /// <summary>
        /// The result-data constructor sets this to 0 whatever the result holds, and no shown code
        /// changes it afterwards.
        /// </summary>
        [SuppressMessage("CodeQuality", "IDE0052:Remove unread private members", Justification = "Cannot be removed as it is defined as storage attribute")]
        [SuppressMessage("Style", "IDE0044:Add readonly modifier", Justification = "To not apply readyonly for storage attribute")]
        [DefaultSerialization("MetaStepsType_MaxCountSteps"), StorageVersion("4.3.0.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Shallow)]
        private int _maxCountSteps = 0;

        [SuppressMessage("CodeQuality", "IDE0052:Remove unread private members", Justification = "Cannot be removed as it is defined as storage attribute")]
        [SuppressMessage("Style", "IDE0044:Add readonly modifier", Justification = "To not apply readyonly for storage attribute")]
        [DefaultSerialization("MetaStepsType_MaxCountPrevTrans"), StorageVersion("4.3.0.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Shallow)]
        private int _maxCountPrevTrans = 0;

        [SuppressMessage("CodeQuality", "IDE0052:Remove unread private members", Justification = "Cannot be removed as it is defined as storage attribute")]
        [SuppressMessage("Style", "IDE0044:Add readonly modifier", Justification = "To not apply readyonly for storage attribute")]
        [DefaultSerialization("MetaStepsType_MaxCountFollowingTrans"), StorageVersion("4.3.0.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Shallow)]
        private int _maxCountFollowingTrans = 0;

        [SuppressMessage("CodeQuality", "IDE0052:Remove unread private members", Justification = "Cannot be removed as it is defined as storage attribute")]
        [SuppressMessage("Style", "IDE0044:Add readonly modifier", Justification = "To not apply readyonly for storage attribute")]
        [DefaultSerialization("MetaStepsType_StepType"), StorageVersion("4.3.0.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stepType = string.Empty;

        [SuppressMessage("CodeQuality", "IDE0052:Remove unread private members", Justification = "Cannot be removed as it is defined as storage attribute")]
        [SuppressMessage("Style", "IDE0044:Add readonly modifier", Justification = "To not apply readyonly for storage attribute")]
        [DefaultSerialization("MetaStepsType_TransType"), StorageVersion("4.3.0.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Shallow)]
        private string _transType = string.Empty;

        /// <summary>
        /// The only stored value that the result-data constructor takes from its argument.
        /// </summary>
        [SuppressMessage("CodeQuality", "IDE0052:Remove unread private members", Justification = "Cannot be removed as it is defined as storage attribute")]
        [SuppressMessage("Style", "IDE0044:Add readonly modifier", Justification = "To not apply readyonly for storage attribute")]
        [DefaultSerialization("MetaStepsType_IsValid"), StorageVersion("4.3.0.0"), StorageIgnorable, DefaultDuplication(DuplicationMethod.Shallow)]
        private bool _isValid = false;
        #endregion

        /// <summary>
        /// Compile-time name constants visible within the assembly. Changing a spelling here
        /// changes it for every internal user.
        /// </summary>
        internal const string SFC_ELEMENT_PRE = "paPreElements";
        internal const string SFC_ELEMENT_PRE_CNT = "uiPreElements";
        internal const string SFC_ELEMENT_POST = "paPostElements";
        internal const string SFC_ELEMENT_POST_CNT = "uiPostElements";
        internal const string SFC_ELEMENT_NAME = "wsName";
        internal const string SFC_JUMP_TYPE = "SFCJump";
        internal const string SFC_JUMP_STEPTARGET = "itfStep";
        internal const string SFC_STEP_TYPE = "SFCStep";
        internal const string SFC_STEP_VAL = "pst";
        internal const string SFC_TRANS_TYPE = "SFCTransition";
        internal const string SFC_TRANS_VAL = "pbValue";
        internal const string SFC_ITF_TYPE = "ISFCElement";
        /// <summary>
        /// Not a storage field, so it is lost on load and must be set again through Initialize or
        /// MetaObject.
        /// </summary>
        private IMetaObject _metaObject;
        /// <summary>
        /// Static and keyed by name only, so every instance and every project handle shares one
        /// entry per name.
        /// </summary>
        private static Dictionary<string, Guid> StepMetaDataInUse = new Dictionary<string, Guid>();
        /// <summary>
        /// Fixed guids of the meta step type and transition language models. CleanUpDict removes
        /// both only when no project object uses meta steps.
        /// </summary>
        private static Guid s_metaStepTypeGuid = new Guid("{2CE8213D-1318-405A-9664-A8E026F1874B}");
        private static Guid s_metaStepTransitionGuid = new Guid("{7092E86C-133E-458F-9E7D-3D118861C5D8}");

        /// <summary>
        /// Default constructor
        /// </summary>
        public MetaStepsType()
        {
        }

        internal MetaStepsType(SFCStepMetaDataResult resultData)
        {
            // Only validity is taken from the analysis result; counts and type names are reset to
            // their defaults.
            _isValid = resultData.IsValid;
            _maxCountSteps = 0;
            _maxCountPrevTrans = 0;
            _maxCountFollowingTrans = 0;
            _stepType = string.Empty;
            _transType = string.Empty;
        }

        /// <summary>
        /// Set non storable data
        /// </summary>
        /// <param name="mo">Parent pou</param>
        public void Initialize(Guid guidPOU, IMetaObject mo)
        {
            // The check comes before any assignment, so a null argument leaves the object
            // unchanged.
            if (mo is null)
            {
                throw new ArgumentNullException(nameof(mo));
            }

            _metaObject = mo;

            // Guids are replaced only on first initialization or on a new parent. For example,
            // stored POU A with parent P, then Initialize(B, meta object P) keeps A; Initialize(B,
            // meta object Q) stores B and Q.
            if (_guidPOU == Guid.Empty || _guidParentObject != _metaObject.ObjectGuid)
            {
                _guidPOU = guidPOU;
                _guidParentObject = _metaObject.ObjectGuid;
            }
        }

        /// <summary>
        /// Meta object to which this type is subordinated
        /// </summary>
        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set { _metaObject = value; }
        }

        /// <summary>
        /// No namespace is supported
        /// </summary>
        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        /// <summary>
        /// It is not possible to rename this object
        /// </summary>
        public bool CanRename
        {
            get { return false; }
        }

        /// <summary>
        /// No embedded object are supported
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return Array.Empty<IEmbeddedObject>(); }
        }

        /// <summary>
        /// No unique Ids needed
        /// </summary>
        public IUniqueIdGenerator UniqueIdGenerator
        {
            // Returns null because this object creates no unique ids.
            get { return null; }
        }

        /// <summary>
        /// No child object of MetaStepType allowed
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        /// <summary>
        /// Any parent object is accepted
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return true;
        }

        /// <summary>
        /// No name check needed
        /// </summary>
        public bool CheckName(string stName)
        {
            return true;
        }

        /// <summary>
        /// No child check need
        /// </summary>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            // -1 is returned for every relationship without inspecting the arguments.
            return -1;
        }

        /// <summary>
        /// Content string for find and replace
        /// </summary>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return string.Empty;
        }

        /// <summary>
        /// Internal language model to implict bind to pou for find all references.
        /// </summary>
        public string GetLanguageModel()
        {
            // Returns null, so no language model text is supplied for this object.
            return null;
        }

        /// <summary>
        /// Builds the type name from a parent name, for example "MySfc" gives
        /// "STEPMETADATA_FOR_MySfc". Because string concatenation treats null as empty, a null
        /// parent name yields the prefix alone.
        /// </summary>
        internal static string GetPrefixedName(string parentName)
        {
            return TYPE_NAME_PREFIX + parentName;
        }

        internal const string TYPE_NAME_PREFIX = "STEPMETADATA_FOR_";

        /// <summary>
        /// Removes language model entries tied to ownName under the given project handle. The first
        /// step runs on every call. The deactivated steps run only when the caller passes true.
        /// </summary>
        internal static void CleanUpDict(int handle, string ownName, bool deactivated)
        {
            // first handle renaming case
            if (StepMetaDataInUse.TryGetValue(ownName, out var stepMetaDataGuid))
            {
                // The model is removed before the dictionary entry, so its guid is still known
                // when the removal happens.
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(handle, stepMetaDataGuid);
                StepMetaDataInUse.Remove(ownName);
            }

            // last one with it out, so remove all language model relevant for sfc quick actions
            if (deactivated)
            {
                // first remove all implicit types for all sig objects of current POU
                foreach (var sigs in APEnvironment.LanguageModelMgr.PrecompileContexts.Select(x => x.AllSignatures))
                {
                    // Every signature in every precompile context is checked, and each one whose
                    // OrgName equals ownName loses its model.
                    foreach (var sig in sigs)
                    {
                        if (sig.OrgName == ownName)
                        {
                            APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(handle, sig.ObjectGuid);
                        }
                    }
                }

                // second check whether the saved project is using metasteps, otherwise remove special transition and steptypes too
                if (!ProjectHasUsedMetaSteps(handle))
                {
                    // Reached only after the project scan finds no object with the MetaSteps flag
                    // in use.
                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(handle, s_metaStepTransitionGuid);
                    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(handle, s_metaStepTypeGuid);
                }
            }
        }

        /// <summary>
        /// Scans every object under the handle and returns true at the first SFC implementation
        /// whose MetaSteps flag has Use set. Any exception during the scan gives false.
        /// </summary>
        private static bool ProjectHasUsedMetaSteps(int handle)
        {
            var guids = APEnvironment.ObjectMgr.GetAllObjects(handle);
            try
            {
                foreach (var guid in guids)
                {
                    var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, guid);
                    // Only objects with an embedded type assignable to ISFCImplementationObject
                    // are examined further.
                    if (mos.EmbeddedObjectTypes.FirstOrDefault(p => typeof(ISFCImplementationObject).IsAssignableFrom(p)) != null)
                    {
                        // An object without an SFCProperty is skipped rather than counted.
                        var sfcProp = mos.GetProperty(SFCProperty.Guid) as SFCProperty;
                        if (sfcProp != null)
                        {
                            ISFCPropertyFlagData flag = sfcProp.GetFlagData(Flags.MetaSteps);
                            if (flag.Use)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch
            {
                // ignore
                return false;
            }
            // The loop ended without a match, including the case of an empty object list.
            return false;
        }

        /// <summary>
        /// Gets or sets the Pou which contains this meta objec
        /// </summary>
        public Guid POUGuid
        {
            get
            {
                return _guidPOU;
            }
            set
            {
                _guidPOU = value;
            }
        }

        /// <summary>
        /// Returns an empty text for any position because the object has no content.
        /// </summary>
        public string GetPositionText(long nPosition)
        {
            return string.Empty;
        }

        /// <summary>
        /// Does nothing on rename; CanRename is false for this object.
        /// </summary>
        public void HandleRenamed()
        {
        }
    }
}
