/*
 * Holds a redundancy configuration (redundant and non-redundant memory areas, default variants of
 * both, settings and custom objects) and turns it into generated IEC source. GetLanguageModel
 * reads these lists, the project tree and the application's precompile results, and writes an XML
 * language model. That model holds a registration function, a global variable list and an init
 * callback, with code variants chosen by compiler version. The Register and Unregister methods
 * maintain the area lists, taking ids from two running counters. The non-redundant members also
 * write or clear subsequent flags on the referenced objects through RedundancyObjectHelper unless
 * WriteSubsequentFlagOnlyBeforeCompile is set. Those flag writes and all project lookups read
 * MetaObject's project handle and GUIDs, so MetaObject must be assigned before they run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Storage object whose persisted fields each carry a serialization key, a storage version and
    /// a duplication rule. On duplication, the area lists and settings are marked for cloning,
    /// while strings, arrays, flags and counters are marked for reference duplication.
    /// </summary>
    [TypeGuid("{756037C5-9627-47c1-8A26-39D1543FA569}")]
    [StorageVersion("3.4.0.0")]
    public class RedundancyObject : GenericObject2, IRedundancyObject5, IRedundancyObject4, IRedundancyObject3, IRedundancyObject2, IRedundancyObject
    {
        #region Fields
        /// <summary>
        /// Link to the project-side meta object; it has no serialization attribute.
        /// GetLanguageModel throws without it, and every flag write and tree lookup reads its
        /// ProjectHandle, ObjectGuid or ParentObjectGuid.
        /// </summary>
        private IMetaObject _metaObject;

        /// <summary>
        /// Compared in GetLanguageModel against REDUNDANCYLIB_LIBRARY_PLACEHOLDER to pick the
        /// generated namespace. The default, REDUNDANCY_LIBRARY_PLACEHOLDER, is a different
        /// constant, so a fresh object generates code for REDUNDANCY_LIBRARY_NAMESPACE.
        /// </summary>
        [DefaultSerialization("LibraryName")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private string _stLibraryName = RedundancyObjectHelper.REDUNDANCY_LIBRARY_PLACEHOLDER;

        /// <summary>
        /// GetLanguageModel reads the Profibus flag from these settings without a null check, so
        /// this field must hold a value by then. The constructor that takes settings replaces this
        /// default instance.
        /// </summary>
        [DefaultSerialization("RedundancySettings")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private IRedundancySettings _settings = new RedundancySettings();

        /// <summary>
        /// Only stored and returned through DeviceObjectGuid; GetLanguageModel finds its device
        /// through GetTopLevelDevice instead.
        /// </summary>
        [DefaultSerialization("DeviceObjectGuid")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private Guid _guidDevice = Guid.Empty;

        [DefaultSerialization("RegisteredAreas")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private List<IRegisteredArea> _areas = new List<IRegisteredArea>();

        /// <summary>
        /// Default redundant areas, each an address expression (Start) plus a byte Size, possibly
        /// marked FromDevDesc. They are emitted first in the registration body, and their ids come
        /// from the same counter as _redundantAreas.
        /// </summary>
        [DefaultSerialization("DefaultRedundantAreas")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private List<IRedundantArea> _defaultRedundantAreas = new List<IRedundantArea>();

        /// <summary>
        /// Default non-redundant areas are identified by Name and ObjectType and may have an empty
        /// ObjectGuid. In that case, flag writes resolve the object by name through GetObject.
        /// GetLanguageModel does not read this list.
        /// </summary>
        [DefaultSerialization("DefaultNonRedundantAreas")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private List<INonRedundantArea> _defaultNonRedundantAreas = new List<INonRedundantArea>();

        /// <summary>
        /// User redundant areas, deduplicated by Start and Size and emitted after the default ones.
        /// </summary>
        [DefaultSerialization("RedundantAreas")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private List<IRedundantArea> _redundantAreas = new List<IRedundantArea>();

        /// <summary>
        /// User non-redundant areas, deduplicated by ObjectGuid. Like the default list, they only
        /// drive subsequent flags and are not read by GetLanguageModel.
        /// </summary>
        [DefaultSerialization("NonRedundantAreas")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private List<INonRedundantArea> _nonRedundantAreas = new List<INonRedundantArea>();

        /// <summary>
        /// Object GUIDs, of GVLs or POUs, whose variables GetLanguageModel registers as one range
        /// per object. The list order becomes the order of the generated calls, and GUIDs of
        /// objects that no longer exist are skipped there.
        /// </summary>
        [DefaultSerialization("OrderedRegisteredAreas")]
        [StorageVersion("3.4.4.20")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private List<Guid> _orderedRegisteredAreas = new List<Guid>();

        /// <summary>
        /// Stored and returned through ConfigGuid only; nothing else in this class reads it.
        /// </summary>
        [DefaultSerialization("ConfigGuid")]
        [StorageVersion("3.4.4.20")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private Guid _configGuid = Guid.Empty;

        /// <summary>
        /// This field and the next three only back the IGenericObject properties; no other member
        /// here reads them.
        /// </summary>
        [DefaultSerialization("AllowedPages")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private string[] _allowedPages;

        [DefaultSerialization("AllowedSettingsTabs")]
        [StorageVersion("3.5.3.40")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private string[] _allowedSettingsTabs;

        [DefaultSerialization("LocatedReadonly")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private bool _bLocatedReadonly;

        [DefaultSerialization("LocatedHidden")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private bool _bLocatedHidden;

        /// <summary>
        /// Id counter shared by both redundant lists. It is pre-incremented, so the first id is 1.
        /// It is never decremented, so removing an area does not free its id for reuse.
        /// </summary>
        [DefaultSerialization("MaximumIdRedundantAreas")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private long _nMaximumIdRedundantAreas = 0;

        /// <summary>
        /// Id counter for both non-redundant lists, with the same pre-increment, never-reused rule
        /// as the redundant counter.
        /// </summary>
        [DefaultSerialization("MaximumIdNonRedundantAreas")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private long _nMaximumIdNonRedundantAreas = 0;

        /// <summary>
        /// When true, every setter and Register/Unregister method here skips WriteSubsequentFlag.
        /// Changing it later does not go back and write or clear flags for areas that are already
        /// registered.
        /// </summary>
        [DefaultSerialization("WriteSubsequentFlagOnlyBeforeCompile")]
        [StorageVersion("3.4.4.31")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private  bool _bWriteSubsequentFlagOnlyBeforeCompile = false;

        /// <summary>
        /// Keyed store behind Set/Get/RemoveCustomObject and CustomObjects; SetCustomObject
        /// recreates it if it is null.
        /// </summary>
        [DefaultSerialization("CustomObjects")]
        [StorageVersion("3.5.4.0")]
        [StorageDefaultValueEmptyCollection()]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private LDictionary<string, object> _customObjects = new LDictionary<string, object>();

        /// <summary>
        /// Plain stored flag; nothing in this class acts on it.
        /// </summary>
        [DefaultSerialization("DisablePointerChecks")]
        [StorageVersion("3.5.5.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private bool _bDisablePointerChecks = false;
        #endregion

        /// <summary>
        /// Both constructors set this from RedundancyObjectHelper.Helper.
        /// </summary>
        private RedundancyObjectHelper _helper;
		/// <summary>
		/// Leaves every field at its initializer, so a new object has empty area lists, default
		/// settings and zeroed id counters.
		/// </summary>
		public RedundancyObject()
        {
            _helper = RedundancyObjectHelper.Helper;
		}

        /// <summary>
        /// Stores the given settings instance itself; later changes to that instance show through
        /// Settings. A null argument is stored as is.
        /// </summary>
        public RedundancyObject(RedundancySettings settings)
        {
            this._settings = settings;
            _helper = RedundancyObjectHelper.Helper;
        }

        #region IObject members

        /// <summary>
        /// Must be assigned before GetLanguageModel or any member that writes subsequent flags,
        /// since those dereference it.
        /// </summary>
        public IMetaObject MetaObject
        {
            get { return this._metaObject; }
            set { this._metaObject = value; }
        }

        /// <summary>
        /// The object has no namespace of its own, so it always reports Guid.Empty.
        /// </summary>
        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Any name is accepted; combined with CanRename returning false, no name check ever
        /// rejects.
        /// </summary>
        public bool CheckName(string stName)
        {
            return true;
        }

        public bool CanRename
        {
            get { return false; }
        }

        public void HandleRenamed()
        {
        }

        /// <summary>
        /// The object has no text content, so position and content queries return empty strings.
        /// GetContentString leaves its ref arguments unchanged.
        /// </summary>
        public string GetPositionText(long nPosition)
        {
            return "";
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return "";
        }

        /// <summary>
        /// No embedded objects and no id generator; callers receive null, not empty values.
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
        }

        /// <summary>
        /// All three relationship checks delegate to RedundancyObjectCommon, so their rules are
        /// kept in one place.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return RedundancyObjectCommon.AcceptsParentObject(parentObject);
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return RedundancyObjectCommon.AcceptsChildObject(childObjectType);
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return RedundancyObjectCommon.CheckRelationships(parentObject, childObjects);
        }

        #endregion

        #region IHasLocalizedDisplayName Members

        /// <summary>
        /// Display name is read from the resource file, so it follows the UI culture.
        /// </summary>
        public string LocalizedDisplayName
        {
            get { return Properties.Resources.RedundancyObjectName;}
        }

        #endregion

        #region ILanguageModelProvider Members

        /// <summary>
        /// Builds the XML language model: a RegisterRedundancyAreas function, a
        /// RedundancyConfigurationGlobals variable list and a Callback_vfInit function. All three
        /// carry this object's GUID as object-id. The text depends on compiler version, chosen
        /// namespace, area lists, precompile results and the Profibus setting.
        /// </summary>
        public string GetLanguageModel()
        {
            if(_metaObject == null)
            {
                throw new InvalidOperationException("This object does not belong to a meta object.");
            }

            // REDUNDANCYLIB output uses AreaRegister2 with a fourth argument (0 or a checksum);
            // the other namespace uses the three-argument AreaRegister.
            string stNamespace = RedundancyObjectHelper.REDUNDANCY_LIBRARY_NAMESPACE;
            if (_stLibraryName == RedundancyObjectHelper.REDUNDANCYLIB_LIBRARY_PLACEHOLDER)
            {
                stNamespace = RedundancyObjectHelper.REDUNDANCYLIB_LIBRARY_NAMESPACE;
            }

            // The callback type decides later whether per-object registration and __vfinit calls
            // are generated. Matching RedundancyMemoryAllocationCallback.TypeGuid suppresses them.
            Guid topLevelDevice = RedundancyObjectHelper.GetTopLevelDevice(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
            Guid callbackType = RedundancyObjectHelper.GetMemoryAllocationCallback(APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, topLevelDevice).Object as IDeviceObject);

            // Get application to determine plc logic
            IMetaObject appObjectMeta = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
            IObject appObject = appObjectMeta.Object;
            // Starts at the application's parent and walks up the parent chain until a stub whose
            // type implements IPlcLogicObject. Its GUID becomes the plclogic-id attribute.
            IMetaObjectStub plcLogicStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, appObjectMeta.ParentObjectGuid);
            while (!typeof(IPlcLogicObject).IsAssignableFrom(plcLogicStub.ObjectType))
            {
                plcLogicStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, plcLogicStub.ParentObjectGuid);
            }
            
            // All output goes to this StringWriter and is returned as a single string once the
            // root element is closed.
            StringWriter stringWriter = new StringWriter();
            XmlTextWriter xmlTw = new XmlTextWriter(stringWriter);
            xmlTw.WriteStartElement("language-model");
            xmlTw.WriteAttributeString("application-id", appObjectMeta.ObjectGuid.ToString());
            xmlTw.WriteAttributeString("plclogic-id", plcLogicStub.ObjectGuid.ToString());

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
            {
                RedundancyObjectHelper.AddLibraries(this);
            }

            // The registration function's id is the object GUID itself; the other two elements get
            // byte-shuffled variants of it.
            xmlTw.WriteStartElement("pou");
            xmlTw.WriteAttributeString("object-id", XmlConvert.ToString(this._metaObject.ObjectGuid));
            xmlTw.WriteAttributeString("id", XmlConvert.ToString(this._metaObject.ObjectGuid));
            xmlTw.WriteAttributeString("name", "RegisterRedundancyAreas");
            string interfaceString = string.Empty;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
            {
                interfaceString = string.Format(@"
{{attribute 'hide'}}
{{attribute 'linkalways'}}
{{attribute 'call_after_global_init_slot':='789'}}
{{attribute 'call_after_online_change_slot':='789'}}
{{implicit on}}
FUNCTION {0}
VAR
    Result : {1}.RTS_IEC_RESULT;
    EventId : UDINT := 16#00010000 + 1;
    CmpIdProvider : UDINT := 16#0000 + 16#00000129;
END_VAR
{{implicit off}}
            ", "RegisterRedundancyAreas", RedundancyObjectHelper.SYSTYPES_LIBRARY_NAMESPACE);
            }
            else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0))
            {
                interfaceString = string.Format(@"
{{attribute 'hide'}}
{{attribute 'linkalways'}}
{{attribute 'call_after_global_init_slot':='789'}}
{{attribute 'call_after_online_change_slot':='789'}}
{{implicit on}}
FUNCTION {0}
VAR
    Result : UDINT;
    EventId : UDINT := 16#00010000 + 1;
    CmpIdProvider : UDINT := 16#0000 + 16#00000129;
END_VAR
{{implicit off}}
            ", "RegisterRedundancyAreas");
            }
            else
            {
                interfaceString = string.Format(@"
{{attribute 'hide'}}
{{attribute 'linkalways'}}
{{attribute 'call_after_global_init_slot':='789'}}
{{attribute 'call_after_online_change_slot':='789'}}
{{implicit on}}
FUNCTION {0}
VAR
    hEvent : UDINT;
    Result : UDINT;
    EventId : UDINT := 16#00010000 + 1;
    CmpIdProvider : UDINT := 16#0000 + 16#00000129;
END_VAR
{{implicit off}}
            ", "RegisterRedundancyAreas");
            }
            xmlTw.WriteElementString("interface", interfaceString);
            // Body order: open the event and register Callback_vfInit, clear all areas, then
            // register default, user, ordered-object and Profibus areas in that sequence.
            StringBuilder genBody = new StringBuilder();

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
            {
                genBody.AppendLine(string.Format("hEvent_Callback_vfInit := {0}.EventOpen(EventId, CmpIdProvider, Result);", 
                    RedundancyObjectHelper.CMPEVENTMGR_LIBRARY_NAMESPACE));
                genBody.AppendLine("pCallbackFunction_Callback_vfInit := ADR(Callback_vfInit);");
                genBody.AppendLine(string.Format("{0}.EventRegisterCallbackFunction(hEvent_Callback_vfInit, pCallbackFunction_Callback_vfInit);",
                    RedundancyObjectHelper.CMPEVENTMGR_LIBRARY_NAMESPACE));
            }
            else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0))
            {
                genBody.AppendLine("hEvent_Callback_vfInit := EventOpen(EventId, CmpIdProvider, Result);");
                genBody.AppendLine("pCallbackFunction_Callback_vfInit := ADR(Callback_vfInit);");
                genBody.AppendLine("EventRegisterCallbackFunction(hEvent_Callback_vfInit, pCallbackFunction_Callback_vfInit);");
            }
            else
            {
                genBody.AppendLine("hEvent := EventOpen(EventId, CmpIdProvider, Result);");
                genBody.AppendLine("EventRegisterCallbackFunction(hEvent, ADR(Callback_vfInit));");
            }
            genBody.AppendLine("");
            // UnregisterAreas runs before every registration, so each run rebuilds the area set
            // from scratch and earlier registrations cannot pile up.
            genBody.AppendLine(string.Format("{0}.UnregisterAreas();", stNamespace));

            // Every registration before the Profibus step uses AREA_INPUT; only that last step
            // switches the type.
            string stAreaType = string.Format("{0}.AREA_TYPE.AREA_INPUT", stNamespace);
            // Each default area becomes one call. For example, Start "MyBuf" with Size 64 gives
            // "NS.AreaRegister(ADR(MyBuf), 64, NS.AREA_TYPE.AREA_INPUT);", or AreaRegister2 with
            // an extra 0 under the REDUNDANCYLIB namespace. The appended "\r\n" leaves a blank
            // line after each call.
            if (this._defaultRedundantAreas != null)
            {
                if (stNamespace == RedundancyObjectHelper.REDUNDANCYLIB_LIBRARY_NAMESPACE)
                {
                    foreach (IRedundantArea redundantArea in this._defaultRedundantAreas)
                    {
                        genBody.AppendLine(string.Format("{0}.AreaRegister2(ADR({1}), {2}, {3}, {4});\r\n",
                            stNamespace, redundantArea.Start, redundantArea.Size, stAreaType, 0));
                    }
                }
                else
                {
                    foreach (IRedundantArea redundantArea in this._defaultRedundantAreas)
                    {
                        genBody.AppendLine(string.Format("{0}.AreaRegister(ADR({1}), {2}, {3});\r\n",
                            stNamespace, redundantArea.Start, redundantArea.Size, stAreaType));
                    }
                }
            }
            // User redundant areas follow the defaults with the same call shapes; a pair present
            // in both lists is registered twice.
            if (this._redundantAreas != null)
            {
                if (stNamespace == RedundancyObjectHelper.REDUNDANCYLIB_LIBRARY_NAMESPACE)
                {
                    foreach (IRedundantArea redundantArea in this._redundantAreas)
                    {
                        genBody.AppendLine(string.Format("{0}.AreaRegister2(ADR({1}), {2}, {3}, {4});\r\n",
                            stNamespace, redundantArea.Start, redundantArea.Size, stAreaType, 0));
                    }
                }
                else
                {
                    foreach (IRedundantArea redundantArea in this._redundantAreas)
                    {
                        genBody.AppendLine(string.Format("{0}.AreaRegister(ADR({1}), {2}, {3});\r\n",
                            stNamespace, redundantArea.Start, redundantArea.Size, stAreaType));
                    }
                }
            }

            // Names of function block instances found in the registered objects; the
            // Callback_vfInit body later calls __vfinit on each one.
            LList<string> fbInstances = new LList<string>();
            if (this._orderedRegisteredAreas != null && this._orderedRegisteredAreas.Count > 0)
            {
                // With the memory-allocation callback and the REDUNDANCY namespace, a single
                // AreaRegisterSegment call replaces all per-object ranges. No FB instances are
                // collected in that case, so the callback body gets only a placeholder comment.
                if (callbackType == RedundancyMemoryAllocationCallback.TypeGuid && stNamespace == RedundancyObjectHelper.REDUNDANCY_LIBRARY_NAMESPACE)
                {
                    genBody.AppendLine(string.Format("{0}.AreaRegisterSegment({1}, {2});\r\n",
                            stNamespace, (ushort)(0x8000), stAreaType));
                }
                else
                {
                    // Get references from compilation if exist
                    IPrecompileScope2 precompileScope = null;
                    // Variable layouts come from the application's precompile context. If it is
                    // missing or lacks these interfaces, precompileScope stays null and no ordered
                    // object produces any registration.
                    IPreCompileContext5 preCompileContext = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).GetPrecompileContext(appObjectMeta.ObjectGuid) as IPreCompileContext5;
                    if(preCompileContext != null)
                    {
                        precompileScope = preCompileContext.CreatePrecompileScope(Guid.Empty) as IPrecompileScope2;
                    }

                    if (precompileScope != null)
                    {
                        foreach (Guid objGuid in this._orderedRegisteredAreas)
                        {
                            // Objects deleted since they were added to the ordered list are
                            // skipped silently, as are objects without a global signature or with
                            // an empty one.
                            if (APEnvironment.ObjectMgr.ExistsObject(_metaObject.ProjectHandle, objGuid))
                            {
                                IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, objGuid);
                                ISignature signature = precompileScope.FindSignatureGlobal(objStub.Name);
                                if(signature != null && signature.All.Length > 0)
                                {
                                                                        
                                    string firstVarName = null;
                                    string lastVarName = null;

                                    // Calculate checksum
                                    CRCSum crcSum = new CRCSum();
                                    byte[] bytes = objGuid.ToByteArray();
                                    crcSum.CRC32Update(bytes, bytes.Length);
                                    
                                    foreach (IVariable3 varDecl2 in signature.All)
                                    {
                                        // Only variables without an address, not templates and not
                                        // references qualify. Located and reference variables
                                        // neither start nor end the registered range, and they
                                        // feed neither the checksum nor the FB instance list.
                                        if (varDecl2.Address == null && (varDecl2.GetFlag(VarFlag.VAR_IS_TEMPLATE) == false) && (varDecl2.GetFlag(VarFlag.VAR_IS_REFERENCE) == false))
                                        {
                                            // firstVarName keeps the first qualifying variable and
                                            // lastVarName is overwritten on each one, so after the
                                            // loop they bound the range in signature order.
                                            if (firstVarName == null)
                                            {
                                                firstVarName = varDecl2.OrgName;
                                            }
                                            lastVarName = varDecl2.OrgName;

                                            // Calculate checksum
                                            bytes = Encoding.UTF8.GetBytes(varDecl2.OrgName);
                                            crcSum.CRC32Update(bytes, bytes.Length);
                                            bytes = Encoding.UTF8.GetBytes(varDecl2.OriginalType.ToString());
                                            crcSum.CRC32Update(bytes, bytes.Length);

                                            // FB instances are gathered per qualifying variable
                                            // even when the callback type later blocks this
                                            // object's area registration.
                                            fbInstances.AddRange(RedundancyObjectHelper.GetFunctionBlockInstances(precompileScope, null, objStub, varDecl2));
                                        }
                                    }

                                    // Skipped when no variable qualified, or when the
                                    // memory-allocation callback is active under the REDUNDANCYLIB
                                    // namespace, since the REDUNDANCY case already took the
                                    // segment branch.
                                    if (firstVarName != null && lastVarName != null && callbackType != RedundancyMemoryAllocationCallback.TypeGuid)
                                    {
                                        // Area Checksum
                                        uint uiCrcSum = crcSum.CRC32Finish(new byte[0], 0);
                                       
                                        if (stNamespace == RedundancyObjectHelper.REDUNDANCYLIB_LIBRARY_NAMESPACE)
                                        {
                                            // POU variables are always qualified with the POU
                                            // name, as in "Prog.a". A lone variable is sized with
                                            // SIZEOF; otherwise the size is ADR(last) +
                                            // SIZEOF(last) - ADR(first).
                                            if (typeof(IPOUObject).IsAssignableFrom(objStub.ObjectType))
                                            {
                                                if (firstVarName == lastVarName || lastVarName == null)
                                                    genBody.AppendLine(string.Format("{0}.AreaRegister2(ADR({1}.{2}), SIZEOF({1}.{2}), {3}, {4});\r\n",
                                                        stNamespace, objStub.Name, firstVarName, stAreaType, uiCrcSum));
                                                else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
                                                    genBody.AppendLine(string.Format("{0}.AreaRegister2(ADR({1}.{2}), ADR({1}.{3}) + ANY_TO_UDINT(SIZEOF({1}.{3})) - ADR({1}.{2}), {4}, {5});\r\n",
                                                        stNamespace, objStub.Name, firstVarName, lastVarName, stAreaType, uiCrcSum));
                                                else
                                                    genBody.AppendLine(string.Format("{0}.AreaRegister2(ADR({1}.{2}), ADR({1}.{3}) + SIZEOF({1}.{3}) - ADR({1}.{2}), {4}, {5});\r\n",
                                                        stNamespace, objStub.Name, firstVarName, lastVarName, stAreaType, uiCrcSum));
                                            }
                                            else
                                            {
                                                // For non-POU objects such as GVLs, names are
                                                // qualified with the object name only from 3.5.8.0.
                                                // Older compilers get bare names like ADR(a), which
                                                // rely on the variable name resolving globally.
                                                if (firstVarName == lastVarName || lastVarName == null)
                                                { 
                                                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
                                                        genBody.AppendLine(string.Format("{0}.AreaRegister2(ADR({1}.{2}), SIZEOF({1}.{2}), {3}, {4});\r\n",
                                                            stNamespace, objStub.Name, firstVarName, stAreaType, uiCrcSum));
                                                    else
                                                        genBody.AppendLine(string.Format("{0}.AreaRegister2(ADR({1}), SIZEOF({1}), {2}, {3});\r\n",
                                                            stNamespace, firstVarName, stAreaType, uiCrcSum));
                                                }
                                                else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
                                                    genBody.AppendLine(string.Format("{0}.AreaRegister2(ADR({1}.{2}), ADR({1}.{3}) + ANY_TO_UDINT(SIZEOF({1}.{3})) - ADR({1}.{2}), {4}, {5});\r\n",
                                                        stNamespace, objStub.Name, firstVarName, lastVarName, stAreaType, uiCrcSum));
                                                else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
                                                    genBody.AppendLine(string.Format("{0}.AreaRegister2(ADR({1}), ADR({2}) + ANY_TO_UDINT(SIZEOF({2})) - ADR({1}), {3}, {4});\r\n",
                                                        stNamespace, firstVarName, lastVarName, stAreaType, uiCrcSum));
                                                else
                                                    genBody.AppendLine(string.Format("{0}.AreaRegister2(ADR({1}), ADR({2}) + SIZEOF({2}) - ADR({1}), {3}, {4});\r\n",
                                                        stNamespace, firstVarName, lastVarName, stAreaType, uiCrcSum));
                                            }
                                        }
                                        else
                                        {
                                            // Same decision tree as the REDUNDANCYLIB branch, but
                                            // emitting three-argument AreaRegister calls without
                                            // the checksum.
                                            if (typeof(IPOUObject).IsAssignableFrom(objStub.ObjectType))
                                            {
                                                if (firstVarName == lastVarName || lastVarName == null)
                                                    genBody.AppendLine(string.Format("{0}.AreaRegister(ADR({1}.{2}), SIZEOF({1}.{2}), {3});\r\n",
                                                        stNamespace, objStub.Name, firstVarName, stAreaType));
                                                else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
                                                    genBody.AppendLine(string.Format("{0}.AreaRegister(ADR({1}.{2}), ADR({1}.{3}) + ANY_TO_UDINT(SIZEOF({1}.{3})) - ADR({1}.{2}), {4});\r\n",
                                                        stNamespace, objStub.Name, firstVarName, lastVarName, stAreaType));
                                                else
                                                    genBody.AppendLine(string.Format("{0}.AreaRegister(ADR({1}.{2}), ADR({1}.{3}) + SIZEOF({1}.{3}) - ADR({1}.{2}), {4});\r\n",
                                                        stNamespace, objStub.Name, firstVarName, lastVarName, stAreaType));
                                            }
                                            else
                                            {
                                                if (firstVarName == lastVarName || lastVarName == null)
                                                {
                                                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
                                                        genBody.AppendLine(string.Format("{0}.AreaRegister(ADR({1}.{2}), SIZEOF({1}.{2}), {3});\r\n",
                                                            stNamespace, objStub.Name, firstVarName, stAreaType));
                                                    else
                                                        genBody.AppendLine(string.Format("{0}.AreaRegister(ADR({1}), SIZEOF({1}), {2});\r\n",
                                                            stNamespace, firstVarName, stAreaType));
                                                }
                                                else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
                                                    genBody.AppendLine(string.Format("{0}.AreaRegister(ADR({1}.{2}), ADR({1}.{3}) + ANY_TO_UDINT(SIZEOF({1}.{3})) - ADR({1}.{2}), {4});\r\n",
                                                        stNamespace, objStub.Name, firstVarName, lastVarName, stAreaType));
                                                else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
                                                    genBody.AppendLine(string.Format("{0}.AreaRegister(ADR({1}), ADR({2}) + ANY_TO_UDINT(SIZEOF({2})) - ADR({1}), {3});\r\n",
                                                        stNamespace, firstVarName, lastVarName, stAreaType));
                                                else
                                                    genBody.AppendLine(string.Format("{0}.AreaRegister(ADR({1}), ADR({2}) + SIZEOF({2}) - ADR({1}), {3});\r\n",
                                                        stNamespace, firstVarName, lastVarName, stAreaType));
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }

            // When enabled, the Profibus master's input size, if the master is found and the size
            // is not zero, is registered as a synchronised area starting at %IB0. A missing master
            // or a zero size adds nothing.
            if(this._settings.Profibus)
            {
                string stAreaName = "%IB0";
                Guid profibusMaster = RedundancyObjectHelper.GetProfibusMasterDevice(_metaObject.ProjectHandle, topLevelDevice);
                if (profibusMaster != Guid.Empty)
                {
                    ulong ulSize = RedundancyObjectHelper.GetProfibusInputSizeByte(_metaObject.ProjectHandle, profibusMaster);

                    if (ulSize > 0)
                    {
                        // Reassigning the area type here is safe because this is the last
                        // registration written into the body.
                        stAreaType = string.Format("{0}.AREA_TYPE.AREA_SYNCHRO", stNamespace);
                        if (stNamespace == RedundancyObjectHelper.REDUNDANCYLIB_LIBRARY_NAMESPACE)
                        {
                            genBody.AppendLine(string.Format("{0}.AreaRegister2(ADR({1}), {2}, {3}, {4});\r\n",
                                stNamespace, stAreaName, ulSize, stAreaType, 0));
                        }
                        else
                        {
                            genBody.AppendLine(string.Format("{0}.AreaRegister(ADR({1}), {2}, {3});\r\n",
                                stNamespace, stAreaName, ulSize, stAreaType));
                        }
                    }
                }
            }
            // Closes the registration function; the global list and the callback follow as
            // siblings under language-model.
            xmlTw.WriteElementString("body", genBody.ToString());
            xmlTw.WriteEndElement();

			// Write global interface
            xmlTw.WriteStartElement("global-interface");
            
            // The id is built by reversing all 16 GUID bytes and then restoring the first four.
            // Bytes A0..A15 become A0,A1,A2,A3,A11,A10,...,A4,A3,A2,A1,A0. Unless the bytes happen
            // to be symmetric, the id differs from the registration function's id and from the
            // callback's fully reversed id.
            Byte[] bArrayA = _metaObject.ObjectGuid.ToByteArray();
            byte[] bArrayB = new byte[bArrayA.Length];
            for (int i = 0, j = (bArrayB.Length - 1); i < bArrayB.Length; ++i, --j)
            {
                bArrayB[i] = bArrayA[j];
            }
            bArrayB[0] = bArrayA[0];
            bArrayB[1] = bArrayA[1];
            bArrayB[2] = bArrayA[2];
            bArrayB[3] = bArrayA[3];
            Guid oSwapGuid = new Guid(bArrayB);

            xmlTw.WriteAttributeString("object-id", XmlConvert.ToString(this._metaObject.ObjectGuid));
            xmlTw.WriteAttributeString("id", XmlConvert.ToString(oSwapGuid));
            xmlTw.WriteAttributeString("name", "RedundancyConfigurationGlobals");
            StringBuilder szInterface = new StringBuilder();
            szInterface.AppendLine("{attribute 'linkalways'}");
            szInterface.AppendLine("{attribute 'hide'}");
            szInterface.AppendLine("VAR_GLOBAL");
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0))
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
                {
                    szInterface.AppendLine(string.Format("\thEvent_Callback_vfInit : {0}.RTS_IEC_HANDLE;",
                        RedundancyObjectHelper.SYSTYPES_LIBRARY_NAMESPACE));
                }
                else
                {
                    szInterface.AppendLine("\thEvent_Callback_vfInit : UDINT;");
                }
                szInterface.AppendLine("\tpCallbackFunction_Callback_vfInit : POINTER TO BYTE;");
            }

            // Counts how many times Callback_vfInit has run; it is declared in every compiler
            // tier.
            szInterface.AppendLine("\tCallback_vfInit_Counter : UDINT := 0;");
            szInterface.AppendLine("END_VAR");
            xmlTw.WriteElementString("interface", szInterface.ToString());
            xmlTw.WriteEndElement();

            xmlTw.WriteStartElement("pou");
            // Pure byte reversal with no restored prefix, giving the callback an id distinct from
            // the global list's partly restored variant.
            bArrayA = this._metaObject.ObjectGuid.ToByteArray();
            bArrayB = new byte[bArrayA.Length];
            for (int i = 0, j = (bArrayB.Length - 1); i < bArrayB.Length; ++i, --j)
            {
                bArrayB[i] = bArrayA[j];
            }
            oSwapGuid = new Guid(bArrayB);

            xmlTw.WriteAttributeString("object-id", XmlConvert.ToString(this._metaObject.ObjectGuid));
            xmlTw.WriteAttributeString("id", XmlConvert.ToString(oSwapGuid));
            xmlTw.WriteAttributeString("name", "Callback_vfInit");
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
            {
                interfaceString = string.Format(@"
{{attribute 'hide'}}
{{attribute 'linkalways'}}
FUNCTION {0} : UDINT
VAR_INPUT
    pEventParam : POINTER TO {1}.EventParam;
END_VAR
            ", "Callback_vfInit", RedundancyObjectHelper.CMPEVENTMGR_LIBRARY_NAMESPACE);
            }
            else
            {
                interfaceString = string.Format(@"
{{attribute 'hide'}}
{{attribute 'linkalways'}}
FUNCTION {0} : UDINT
VAR_INPUT
    pEventParam : POINTER TO EventParam;
END_VAR
            ", "Callback_vfInit");
            }
            
            xmlTw.WriteElementString("interface", interfaceString);

            genBody = new StringBuilder();
            // With the memory-allocation callback the body holds only a comment. Otherwise each
            // collected instance gets "Inst.__vfinit();", in the order the ordered objects and
            // their variables were scanned.
            if(callbackType == RedundancyMemoryAllocationCallback.TypeGuid)
            {
                genBody.AppendLine("(* __vfinit() calls *)");
            }
            else
            {
                foreach (string fbinstance in fbInstances)
                {
                    genBody.AppendLine(string.Format("{0}.__vfinit();", fbinstance));
                }
            }

            genBody.AppendLine("Callback_vfInit_Counter := Callback_vfInit_Counter + 1;");
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
            {
                genBody.AppendLine(string.Format("{0}.EventUnregisterCallbackFunction(hEvent_Callback_vfInit, pCallbackFunction_Callback_vfInit);",
                    RedundancyObjectHelper.CMPEVENTMGR_LIBRARY_NAMESPACE));             
            }
            else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0))
            {
                genBody.AppendLine("EventUnregisterCallbackFunction(hEvent_Callback_vfInit, pCallbackFunction_Callback_vfInit);");
            }
            genBody.AppendLine("Callback_vfInit := 0;");

            xmlTw.WriteElementString("body", genBody.ToString());
            xmlTw.WriteEndElement();


            // Closes the language-model root; Close flushes the XmlTextWriter before the
            // StringWriter's text is read.
            xmlTw.WriteEndElement();
            xmlTw.Close();
            return stringWriter.ToString();
        }

        #endregion

        #region IGenericObject Members
        public String[] AllowedPages
        {
            get
            {
                return _allowedPages;
            }
            set
            {
                _allowedPages = value;
            }
        }
        public String[] AllowedSettingsTabs
        {
            get
            {
                return _allowedSettingsTabs;
            }
            set
            {
                _allowedSettingsTabs = value;
            }
        }
        public bool LocatedReadonly
        {
            get
            {
                return _bLocatedReadonly;
            }
            set
            {
                _bLocatedReadonly = value;
            }
        }

        public bool LocatedHidden
        {
            get
            {
                return _bLocatedHidden;
            }
            set
            {
                _bLocatedHidden = value;
            }
        }

        #endregion

        #region IRedundancyObject Members

        /// <summary>
        /// Raised only by the DefaultRedundantAreas and DefaultNonRedundantAreas setters; the
        /// Register/Unregister methods change the lists without raising them.
        /// </summary>
        public event DefaultRedundantAreasChangedEventHandler DefaultRedundantAreasChanged;
        public event DefaultNonRedundantAreasChangedEventHandler DefaultNonRedundantAreasChanged;

        public string LibraryName
        {
            get
            {
                return _stLibraryName;
            }
            set
            {
                _stLibraryName = value;
            }
        }

        /// <summary>
        /// Replaces the settings instance without copying; GetLanguageModel reads the current one
        /// on each call.
        /// </summary>
        public IRedundancySettings Settings
        {
            get
            {
                return this._settings;
            }
            set
            {
                this._settings = value;
            }
        }

        public Guid DeviceObjectGuid
        {
            get
            {
                return this._guidDevice;
            }
            set
            {
                this._guidDevice = value;
            }
        }

        /// <summary>
        /// Read-only view of the redundant id counter for subclasses; only the register methods
        /// change it.
        /// </summary>
        protected long MaxIdRedundantAreas
        {
            get
            {
                return _nMaximumIdRedundantAreas;
            }
        }

        /// <summary>
        /// A null field yields a fresh list that is not stored, so additions to it are lost. A
        /// non-null field is returned live, and edits to it skip the setter, its flags and its
        /// event.
        /// </summary>
        public List<IRedundantArea> DefaultRedundantAreas
        {
            get
            {
                if (this._defaultRedundantAreas == null)
                    return new List<IRedundantArea>();
                return this._defaultRedundantAreas;
            }
            set
            {
                // Assigns and raises the event every time, even for the same list or null; no
                // subsequent flags are written for redundant areas.
                this._defaultRedundantAreas = value;
                if(this.DefaultRedundantAreasChanged != null) this.DefaultRedundantAreasChanged(this, new EventArgs());
            }
        }

        public List<INonRedundantArea> DefaultNonRedundantAreas
        {
            get
            {
                if (this._defaultNonRedundantAreas == null)
                    return new List<INonRedundantArea>();
                return this._defaultNonRedundantAreas;
            }
            set
            {
                // Flags are cleared on every old entry before the new list is stored, then set on
                // every new entry. Entries present in both lists end up set. Entries with neither
                // a GUID nor a name are skipped both times.
                if (this._defaultNonRedundantAreas != null && !_bWriteSubsequentFlagOnlyBeforeCompile)
                {
                    // unset subsequent flags for all non-redundant areas
                    foreach (INonRedundantArea nonRedundantArea in this._defaultNonRedundantAreas)
                    {
                        Guid guid = nonRedundantArea.ObjectGuid;
                        if (guid != System.Guid.Empty)
                        {
                            RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, nonRedundantArea.ObjectGuid, true);
                        }
                        else if (!string.IsNullOrEmpty(nonRedundantArea.Name))
                        {
                            // Name-only entries resolve through GetObject. If no object matches,
                            // Guid.Empty is passed on to WriteSubsequentFlag.
                            Guid objGuid = GetObject(nonRedundantArea.Name, nonRedundantArea.ObjectType);
                            RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, objGuid, true);
                        }
                    }
                }

                this._defaultNonRedundantAreas = value;

                if (this._defaultNonRedundantAreas != null && !_bWriteSubsequentFlagOnlyBeforeCompile)
                {
                    // set subsequent flags for all non-redundant areas
                    foreach(INonRedundantArea nonRedundantArea in this._defaultNonRedundantAreas)
                    {
                        Guid guid = nonRedundantArea.ObjectGuid;
                        if (guid != System.Guid.Empty)
                        {
                            RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, nonRedundantArea.ObjectGuid, false);
                        }
                        else if (!string.IsNullOrEmpty(nonRedundantArea.Name))
                        {
                            Guid objGuid = GetObject(nonRedundantArea.Name, nonRedundantArea.ObjectType);
                            RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, objGuid, false);
                        }
                    }
                }
                
                // The change event fires after both flag passes, so handlers see the final flag
                // state.
                if (this.DefaultNonRedundantAreasChanged != null) this.DefaultNonRedundantAreasChanged(this, new EventArgs());
            }
        }

        public List<IRedundantArea> RedundantAreas
        {
            get
            {
                if (this._redundantAreas == null)
                    return new List<IRedundantArea>();
                return this._redundantAreas;
            }
            set
            {
                // Plain replacement: no flags, no event, and the id counter is left as is, even if
                // the new list holds larger ids.
                this._redundantAreas = value;
            }
        }

        public List<INonRedundantArea> NonRedundantAreas
        {
            get
            {
                if (this._nonRedundantAreas == null)
                    return new List<INonRedundantArea>();
                return this._nonRedundantAreas;
            }
            set
            {
                // Same clear-old, store, set-new sequence as DefaultNonRedundantAreas, but this
                // setter raises no event.
                if (this._nonRedundantAreas != null && !_bWriteSubsequentFlagOnlyBeforeCompile)
                {
                    // unset subsequent flags for all non-redundant areas
                    foreach (INonRedundantArea nonRedundantArea in this._nonRedundantAreas)
                    {
                        Guid guid = nonRedundantArea.ObjectGuid;
                        if (guid != System.Guid.Empty)
                        {
                            RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, nonRedundantArea.ObjectGuid, true);
                        }
                        else if (!string.IsNullOrEmpty(nonRedundantArea.Name))
                        {
                            Guid objGuid = GetObject(nonRedundantArea.Name, nonRedundantArea.ObjectType);
                            RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, objGuid, true);
                        }
                    }
                }

                this._nonRedundantAreas = value;

                if (this._nonRedundantAreas != null && !_bWriteSubsequentFlagOnlyBeforeCompile)
                {
                    // set subsequent flags for all non-redundant areas
                    foreach (INonRedundantArea nonRedundantArea in this._nonRedundantAreas)
                    {
                        Guid guid = nonRedundantArea.ObjectGuid;
                        if (guid != System.Guid.Empty)
                        {
                            RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, nonRedundantArea.ObjectGuid, false);
                        }
                        else if (!string.IsNullOrEmpty(nonRedundantArea.Name))
                        {
                            Guid objGuid = GetObject(nonRedundantArea.Name, nonRedundantArea.ObjectType);
                            RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, objGuid, false);
                        }
                    }
                }
            }
        }

        public List<Guid> OrderedRegisteredAreas
        {
            get
            {
                if (this._orderedRegisteredAreas == null)
                    return new List<Guid>();
                return this._orderedRegisteredAreas;
            }
            // Replaced wholesale; the new order becomes the order of per-object registrations in
            // the next GetLanguageModel.
            set
            {
                this._orderedRegisteredAreas = value;
            }
        }

        public Guid ConfigGuid
        {
            get
            {
                return this._configGuid;
            }
            set
            {
                this._configGuid = value;
            }
        }

        #region Area Registration
        /// <summary>
        /// Registers a redundant area with it's size.
        /// </summary>
        /// <returns>-1 on failure, a valid ID on success.</returns>
        public long RegisterRedundantArea(string stStart, long nSize)
        {
            // The loop does not break, so if duplicates exist the id of the last matching entry is
            // returned. Start is compared with ordinal string equality and Size exactly.
            long nId = -1;
            if (this._redundantAreas == null)
                this._redundantAreas = new List<IRedundantArea>();
            for (int i = 0; i < this._redundantAreas.Count; i++)
            {
                if (this._redundantAreas[i].Start == stStart && this._redundantAreas[i].Size == nSize)
                    nId = this._redundantAreas[i].Id;
            }
            if (nId == -1)
            {
                // Pre-increment: with the counter at 5, the new area gets id 6 and the counter
                // stays at 6. Default redundant areas draw from the same counter, so ids stay
                // unique across both lists.
                RedundantArea newArea = new RedundantArea(++this._nMaximumIdRedundantAreas, stStart, nSize, false);
                this._redundantAreas.Add(newArea);
                nId = newArea.Id;
            }
            return nId;
        }

        /// <summary>
        /// Linear search that returns the first entry with this id, or null when the list is null
        /// or holds none.
        /// </summary>
        public IRedundantArea GetRedundantArea(long id)
        {
            if (this._redundantAreas == null)
                return null;
            for (int i = 0; i < this._redundantAreas.Count; i++)
            {
                if (this._redundantAreas[i].Id == id)
                    return this._redundantAreas[i];
            }
            return null;
        }

        public bool UnregisterRedundantArea(long id)
        {
            if (this._redundantAreas == null)
                return false;
            // Removes only the first entry with the id and reports whether one was found.
            for (int i = 0; i < this._redundantAreas.Count; i++)
            {
                if (this._redundantAreas[i].Id == id)
                {
                    this._redundantAreas.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        public bool UnregisterAllRedundantAreas()
        {
            // Reports success even when there was no list; the id counter is not reset.
            if(this._redundantAreas != null)
                this._redundantAreas.Clear();
            return true;
        }

        /// <summary>
        /// Registers a GVL or POU as non redundant area.
        /// </summary>
        /// <param name="objGuid">An existing GVL or POU</param>
        /// <returns>-1 on failure, a valid ID on success.</returns>
        public long RegisterNonRedundantArea(Guid objGuid)
        {
            // Deduplicates by GUID; objGuid is not checked for existence or Guid.Empty.
            long nId = -1;
			if (_nonRedundantAreas == null)
                _nonRedundantAreas = new List<INonRedundantArea>();
            for (int i = 0; i < _nonRedundantAreas.Count; i++)
            {
                if (_nonRedundantAreas[i].ObjectGuid == objGuid)
                    nId = _nonRedundantAreas[i].Id;
            }
            if (nId == -1)
            {
                NonRedundantArea newArea = new NonRedundantArea(++_nMaximumIdNonRedundantAreas, objGuid);
                _nonRedundantAreas.Add(newArea);
                nId = newArea.Id;
            }

            // The flag is written even when the GUID was already registered, so calling this twice
            // writes it twice.
            if (!this._bWriteSubsequentFlagOnlyBeforeCompile)
            {
                // set subsequent flags
                RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, objGuid, false);
            }

            return nId;
        }

        public INonRedundantArea GetNonRedundantArea(System.Guid objGuid)
        {
            // Looks up by object GUID only; name-only entries never match.
            if (_nonRedundantAreas == null)
                return null;
            for (int i = 0; i < _nonRedundantAreas.Count; i++)
            {
                if (_nonRedundantAreas[i].ObjectGuid == objGuid)
                    return _nonRedundantAreas[i];
            }
            return null;
        }

        public bool UnregisterNonRedundantArea(Guid objGuid)
        {
            if (_nonRedundantAreas == null)
                return false;
            // If the GUID is not registered, nothing is removed and no flag is cleared; the result
            // is false.
            for (int i = 0; i < _nonRedundantAreas.Count; i++)
            {
                if (_nonRedundantAreas[i].ObjectGuid == objGuid)
                {
                    _nonRedundantAreas.RemoveAt(i);
                    if (!this._bWriteSubsequentFlagOnlyBeforeCompile)
                    {
                        // unset subsequent flags
                        RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, objGuid, true);
                    }
                    return true;
                }
            }
            return false;
        }

        public bool UnregisterAllNonRedundantAreas()
        {
            // Clears flags for each entry, unless flags are deferred, before emptying the list in
            // place. Lists obtained earlier from the getter also become empty.
            if (_nonRedundantAreas == null)
                return true;

            if (!this._bWriteSubsequentFlagOnlyBeforeCompile)
            {
                // unset subsequent flags for all non-redundant areas
                foreach (INonRedundantArea nonRedundantArea in this._nonRedundantAreas)
                {
                    Guid guid = nonRedundantArea.ObjectGuid;
                    if (guid != System.Guid.Empty)
                    {
                        RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, nonRedundantArea.ObjectGuid, true);
                    }
                    else if (!string.IsNullOrEmpty(nonRedundantArea.Name))
                    {
                        Guid objGuid = GetObject(nonRedundantArea.Name, nonRedundantArea.ObjectType);
                        RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, objGuid, true);
                    }
                }
            }

            _nonRedundantAreas.Clear();
            return true;
        }

        /// <summary>
        /// Matches on exact, case-sensitive name equality plus object type; only the default list
        /// is searched.
        /// </summary>
        public bool IsDefaultNonRedundantArea(string stName, ObjectType eType)
        {
            if (this._defaultNonRedundantAreas == null)
                return false;
            foreach (INonRedundantArea defaultNonRedundantArea in this._defaultNonRedundantAreas)
            {
                if (defaultNonRedundantArea.Name == stName && defaultNonRedundantArea.ObjectType == eType)
                    return true;
            }
            return false;
        }

        #region Default areas
        /// <summary>
        /// Registers a redundant area with it's size.
        /// </summary>
        /// <returns>-1 on failure, a valid ID on success.</returns>
        public long RegisterDefaultRedundantArea(string stStart, long nSize)
        {
            // Same dedup and last-match rule as RegisterRedundantArea, and it advances the same
            // counter. A default and a user area can therefore never share an id.
            long nId = -1;
            if (this._defaultRedundantAreas == null)
                this._defaultRedundantAreas = new List<IRedundantArea>();
            for (int i = 0; i < this._defaultRedundantAreas.Count; i++)
            {
                if (_defaultRedundantAreas[i].Start == stStart && this._defaultRedundantAreas[i].Size == nSize)
                    nId = this._defaultRedundantAreas[i].Id;
            }
            if (nId == -1)
            {
                RedundantArea newArea = new RedundantArea(++this._nMaximumIdRedundantAreas, stStart, nSize, false);
                this._defaultRedundantAreas.Add(newArea);
                nId = newArea.Id;
            }
            return nId;
        }

        /// <summary>
        /// Searches only the default list; ids from the user list return null here even though both
        /// lists share one id sequence.
        /// </summary>
        public IRedundantArea GetDefaultRedundantArea(long id)
        {
            if (this._defaultRedundantAreas == null)
                return null;
            for (int i = 0; i < this._defaultRedundantAreas.Count; i++)
            {
                if (this._defaultRedundantAreas[i].Id == id)
                    return this._defaultRedundantAreas[i];
            }
            return null;
        }

        public bool UnregisterDefaultRedundantArea(long id)
        {
            if (this._defaultRedundantAreas == null)
                return false;
            for (int i = 0; i < this._defaultRedundantAreas.Count; i++)
            {
                if (this._defaultRedundantAreas[i].Id == id)
                {
                    this._defaultRedundantAreas.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the first default area with exactly this Start and Size, which can differ from
        /// the entry RegisterDefaultRedundantArea's last-match rule returned when duplicates exist.
        /// </summary>
        public bool UnregisterDefaultRedundantArea(string stStart, long nSize)
        {
            if (this._defaultRedundantAreas == null)
                return false;
            for (int i = 0; i < this._defaultRedundantAreas.Count; i++)
            {
                if (this._defaultRedundantAreas[i].Start == stStart && this._defaultRedundantAreas[i].Size == nSize)
                {
                    this._defaultRedundantAreas.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps only entries marked FromDevDesc and stores them in a new list instance. A list
        /// obtained earlier from the getter keeps its old contents and is no longer the stored one.
        /// </summary>
        public bool UnregisterAllDefaultRedundantAreas()
        {
            if (this._defaultRedundantAreas == null)
                return true;
            List<IRedundantArea> alreadyRegistered = new List<IRedundantArea>();
            foreach (IRedundantArea area in this._defaultRedundantAreas)
            {
                if (area.FromDevDesc)
                {
                    alreadyRegistered.Add(area);
                }
            }
            
            this._defaultRedundantAreas = alreadyRegistered;
            
            return true;
        }

        /// <summary>
        /// Registers a default non-redundant area by name.
        /// </summary>
        /// <param name="stName">An existing GVL or POU</param>
        /// <returns>The registered ID.</returns>
        public long RegisterDefaultNonRedundantArea(string stName, ObjectType eType)
        {
            // New entries store name and type only. Their ObjectGuid is used by other members when
            // non-empty, but this method always resolves by name.
            long nId = -1;
            if (this._defaultNonRedundantAreas == null)
                this._defaultNonRedundantAreas = new List<INonRedundantArea>();
            for (int i = 0; i < this._defaultNonRedundantAreas.Count; i++)
            {
                if (this._defaultNonRedundantAreas[i].Name == stName && this._defaultNonRedundantAreas[i].ObjectType == eType)
                    nId = this._defaultNonRedundantAreas[i].Id;
            }
            if (nId == -1)
            {
                NonRedundantArea newArea = new NonRedundantArea(++this._nMaximumIdNonRedundantAreas, stName, eType, false);
                this._defaultNonRedundantAreas.Add(newArea);
                nId = newArea.Id;
            }

            if (!this._bWriteSubsequentFlagOnlyBeforeCompile)
            {
                // Looks up the object by name among programs or GVLs. With no match, Guid.Empty is
                // passed to WriteSubsequentFlag.
                Guid objGuid = GetObject(stName, eType);
                // set subsequent flags
                RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, objGuid, false);
            }

            return nId;
        }

        /// <summary>
        /// Name and type must both match; the first match in list order is returned.
        /// </summary>
        public INonRedundantArea GetDefaultNonRedundantArea(string stName, ObjectType eType)
        {
            if (this._defaultNonRedundantAreas == null)
                return null;
            for (int i = 0; i < this._defaultNonRedundantAreas.Count; i++)
            {
                if (this._defaultNonRedundantAreas[i].Name == stName && this._defaultNonRedundantAreas[i].ObjectType == eType)
                    return this._defaultNonRedundantAreas[i];
            }
            return null;
        }

        public bool UnregisterDefaultNonRedundantArea(long id)
        {
            if (this._defaultNonRedundantAreas == null)
                return false;
            for (int i = 0; i < this._defaultNonRedundantAreas.Count; i++)
            {
                if (this._defaultNonRedundantAreas[i].Id == id)
                {
                    INonRedundantArea removedArea = this._defaultNonRedundantAreas[i];
                    this._defaultNonRedundantAreas.RemoveAt(i);
                    // The removed entry's flag is cleared through its GUID if set, otherwise
                    // through a name lookup; an entry with neither is removed without a flag
                    // write.
                    if (!this._bWriteSubsequentFlagOnlyBeforeCompile)
                    {
                        // unset subsequent flags
                        Guid guid = removedArea.ObjectGuid;
                        if (guid != System.Guid.Empty)
                        {
                            RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, removedArea.ObjectGuid, true);
                        }
                        else if (!string.IsNullOrEmpty(removedArea.Name))
                        {
                            Guid objGuid = GetObject(removedArea.Name, removedArea.ObjectType);
                            RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, objGuid, true);
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        public bool UnregisterDefaultNonRedundantArea(string stName, ObjectType eType)
        {
            if (this._defaultNonRedundantAreas == null)
                return false;
            for (int i = 0; i < this._defaultNonRedundantAreas.Count; i++)
            {
                if (this._defaultNonRedundantAreas[i].Name == stName && this._defaultNonRedundantAreas[i].ObjectType == eType)
                {
                    INonRedundantArea removedArea = this._defaultNonRedundantAreas[i];
                    this._defaultNonRedundantAreas.RemoveAt(i);
                    // Unlike removal by id, this always resolves the object by name, even when the
                    // entry holds a GUID.
                    if (!this._bWriteSubsequentFlagOnlyBeforeCompile)
                    {
                        // unset subsequent flags
                        Guid objGuid = GetObject(removedArea.Name, removedArea.ObjectType);
                        RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, objGuid, true);
                    }
                    return true;
                }
            }
            return false;
        }

        public bool UnregisterAllDefaultNonRedundantAreas()
        {
            if (this._defaultNonRedundantAreas == null)
                return true;

            // Keeps FromDevDesc entries and clears flags only for the dropped ones, so
            // device-description areas stay flagged. The kept entries go into a new list instance.
            List<INonRedundantArea> alreadyRegistered = new List<INonRedundantArea>();
            foreach (INonRedundantArea nonRedArea in this._defaultNonRedundantAreas)
            {
                if (nonRedArea.FromDevDesc)
                {
                    alreadyRegistered.Add(nonRedArea);
                }
                else if (!this._bWriteSubsequentFlagOnlyBeforeCompile)
                {
                    // unset subsequent flags
                    Guid guid = nonRedArea.ObjectGuid;
                    if (guid != System.Guid.Empty)
                    {
                        RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, nonRedArea.ObjectGuid, true);
                    }
                    else if (!string.IsNullOrEmpty(nonRedArea.Name))
                    {
                        Guid objGuid = GetObject(nonRedArea.Name, nonRedArea.ObjectType);
                        RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, objGuid, true);
                    }
                }
            }

            this._defaultNonRedundantAreas = alreadyRegistered;

            return true;
        }
        #endregion

        #endregion

        #region Convenience Functions
        /// <summary>
        /// Returns the document GUIDs of all local global variable list objects.
        /// </summary>
        /// <returns>A List of Guids</returns>
        public List<Guid> GetLocalGVLs()
        {
            // Collects only direct children of this object's parent that implement IGVLObject;
            // GVLs nested deeper are not found.
            List<Guid> localGVLs = new List<Guid>();

            IMetaObjectStub plcLogic = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
            foreach (Guid subObjectGuid in plcLogic.SubObjectGuids)
            {

                IMetaObjectStub subObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, subObjectGuid);
                if (typeof(IGVLObject).IsAssignableFrom(subObject.ObjectType))
                {
                    localGVLs.Add(subObjectGuid);
                }
            }

            return localGVLs;
        }

        /// <summary>
        /// Returns the document GUIDs of all global global variable list objects.
        /// </summary>
        /// <returns>A List of Guids</returns>
        public List<Guid> GetGlobalGVLs()
        {
            // Scans every object in the project and keeps GVLs that have no parent, meaning those
            // at the top of the tree.
            List<Guid> globalGVLs = new List<Guid>();

            Guid[] handles = APEnvironment.ObjectMgr.GetAllObjects(_metaObject.ProjectHandle);
            foreach (Guid handle in handles)
            {
                IMetaObjectStub child = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, handle);
                if (typeof(IGVLObject).IsAssignableFrom(child.ObjectType) && Guid.Empty == child.ParentObjectGuid)
                {
                    globalGVLs.Add(handle);
                }
            }

            return globalGVLs;
        }

        /// <summary>
        /// Returns the document GUIDs of all POUs of the form "Programm x".
        /// </summary>
        /// <returns>A List of Guids</returns>
        public List<Guid> GetLocalPrograms()
        {
            // Loads every POU child of the parent so IsPLCPRG can read its declaration. Like
            // GetLocalGVLs, it looks only one level down.
            List<Guid> localPrograms = new List<Guid>();
            IMetaObjectStub appObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
            IMetaObjectStub metaObjectStub = null;
            foreach (Guid subObjectGuid in appObject.SubObjectGuids)
            {
                metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(appObject.ProjectHandle, subObjectGuid);
                if (typeof(IPOUObject).IsAssignableFrom(metaObjectStub.ObjectType) &&
                    IsPLCPRG(APEnvironment.ObjectMgr.GetObjectToRead(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid).Object))
                {
                    localPrograms.Add(subObjectGuid);
                }
            }
            return localPrograms;
        }

        /// <summary>
        /// Returns all POUs of the form "Programm ..." that are not in the application
        /// but somewhere else in the project tree
        /// </summary>
        /// <returns>A List of Guids</returns>
        public List<Guid> GetGlobalPrograms()
        {
            // Loads each parentless POU in the whole project for the PROGRAM check, so the cost
            // grows with project size.
            List<Guid> globalPrograms = new List<Guid>();
            Guid[] handles = APEnvironment.ObjectMgr.GetAllObjects(_metaObject.ProjectHandle);
            IMetaObjectStub child = null;
            foreach (Guid handle in handles)
            {
                child = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, handle);
                if (typeof(IPOUObject).IsAssignableFrom(child.ObjectType) &&
                    Guid.Empty == child.ParentObjectGuid && IsPLCPRG(APEnvironment.ObjectMgr.GetObjectToRead(child.ProjectHandle, child.ObjectGuid).Object))
                {
                    globalPrograms.Add(handle);
                }
            }
            return globalPrograms;
        }

        #endregion

        #region IRedundancyObject2 Member

        /// <summary>
        /// This property is used to indicate, that the subsquent flags are only written before the compilation and removed after the compilation.
        /// The property is available for convenience. The using application has to write the subsequent flags before compilation.
        /// </summary>
        public bool WriteSubsequentFlagOnlyBeforeCompile
        {
            get
            {
                return this._bWriteSubsequentFlagOnlyBeforeCompile;
            }
            set
            {
                this._bWriteSubsequentFlagOnlyBeforeCompile = value;
            }
        }

        /// <summary>
        /// Inserts or overwrites the value for the key. A null dictionary is recreated first, so
        /// this call never fails for lack of storage.
        /// </summary>
        public void SetCustomObject(string stKey, object customObject) 
        {
            if (_customObjects != null)
            {
                if (_customObjects.ContainsKey(stKey))
                {
                    _customObjects[stKey] = customObject;
                }
                else
                {
                    _customObjects.Add(stKey, customObject);
                }
            }
            else
            {
                _customObjects = new LDictionary<string, object>();
                _customObjects.Add(stKey, customObject);
            }
        }

        /// <summary>
        /// Returns null both when the key is absent and when null was stored under it; callers
        /// cannot tell these apart from the result alone.
        /// </summary>
        public object GetCustomObject(string stKey) 
        {
            if (_customObjects != null)
            {
                if (_customObjects.ContainsKey(stKey))
                {
                    return _customObjects[stKey];
                }
            }
            return null;
        }
        #endregion

        #region IRedundancyObject3 Member

        public bool DisablePointerChecks
        {
            get
            {
                return _bDisablePointerChecks;
            }
            set
            {
                _bDisablePointerChecks = value;
            }
        }

        #endregion

        #region IRedundancyObject4

        /// <summary>
        /// Removing a missing key or using a null dictionary does nothing and raises no error.
        /// </summary>
        public void RemoveCustomObject(string stKey)
        {
            if (_customObjects != null)
            {
                if (_customObjects.ContainsKey(stKey))
                {
                    _customObjects.Remove(stKey);
                }
            }
        }

        #endregion

        #region IRedundancyObject5

        /// <summary>
        /// Exposes the stored dictionary itself, so callers' additions and removals change the
        /// persisted custom objects directly.
        /// </summary>
        public IDictionary<string, object> CustomObjects
        {
            get
            {
                return _customObjects;
            }
        }
        #endregion

        #endregion
        
        /// <summary>
        /// Inverse of UnregisterAllDefaultRedundantAreas: keeps only entries not marked FromDevDesc
        /// and replaces the list with a new instance.
        /// </summary>
        internal bool UnregisterAllDefaultRedundantAreasAddedByDevDesc()
        {
            if (this._defaultRedundantAreas == null)
                return true;
            List<IRedundantArea> alreadyRegistered = new List<IRedundantArea>();
            foreach (IRedundantArea area in this._defaultRedundantAreas)
            {
                if (!area.FromDevDesc)
                {
                    alreadyRegistered.Add(area);
                }
            }

            this._defaultRedundantAreas = alreadyRegistered;

            return true;
        }

        /// <summary>
        /// Drops FromDevDesc entries and clears their flags unless flags are deferred. User-added
        /// defaults keep both their entry and their flag.
        /// </summary>
        internal bool UnregisterAllDefaultNonRedundantAreasAddedByDevDesc()
        {
            if (this._defaultNonRedundantAreas == null)
                return true;

            List<INonRedundantArea> alreadyRegistered = new List<INonRedundantArea>();
            foreach (INonRedundantArea nonRedArea in this._defaultNonRedundantAreas)
            {
                if (!nonRedArea.FromDevDesc)
                {
                    alreadyRegistered.Add(nonRedArea);
                }
                else if (!this._bWriteSubsequentFlagOnlyBeforeCompile)
                {
                    // unset subsequent flags
                    Guid guid = nonRedArea.ObjectGuid;
                    if (guid != System.Guid.Empty)
                    {
                        RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, nonRedArea.ObjectGuid, true);
                    }
                    else if (!string.IsNullOrEmpty(nonRedArea.Name))
                    {
                        Guid objGuid = GetObject(nonRedArea.Name, nonRedArea.ObjectType);
                        RedundancyObjectHelper.WriteSubsequentFlag(_metaObject.ProjectHandle, _metaObject.ObjectGuid, objGuid, true);
                    }
                }
            }

            this._defaultNonRedundantAreas= alreadyRegistered;

            return true;
        }

        /// <summary>
        /// Searches local candidates before global ones, so a local object wins when names collide.
        /// POU candidates are limited to PROGRAMs. Types other than POU and GVL yield no
        /// candidates, and any miss returns Guid.Empty.
        /// </summary>
        private Guid GetObject(string stName, ObjectType eType)
        {
            LList<Guid> objGuids = new LList<Guid>();
            if (eType == ObjectType.POU)
            {
                objGuids.AddRange(GetLocalPrograms());
                objGuids.AddRange(GetGlobalPrograms());
            }
            else if (eType == ObjectType.GVL)
            {
                objGuids.AddRange(GetLocalGVLs());
                objGuids.AddRange(GetGlobalGVLs());
            }

            int nProjectHandle = this._metaObject.ProjectHandle;
            
            foreach(Guid guid in objGuids)
            {
                if (APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid).Name == stName)
                {
                    return guid;
                }
            }

            return Guid.Empty;            
        }

        /// <summary>
        /// Scans the declaration's tokens up to the first operator token; the object counts as a
        /// program only if that operator is PROGRAM. A null declaration, no operator token or any
        /// other operator gives false.
        /// </summary>
        private static bool IsPLCPRG(IObject obj)
        {
            IPOUObject pou = obj as IPOUObject;
            if (obj == null)
            {
                return false;
            }

            string stDecl = pou.Interface.GetDeclarationSnippet();
            if (stDecl != null)
            {
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDecl, false, false, false, false);
                IToken t;
                Operator ope = Operator.None;
                TokenType tokenType = scanner.GetNext(out t);
                while (tokenType != TokenType.No_More_Tokens)
                {
                    if (t.Type == TokenType.Operator)
                    {
                        ope = scanner.GetOperator(t);
                        break;
                    }
                    tokenType = scanner.GetNext(out t);
                }

                return ope == Operator.Program;
            }
            return false;
        }
    }
}
