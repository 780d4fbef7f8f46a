/*
 * Keeps the tree of SFC elements that forms one implementation body, holds a map from item id to
 * item, and turns the chart into declaration and implementation source text. It registers
 * catalogues of attribute categories, attribute descriptions and enum templates, and offers
 * position lookup, search, replace, refactoring and localization over the items' texts.
 * GetDeclarationSnippet and GetImplementationSnippet work as a pair through cached snippets and
 * branch labels. Before generating, the error check may repair a cloned copy of the chart and
 * generate from that. Static handlers on the object manager add default SFC properties, seed
 * project options, rename the initial step of new actions and copy referenced objects when actions
 * are pasted.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.WorkspaceObject;

namespace PELTELOR.ElreVia.SFCObject
{
    [TypeGuid("{74F81948-1328-492c-B6C1-A9EA72048B28}")]
    [StorageVersion("3.3.0.0")]
	public class SFCImplementationObject : GenericObject2, ISFCImplementationObject2, IRequiresState, IFindReplace2,
		ISupportRefactoring, IEmbeddedObject, ISupportLocalization, ICustomAttributeProvider
	{
		/// <summary>
		/// Root segment of the chart; only replaced through TheRoot, which checks ownership and
		/// hooks element events.
		/// </summary>
		private SFCSegment _root;
		/// <summary>
		/// Branch labels from the last full declaration pass; GetImplementationSnippet passes them
		/// on, and they are null when errors stopped generation.
		/// </summary>
		private LDictionaryCI<IList> _branchLabels;
		/// <summary>
		/// Taken from the owner object when OwnerObject is set; while it is null, AddIds hands out
		/// no ids.
		/// </summary>
		private IUniqueIdGenerator _idGenerator;
		private IObject _ownerObject;
		/// <summary>
		/// One-shot cache: GetDeclarationSnippet stores its result here, and the next
		/// GetDeclarationSnippet or GetImplementationSnippet call clears it.
		/// </summary>
		private string _stDeclarationSnippet;
		/// <summary>
		/// Error text from the last check; an empty string means code can be generated, and it must
		/// be set by GetErrorsAndWarnings before GetImplementationSnippet reads its Length.
		/// </summary>
		private string _stErrorSnippet;
		private string _stWarningSnippet;
		private MetaStepsCollector _metaStepsCollector;
		/// <summary>
		/// Repaired clone made by GetErrorsAndWarnings; when not null, generation walks its root
		/// instead of this object's root.
		/// </summary>
		private ISFCImplementationObject _sfcImplObjCorrected;

		/// <summary>
		/// Shared by all instances: holds the guid of an object while OnObjectAdded adds the
		/// default property to it, so ObjectAdded events for that guid return early during that
		/// time.
		/// </summary>
		private static LDictionary<Guid, IMetaObject> s_MetaObjects = new LDictionary<Guid, IMetaObject>();
		/// <summary>
		/// Project option key that OnObjectModified sets up once; OnProjectClosed clears it when
		/// the primary project closes, so the next modification sets it up again.
		/// </summary>
		private static IOptionKey s_projectOptionsKey = null;

		/// <summary>
		/// Lookup from item id to item, rebuilt after cloning and deserializing and kept current by
		/// the id and hash processors and by HandleItemIdChanged.
		/// </summary>
		private LDictionary<long, ISFCItem> _idToItem = new LDictionary<long, ISFCItem>();

		[DefaultSerialization("Categories")]
		[StorageVersion("3.3.0.0")]
		[StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private LDictionary<Guid, ISFCAttributeCategory> _categories = new LDictionary<Guid, ISFCAttributeCategory>();

		[DefaultSerialization("Attributes")]
		[StorageVersion("3.3.0.0")]
		[StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private LDictionary<Guid, ISFCAttributeDescription> _attributes = new LDictionary<Guid, ISFCAttributeDescription>();

		[DefaultSerialization("EnumTemplates")]
		[StorageVersion("3.3.0.0")]
		[StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private LDictionary<Guid, IEnumValueTemplate> _enumTemplates = new LDictionary<Guid, IEnumValueTemplate>();

		/// <summary>
		/// Id used in the prefix of the implementation snippet; -1 means none has been given, and
		/// the OwnerObject setter takes one from the generator only then.
		/// </summary>
		[DefaultSerialization("ImplId")]
		[StorageVersion("4.3.0.0")]
		[StorageDefaultValue(-1L)]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		protected long _implId = -1L;

		/// <summary>
		/// Resolved on first use; it is null if the refactoring service helper does not implement
		/// IRefactoringHelper3.
		/// </summary>
		private static IRefactoringHelper3 RefactoringHelper3
		{
			get { return s_refactoringHelper3.Value; }
		}

		private static readonly Lazy<IRefactoringHelper3> s_refactoringHelper3 = new Lazy<IRefactoringHelper3>(
			() =>
			{
				object e = APEnvironment.RefactoringService.Helper;
				return e as IRefactoringHelper3;
			});

		/// <summary>
		/// Each instance subscribes to ObjectLoaded so it can check its ids and the meta-steps flag
		/// once the project object has loaded.
		/// </summary>
		public SFCImplementationObject()
		{
			// Assigning through the property runs HandleElementAdded, so the fresh root is hooked
			// to events from the start.
			TheRoot = new SFCSegment();
			APEnvironment.ObjectMgr.ObjectLoaded += new ObjectEventHandler(OnObjectLoaded);
		}

		/// <summary>
		/// Runs once per type: the handlers below serve every SFC implementation, so they are
		/// static and find their objects through the event arguments.
		/// </summary>
		static SFCImplementationObject()
		{
			APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
			APEnvironment.ObjectMgr.ObjectAdding += new ObjectAddingEventHandler(OnObjectAdding);
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
			APEnvironment.ObjectMgr.ProjectClosed += new ProjectClosedEventHandler(OnProjectClosed);
			// Paste interception is only wired when the object manager offers it.
			ISVInterceptionProvider interceptionProvider = APEnvironment.ObjectMgr as ISVInterceptionProvider;
			if (interceptionProvider != null)
				interceptionProvider.SVNodesPastingInterception += new SVNodesPastingInterceptionHandler(OnSVNodesPastingInterception);
		}

        static readonly string POSITION = Strings.Position;

		public ISFCSegment Root
		{
			get { return TheRoot; }
		}

		[DefaultSerialization("Root")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private SFCSegment TheRoot
		{
			get { return _root; }
			set
			{
				if (value == null)
					throw new ArgumentNullException();
				if (value.IdParent != value.IDVOID)
					throw new ArgumentException("The list is already owned by another object.");
				if (_root != null)
					DetachFromEvents(_root);
				_root = value;
				HandleElementAdded(this, new SFCElementEventArgs(_root));
			}
		}

		/// <summary>
		/// Root to generate from: the repaired clone's root if GetErrorsAndWarnings made one,
		/// otherwise this object's own.
		/// </summary>
		private ISFCSegment RootAlternative
		{
			get
			{
				if (_sfcImplObjCorrected != null)
					return _sfcImplObjCorrected.Root;
				return Root;
			}
		}

		private ISFCImplementationObject ThisAlternative
		{
			get
			{
				if (_sfcImplObjCorrected == null)
					return this;
				return _sfcImplObjCorrected;
			}
		}

		/// <summary>
		/// The clone gets a fresh id map built from its own items, so lookups never return items of
		/// the source object.
		/// </summary>
		public override void AfterClone()
		{
			base.AfterClone();
			_idToItem.Clear();
			SFCHashProcessor hashProcessor = new SFCHashProcessor(this, false);
			_root.Accept(hashProcessor);
		}

		/// <summary>
		/// After loading, the id map is rebuilt, the factories' categories and attributes are added
		/// again over the stored ones with the same id, and the stored enum templates are handed
		/// back to the generic value factory.
		/// </summary>
		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			_idToItem.Clear();
			SFCHashProcessor hashProcessor = new SFCHashProcessor(this, false);
			_root.Accept(hashProcessor);
			AddCategoriesAndAttributes();
			IGenericValueFactory valueFactory = APEnvironment.CreateGenericValueFactory();
			foreach (IEnumValueTemplate template in _enumTemplates.Values)
				valueFactory.AddEnumValueTemplate(template);
		}

		/// <summary>
		/// Reads the void id from a throwaway SFCItem, so it matches whatever value items use for
		/// "no id".
		/// </summary>
		public long IDVOID
		{
			get
			{
				SFCItem item = new SFCItem();
				return item.IDVOID;
			}
		}

		public ISFCItem FindItem(long nId)
		{
			ISFCItem item;
			if (_idToItem.TryGetValue(nId, out item))
				return item;
			return null;
		}

		/// <summary>
		/// Walks the parents of element up to the nearest macro, puts that macro's name in front of
		/// stPath, and then repeats from the macro. For an element in macro M2 inside macro M1 with
		/// divider ".", the first pass gives "M2" and the second gives "M1.M2". Elements with no
		/// macro above them keep stPath unchanged.
		/// </summary>
		public string GetElementPath(ISFCElement element, string stPath, string stDevider)
		{
			if (element.IdParent != IDVOID)
			{
				for (ISFCElement parent = GetElement(FindItem(element.IdParent)); parent != null; parent = GetElement(FindItem(parent.IdParent)))
				{
					ISFCMacro macro = parent as ISFCMacro;
					if (macro != null)
					{
						// The divider goes in only between names, never before the first one.
						if (stPath != string.Empty)
							stPath = stPath.Insert(0, stDevider);
						stPath = stPath.Insert(0, macro.Name.Value.Value);
						return GetElementPath(macro, stPath, stDevider);
					}
				}
			}
			return stPath;
		}

		public void RemoveItem(long nId)
		{
			_idToItem.Remove(nId);
		}

		public void AddItem(ISFCItem item)
		{
			// Items still holding the void id are not stored, so they cannot be found by id.
			if (item.Id != item.IDVOID)
				_idToItem[item.Id] = item;
		}

		/// <summary>
		/// Items that are not elements themselves, such as attributes, resolve to the nearest
		/// element up the parent chain; the assert guards against an item that names itself as
		/// parent, which would recurse forever.
		/// </summary>
		public ISFCElement GetElement(ISFCItem item)
		{
			if (item == null)
				return null;
			if (item.Element != null)
				return item.Element;
			Debug.Assert(item.IdParent != item.Id);
			return GetElement(FindItem(item.IdParent));
		}

		public ISFCElement GetElement(long id)
		{
			return GetElement(FindItem(id));
		}

		/// <summary>
		/// Builds a text such as "&lt;class&gt; M1.S1" for a combined position: the element's class
		/// name followed by its macro path and name. For an action association the owning step's
		/// name is appended after " / ", and for an attribute of a step the attribute's title
		/// replaces the class name. It returns null for the void position, an unknown id or a
		/// missing class name.
		/// </summary>
		public string GetPositionText(long nPosition)
		{
			if (nPosition != IDVOID)
			{
				long nId;
				short nOffset;
				// A position packs an item id and a short offset; only the id matters here.
				PositionHelper.SplitPosition(nPosition, out nId, out nOffset);
				ISFCItem item = FindItem(nId);
				if (item != null)
				{
					ISFCElement element = GetElement(item);
					if (element != null)
					{
						string stAttributeTitle = string.Empty;
						if (item is ISFCAttribute)
							stAttributeTitle = GetAttributeDescription((item as ISFCAttribute).AttributeId).Title;
						string stPath = GetElementPath(element, "", ".");
						if (stPath.Length > 0)
							stPath += ".";
						stPath += element.Name.Value.Value;
						SFCElementFactory elementFactory = new SFCElementFactory();
						string stClassName = elementFactory.GetElementClassName(element);
						if (element is ISFCActionAssociation)
						{
							ISFCActionAssociation association = element as ISFCActionAssociation;
							ISFCStep step = GetElement(association.IdParent) as ISFCStep;
							if (step != null)
								stPath = stPath + " / " + step.Name.Value.Value;
						}
						if (element is ISFCStep && stAttributeTitle != string.Empty)
							stClassName = stAttributeTitle;
						if (stClassName != null)
							return string.Format("{0} {1}", stClassName, stPath);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Setting a non-null owner takes the owner's id generator, lets the first pass bring the
		/// generator in line with the ids already in the tree, gives _implId a value if it has
		/// none, and lets the second pass add the ids items are missing. The order matters: new ids
		/// must not collide with ones already used.
		/// </summary>
		public IObject OwnerObject
		{
			get { return _ownerObject; }
			set
			{
				_ownerObject = value;
				if (_ownerObject != null)
				{
					_idGenerator = _ownerObject.UniqueIdGenerator;
					SFCIdProcessor initProcessor = new SFCIdProcessor(this, _idGenerator, SFCIdProcessorMode.InitIdGenerator);
					Root.Accept(initProcessor);
					if (_implId == -1L)
						_implId = _idGenerator.GetNext(true);
					SFCIdProcessor addProcessor = new SFCIdProcessor(this, _idGenerator, SFCIdProcessorMode.AddIds);
					Root.Accept(addProcessor);
				}
			}
		}

		/// <summary>
		/// Runs once the object has loaded: ids that also name a line in the owner's textual
		/// declaration document clash, so each clashing SFCItem gets a new id from the generator
		/// and its old key is removed from the map.
		/// </summary>
		private void CheckConsistency(IMetaObjectStub metaStub)
		{
			if (_idToItem == null || _idGenerator == null)
				return;
			ITextDocument2 textDocument = GetInterface(metaStub);
			if (textDocument != null)
			{
				// Clashes are gathered first because changing an item's id while the dictionary is
				// being enumerated would break the loop.
				List<KeyValuePair<long, ISFCItem>> conflicts = new List<KeyValuePair<long, ISFCItem>>();
				foreach (KeyValuePair<long, ISFCItem> pair in _idToItem)
				{
					if (textDocument.FindLineById(pair.Key) >= 0 && pair.Value is SFCItem)
						conflicts.Add(pair);
				}
				foreach (KeyValuePair<long, ISFCItem> conflict in conflicts)
				{
					long nOldId = conflict.Key;
					long nNewId = _idGenerator.GetNext(true);
					(conflict.Value as SFCItem).Id = nNewId;
					_idToItem.Remove(nOldId);
				}
			}
		}

		/// <summary>
		/// If the stored property has meta steps switched on but the feature is off for the
		/// project, the global option flag is cleared and the object is saved with the flag's Use
		/// set to false.
		/// </summary>
		private void CheckMetaStepConsistency(IMetaObjectStub metaStub)
		{
			SFCProperty prop = (metaStub != null ? metaStub.GetProperty(SFCProperty.Guid) : null) as SFCProperty;
			if (prop != null)
			{
				ISFCPropertyFlagData flagData = prop.GetFlagData(Flags.MetaSteps);
				if (flagData.Use && !Common.MetaStepsFeatureEnabled(metaStub.ProjectHandle))
				{
					OptionsHelper.SetFlagUse(Flags.MetaSteps, false);
					IMetaObject metaObject = null;
					// Any failure while saving is swallowed; the finally block hands back an
					// object that is still open for modifying.
					try
					{
						metaObject = APEnvironment.ObjectMgr.GetObjectToModify(metaStub.ProjectHandle, metaStub.ObjectGuid);
						ISFCPropertyFlagData newFlagData = prop.GetFlagData(Flags.MetaSteps);
						newFlagData.Use = false;
						flagData.AssignFrom(newFlagData);
						metaObject.AddProperty(prop);
						APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
					}
					catch
					{
					}
					finally
					{
						if (metaObject != null && metaObject.IsToModify)
							APEnvironment.ObjectMgr.SetObject(metaObject, false, null);
					}
				}
			}
		}

		/// <summary>
		/// Returns the declaration text document only when metaStub is this object's own owner and
		/// the owner is a POU whose declaration is textual; in every other case it returns null.
		/// </summary>
		private ITextDocument2 GetInterface(IMetaObjectStub metaStub)
		{
			int? nOwnerProjectHandle = OwnerObject?.MetaObject?.ProjectHandle;
			if (nOwnerProjectHandle == metaStub.ProjectHandle)
			{
				Guid? ownerGuid = OwnerObject?.MetaObject?.ObjectGuid;
				if (ownerGuid.HasValue && ownerGuid.Value == metaStub.ObjectGuid)
				{
					if (typeof(IPOUObject).IsAssignableFrom(metaStub != null ? metaStub.ObjectType : null))
					{
						IVarDeclObject varDecl = (OwnerObject?.MetaObject?.Object as IPOUObject)?.Interface;
						if (varDecl is ITextVarDeclObject)
							return (varDecl as ITextVarDeclObject).TextDocument as ITextDocument2;
					}
				}
			}
			return null;
		}

		public ISFCAttributeCategory GetCategory(Guid guidCategory)
		{
			ISFCAttributeCategory category;
			if (_categories.TryGetValue(guidCategory, out category))
				return category;
			return null;
		}

		public ISFCAttributeDescription GetAttributeDescription(Guid attribute)
		{
			ISFCAttributeDescription description;
			if (_attributes.TryGetValue(attribute, out description))
				return description;
			return null;
		}

		/// <summary>
		/// Adding with an id already present replaces the stored entry; the assert requires a
		/// non-empty id.
		/// </summary>
		public ISFCAttributeCategory AddCategory(ISFCAttributeCategory category)
		{
			Debug.Assert(category.Id != Guid.Empty);
			_categories[category.Id] = category;
			return category;
		}

		public ISFCAttributeDescription AddAttribute(ISFCAttributeDescription attribute)
		{
			Debug.Assert(attribute.Id != Guid.Empty);
			_attributes[attribute.Id] = attribute;
			return attribute;
		}

		/// <summary>
		/// The item may move the offset and change the length, such as to widen to a whole word
		/// when bWord is set, so the position is packed again from the adjusted offset.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			long nId;
			short nOffset;
			PositionHelper.SplitPosition(nPosition, out nId, out nOffset);
			ISFCItem item = FindItem(nId);
			if (item != null)
			{
				string stContent = item.GetContentString(ref nOffset, ref nLength, bWord);
				nPosition = PositionHelper.CombinePosition(nId, nOffset);
				return stContent;
			}
			return null;
		}

		/// <summary>
		/// The first call computes the declarations, stores them in the one-shot cache and returns
		/// them; a second call straight after returns the cached text and clears it. This lets
		/// GetImplementationSnippet know whether a fresh declaration pass has already run.
		/// </summary>
		public string GetDeclarationSnippet()
		{
			if (_stDeclarationSnippet != null)
			{
				string stCached = _stDeclarationSnippet;
				_stDeclarationSnippet = null;
				return stCached;
			}
			// Refreshes _stErrorSnippet and _stWarningSnippet and may build the repaired clone
			// that RootAlternative and ThisAlternative return.
			GetErrorsAndWarnings();
			string stDeclarations;
			string stNamespace = null;
			SFCProperty prop = GetSFCProperty();
			if (prop != null)
				stNamespace = prop.LibNamespace;
			// Three outcomes: with no errors and no transition-variable errors the full
			// declarations are collected; with transition-variable errors only the flag
			// declarations are emitted; with chart errors the flag declarations plus surrogate
			// declarations are emitted. Branch labels are kept only in the first case.
			if (_stErrorSnippet.Length == 0)
			{
				SFCTransitionVars transitionVars = new SFCTransitionVars();
				RootAlternative.Accept(transitionVars);
				_stErrorSnippet = transitionVars.ErrorSnippet;
				if (_stErrorSnippet.Length == 0)
				{
					SFCDeclarationsCollector collector = new SFCDeclarationsCollector(ThisAlternative, stNamespace, prop);
					RootAlternative.Accept(collector);
					// Meta-step declarations come from the same pass so that the collector can
					// append them to its own declarations.
					_metaStepsCollector = CreateMetaSFCStepInformation(stNamespace, prop, _ownerObject);
					if (_metaStepsCollector != null)
						collector.AdditionalDeclarations = _metaStepsCollector.GetDeclarationSnippetExtension();
					ResetGlobalFlagsForLibraries(prop);
					stDeclarations = collector.Declarations;
					_branchLabels = collector.BranchLabels;
				}
				else
				{
					// Transition-variable errors become the error snippet, so
					// GetImplementationSnippet takes its error branch.
					SFCDeclarationsCollector collector = new SFCDeclarationsCollector(ThisAlternative, stNamespace, prop);
					stDeclarations = collector.FlagDeclarations;
					_branchLabels = null;
				}
			}
			else
			{
				SFCDeclarationsCollector collector = new SFCDeclarationsCollector(ThisAlternative, stNamespace, prop);
				stDeclarations = collector.FlagDeclarations;
				SFCSurrogateDeclarationsCollector surrogateCollector = new SFCSurrogateDeclarationsCollector(stNamespace);
				// Surrogate declarations are collected from the unrepaired root, since with errors
				// there is nothing to repair from.
				Root.Accept(surrogateCollector);
				stDeclarations += surrogateCollector.SurrogateDeclaration;
				_branchLabels = null;
			}
			_stDeclarationSnippet = stDeclarations;
			return stDeclarations;
		}

		/// <summary>
		/// Reuses a fresh declaration pass if one is cached (and clears it); otherwise it runs one
		/// to refresh errors, warnings and branch labels. The text is the warnings, a "{nobp}"
		/// line, either the implementations or the errors plus surrogate code, and a "{bp}" line,
		/// all preceded by the id prefix; with _implId 42 it starts "{p 42}".
		/// </summary>
		public string GetImplementationSnippet()
		{
			if (_stDeclarationSnippet == null)
				GetDeclarationSnippet();
			else
				_stDeclarationSnippet = null;

			LStringBuilder builder = new LStringBuilder(_stWarningSnippet);
			builder.Append("{nobp}\r\n");
			if (_stErrorSnippet.Length == 0)
			{
				string stNamespace = null;
				SFCProperty prop = GetSFCProperty();
				if (prop != null)
					stNamespace = prop.LibNamespace;
				string stPouName = null;
				IMetaObjectStub pouStub = GetPOUObject();
				if (pouStub != null)
					stPouName = pouStub.Name;
				SFCImplementationsCollector collector = new SFCImplementationsCollector(_branchLabels, stNamespace, stPouName, prop, pouStub, OwnerObject);
				RootAlternative.Accept(collector);
				builder.Append(collector.Implementations);
			}
			else
			{
				builder.Append(_stErrorSnippet);
				SFCSurrogateImplementationsCollector surrogateCollector = new SFCSurrogateImplementationsCollector();
				Root.Accept(surrogateCollector);
				builder.Append(surrogateCollector.SurrogateImplementation);
			}
			builder.Append("{bp}\r\n");
			// The prefix goes in last so it stays in front of the warnings.
			builder.Insert(0, string.Format("{{p {0}}}", _implId));
			return builder.ToString();
		}

		/// <summary>
		/// Returns null and clears the stored meta-step entries for this owner when the owner is
		/// missing, the feature is off for the project or the flag is not used; otherwise it
		/// collects meta steps from the generation root and post-processes them.
		/// </summary>
		private MetaStepsCollector CreateMetaSFCStepInformation(string stNamespace, SFCProperty prop, IObject ownerObject)
		{
			if (ownerObject == null || ownerObject.MetaObject == null)
				return null;
			ISFCPropertyFlagData flagData = prop.GetFlagData(Flags.MetaSteps);
			if (!Common.MetaStepsFeatureEnabled(ownerObject.MetaObject.ProjectHandle) || !flagData.Use)
			{
				MetaStepsType.CleanUpDict(ownerObject.MetaObject.ProjectHandle, MetaStepsType.GetPrefixedName(ownerObject.MetaObject.Name), true);
				return null;
			}
			MetaStepsCollector collector = new MetaStepsCollector(stNamespace, ownerObject);
			RootAlternative.Accept(collector);
			collector.DoPostProcessing();
			return collector;
		}

		/// <summary>
		/// Asks every registered attribute factory for its categories and attribute descriptions
		/// and stores them by id. Each category without a factory guid, and each description, is
		/// stamped with the type guid of the factory that made it.
		/// </summary>
		public void AddCategoriesAndAttributes()
		{
			foreach (ISFCAttributeFactory factory in APEnvironment.SFCAttributeFactories)
			{
				ISFCAttributeCategory[] categories = factory.CreateCategories();
				if (categories != null)
				{
					foreach (ISFCAttributeCategory category in categories)
					{
						Debug.Assert(category is SFCAttributeCategory);
						ISFCAttributeCategory added = AddCategory(category);
						if (added != null && added.Factory == Guid.Empty)
							added.Factory = SFCImplementationObjectFactory.TypeGuid(factory.GetType());
					}
				}
				ISFCAttributeDescription[] descriptions = factory.CreateAttributeDescriptions();
				if (descriptions != null)
				{
					foreach (ISFCAttributeDescription description in descriptions)
					{
						Debug.Assert(description is SFCAttributeDescription);
						if (description != null)
							description.Factory = SFCImplementationObjectFactory.TypeGuid(factory.GetType());
						AddAttribute(description);
					}
				}
			}
		}

		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			SFCTextsCollector collector = new SFCTextsCollector(this);
			Root.Accept(collector);
			SearchableTextBlock[] blocks = collector.TextBlocks;
			Debug.Assert(blocks != null);
			return blocks;
		}

		/// <summary>
		/// Splices the replacement into an attribute's value at the position's offset. With value
		/// "abcdef", offset 2, length 3 and replacement "X", the result is "abXf". Items that are
		/// not attributes, and empty values, are left as they are.
		/// </summary>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			long nId;
			short nOffset;
			PositionHelper.SplitPosition(nPosition, out nId, out nOffset);
			ISFCAttribute attribute = FindItem(nId) as ISFCAttribute;
			if (attribute != null)
			{
				string stValue = attribute.Value.Value;
				if (!string.IsNullOrEmpty(stValue))
				{
					stValue = stValue.Remove(nOffset, nLength);
					stValue = stValue.Insert(nOffset, stReplacement);
					attribute.Value.Value = stValue;
				}
			}
		}

		/// <summary>
		/// Fires for every object loaded, so CheckConsistency compares project and guid with this
		/// object's owner before it acts.
		/// </summary>
		private void OnObjectLoaded(object sender, ObjectEventArgs e)
		{
			IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			CheckConsistency(metaStub);
			CheckMetaStepConsistency(metaStub);
		}

		/// <summary>
		/// When an object that embeds an SFC implementation is added without an SFC property, a
		/// property set to current defaults, with UseDefaults on, is added and saved.
		/// </summary>
		private static void OnObjectAdded(object sender, ObjectEventArgs e)
		{
			int nProjectHandle = e.ProjectHandle;
			Guid objectGuid = e.ObjectGuid;
			if (s_MetaObjects.ContainsKey(objectGuid))
				return;
			IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			Type[] embeddedTypes = metaStub.EmbeddedObjectTypes;
			bool bHasSfcImplementation = false;
			// One matching embedded type is enough to treat the object as SFC.
			foreach (Type type in embeddedTypes)
			{
				if (typeof(ISFCImplementationObject2).IsAssignableFrom(type))
				{
					bHasSfcImplementation = true;
					break;
				}
			}
			if (bHasSfcImplementation)
			{
				SFCProperty prop = metaStub.GetProperty(SFCProperty.Guid) as SFCProperty;
				if (prop == null)
				{
					IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, objectGuid);
					if (metaObject != null)
					{
						try
						{
							// Registered before the save and removed after it in the finally
							// block, so ObjectAdded events for this guid during the save return
							// early.
							s_MetaObjects.Add(objectGuid, metaObject);
							prop = new SFCProperty();
							prop.SetToCurrentDefaults();
							prop.UseDefaults = true;
							metaObject.AddProperty(prop);
						}
						finally
						{
							APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
							s_MetaObjects.Remove(objectGuid);
						}
					}
				}
			}
		}

		/// <summary>
		/// Only new objects, not pasted ones, are touched. When an action's first embedded object
		/// is an SFC implementation whose root has exactly three elements, a step "Init" at index 0
		/// and a jump "Init" at index 2, both are renamed after the action: an action named "Move"
		/// gets "Init_Move".
		/// </summary>
		private static void OnObjectAdding(object sender, ObjectAddingEventArgs e)
		{
			if (e is ObjectAddingEventArgs2 && (e as ObjectAddingEventArgs2).PastedObject == null)
			{
				if (typeof(IActionObject).IsAssignableFrom(e.Object.GetType()) && e.Object.EmbeddedObjects.Length != 0
					&& typeof(ISFCImplementationObject).IsAssignableFrom(e.Object.EmbeddedObjects[0].GetType()))
				{
					ISFCImplementationObject implementation = e.Object.EmbeddedObjects[0] as ISFCImplementationObject;
					if (implementation.Root.ElementCount == 3)
					{
						ISFCStep step = implementation.Root.GetElement(0) as ISFCStep;
						ISFCJump jump = implementation.Root.GetElement(2) as ISFCJump;
						if (step != null && jump != null && step.Name.Value.Value == "Init" && jump.Name.Value.Value == "Init")
						{
							step.Name.Value.Value = "Init_" + e.Name;
							jump.Name.Value.Value = "Init_" + e.Name;
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets up the project option key only once per primary project. If the project already has
		/// the options subkey it is just kept. Otherwise, when a modified object embeds an SFC
		/// implementation and plugin options exist, the plugin values are copied into a new project
		/// subkey and the project options are written into the options workspace object.
		/// </summary>
		private static void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			if (s_projectOptionsKey != null)
				return;
			IOptionKey projectRootKey = APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project);
			if (projectRootKey.HasSubKey(OptionsHelper.SUB_KEY))
			{
				s_projectOptionsKey = projectRootKey.OpenSubKey(OptionsHelper.SUB_KEY);
				return;
			}
			IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if (metaStub == null)
				return;
			Type[] embeddedTypes = metaStub.EmbeddedObjectTypes;
			if (embeddedTypes == null)
				return;
			// Stops after the first matching embedded type, so options are copied at most once per
			// call.
			for (int i = embeddedTypes.Length - 1; i >= 0; i--)
			{
				if (typeof(ISFCImplementationObject).IsAssignableFrom(embeddedTypes[i]))
				{
					IOptionKey pluginKey = APEnvironment.OptionStorage.GetRootKey(OptionRoot.Plugin).OpenSubKey(OptionsHelper.SUB_KEY);
					if (pluginKey != null)
					{
						s_projectOptionsKey = APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(OptionsHelper.SUB_KEY);
						foreach (string stValueName in pluginKey.ValueNames)
							s_projectOptionsKey[stValueName] = pluginKey[stValueName];
						if (pluginKey.HasValue(OptionsHelper.LIBRARY_TITLE, typeof(string)))
							s_projectOptionsKey[OptionsHelper.LIBRARY_TITLE] = (string)pluginKey[OptionsHelper.LIBRARY_TITLE];
						if (pluginKey.HasValue(OptionsHelper.LIBRARY_COMPANY, typeof(string)))
							s_projectOptionsKey[OptionsHelper.LIBRARY_COMPANY] = (string)pluginKey[OptionsHelper.LIBRARY_COMPANY];
						if (pluginKey.HasValue(OptionsHelper.LIBRARY_VERSION, typeof(string)))
							s_projectOptionsKey[OptionsHelper.LIBRARY_VERSION] = (string)pluginKey[OptionsHelper.LIBRARY_VERSION];
						if (pluginKey.HasValue(OptionsHelper.LIBRARY_NAMESPACE, typeof(string)))
							s_projectOptionsKey[OptionsHelper.LIBRARY_NAMESPACE] = (string)pluginKey[OptionsHelper.LIBRARY_NAMESPACE];
						if (pluginKey.HasValue(OptionsHelper.CALCACTIVETRANSONLY, typeof(string)))
							s_projectOptionsKey[OptionsHelper.CALCACTIVETRANSONLY] = (bool)pluginKey[OptionsHelper.CALCACTIVETRANSONLY];

						IMetaObject optionsObject = null;
						try
						{
							optionsObject = OptionsHelper.GetOptionsObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle);
							if (optionsObject != null && optionsObject.IsToModify)
							{
								IWorkspaceObject workspace = optionsObject.Object as IWorkspaceObject;
								Debug.Assert(workspace != null);
								// The whole project option store is serialized into the
								// workspace's option data so it is saved with the project.
								using (ChunkedMemoryStream stream = new ChunkedMemoryStream())
								{
									APEnvironment.OptionStorage.Save(OptionRoot.Project, stream);
									workspace.OptionData = stream.ToArray();
								}
							}
						}
						catch (Exception)
						{
						}
						finally
						{
							if (optionsObject != null)
								APEnvironment.ObjectMgr.SetObject(optionsObject, true, null);
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Only closing the primary project resets the key, so the next modification there copies
		/// the options again.
		/// </summary>
		private static void OnProjectClosed(object sender, ProjectClosedEventArgs e)
		{
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject != null && e.ProjectHandle == primaryProject.Handle)
				s_projectOptionsKey = null;
		}

		#region ElementEvents

		private WeakMulticastDelegate _ehElementAdded;
		private WeakMulticastDelegate _ehElementRemoved;
		private WeakMulticastDelegate _ehItemIdChanged;
		private WeakMulticastDelegate _ehAttributeValueChanged;

		public event SFCElementEventHandler ElementAdded
		{
			add { _ehElementAdded = WeakMulticastDelegate.CombineUnique(_ehElementAdded, value); }
			remove { _ehElementAdded = WeakMulticastDelegate.Remove(_ehElementAdded, value); }
		}

		public event SFCElementEventHandler ElementRemoved
		{
			add { _ehElementRemoved = WeakMulticastDelegate.CombineUnique(_ehElementRemoved, value); }
			remove { _ehElementRemoved = WeakMulticastDelegate.Remove(_ehElementRemoved, value); }
		}

		public event SFCItemIdChangedEventHandler ItemIdChanged
		{
			add { _ehItemIdChanged = WeakMulticastDelegate.CombineUnique(_ehItemIdChanged, value); }
			remove { _ehItemIdChanged = WeakMulticastDelegate.Remove(_ehItemIdChanged, value); }
		}

		public event SFCAttributeValueChangedEventHandler AttributeValueChanged
		{
			add { _ehAttributeValueChanged = WeakMulticastDelegate.CombineUnique(_ehAttributeValueChanged, value); }
			remove { _ehAttributeValueChanged = WeakMulticastDelegate.Remove(_ehAttributeValueChanged, value); }
		}

		/// <summary>
		/// Listeners are called with this object as sender and the original arguments.
		/// </summary>
		protected virtual void OnElementAdded(SFCElementEventArgs e)
		{
			if (_ehElementAdded != null)
				_ehElementAdded.Invoke(new object[] { this, e });
		}

		protected virtual void OnElementRemoved(SFCElementEventArgs e)
		{
			if (_ehElementRemoved != null)
				_ehElementRemoved.Invoke(new object[] { this, e });
		}

		protected virtual void OnItemIdChanged(SFCItemIdChangedEventArgs e)
		{
			if (_ehItemIdChanged != null)
				_ehItemIdChanged.Invoke(new object[] { this, e });
		}

		protected virtual void OnAttributeValueChanged(SFCAttributeValueChangedEventArgs e)
		{
			if (_ehAttributeValueChanged != null)
				_ehAttributeValueChanged.Invoke(new object[] { this, e });

		}

		/// <summary>
		/// On an added element the order is: remember its enum templates, hook its events, give it
		/// ids, and only then tell listeners, so they see an element that already has ids and can
		/// be found.
		/// </summary>
		private void HandleElementAdded(object sender, SFCElementEventArgs e)
		{
			StoreEnumTemplates(e.Element);
			AttachToEvents(e.Element);
			AddIds(e.Element);
			OnElementAdded(e);
		}

		/// <summary>
		/// Listeners are told first, while the element's ids are still in the map; its events are
		/// then unhooked and its ids removed.
		/// </summary>
		private void HandleElementRemoved(object sender, SFCElementEventArgs e)
		{
			OnElementRemoved(e);
			DetachFromEvents(e.Element);
			RemoveIds(e.Element);
		}

		/// <summary>
		/// An item whose id changed is stored under its new id before listeners hear of it.
		/// </summary>
		private void HandleItemIdChanged(object sender, SFCItemIdChangedEventArgs e)
		{
			AddItem(e.Item);
			OnItemIdChanged(e);
		}

		/// <summary>
		/// An added attribute is handled like an element for templates and ids but raises no
		/// ElementAdded event.
		/// </summary>
		private void HandleAttributeAdded(object sender, SFCAttributeEventArgs e)
		{
			StoreEnumTemplates(e.Element);
			AddIds(e.Element);
		}

		private void HandleAttributeValueChanged(object sender, SFCAttributeValueChangedEventArgs e)
		{
			OnAttributeValueChanged(e);
		}

		/// <summary>
		/// The processor walks the whole subtree, so every nested element and attribute gets the
		/// handlers; the final true means subscribe.
		/// </summary>
		void AttachToEvents(ISFCElement element)
		{
			Debug.Assert(element != null);
			SFCEventProcessor processor = new SFCEventProcessor(
				new SFCElementEventHandler(HandleElementAdded),
				new SFCElementEventHandler(HandleElementRemoved),
				new SFCItemIdChangedEventHandler(HandleItemIdChanged),
				new SFCAttributeEventHandler(HandleAttributeAdded),
				new SFCAttributeValueChangedEventHandler(HandleAttributeValueChanged),
				true);
			element.Accept(processor);
		}

		/// <summary>
		/// Same handlers as AttachToEvents; the final false means unsubscribe.
		/// </summary>
		void DetachFromEvents(ISFCElement element)
		{
			Debug.Assert(element != null);

			SFCEventProcessor processor = new SFCEventProcessor(
				new SFCElementEventHandler(HandleElementAdded),
				new SFCElementEventHandler(HandleElementRemoved),
				new SFCItemIdChangedEventHandler(HandleItemIdChanged),
				new SFCAttributeEventHandler(HandleAttributeAdded),
				new SFCAttributeValueChangedEventHandler(HandleAttributeValueChanged),
				false);
			element.Accept(processor);
		}

		#endregion ElementEvents

		/// <summary>
		/// Does nothing until an owner has provided an id generator; the OwnerObject setter gives
		/// ids to everything then. New ids are handed out first, then the subtree's items are
		/// entered into the id map.
		/// </summary>
		private void AddIds(ISFCElement element)
		{
			Debug.Assert(element != null);
			if (_idGenerator != null)
			{
				SFCIdProcessor idProcessor = new SFCIdProcessor(this, _idGenerator, SFCIdProcessorMode.AddNewIds);
				element.Accept(idProcessor);
				SFCHashProcessor hashProcessor = new SFCHashProcessor(this, false);
				element.Accept(hashProcessor);
			}
		}

		/// <summary>
		/// The hash processor in removal mode takes the subtree's items out of the id map.
		/// </summary>
		private void RemoveIds(ISFCElement element)
		{
			SFCHashProcessor hashProcessor = new SFCHashProcessor(this, true);
			element.Accept(hashProcessor);
		}

		/// <summary>
		/// The element must be an attribute container, as the cast requires; every enum-valued
		/// attribute adds its template.
		/// </summary>
		private void StoreEnumTemplates(ISFCElement element)
		{
			foreach (ISFCAttribute attribute in ((ISFCAttributeContainer)element).Attributes)
			{
				IEnumValue enumValue = attribute.Value as IEnumValue;
				if (enumValue != null)
					AddEnumTemplate(enumValue.Template);
			}
		}

		/// <summary>
		/// The first template stored for a template guid is kept; later ones with the same guid are
		/// ignored.
		/// </summary>
		private void AddEnumTemplate(IEnumValueTemplate template)
		{
			if (!_enumTemplates.ContainsKey(template.TemplateGuid))
				_enumTemplates[template.TemplateGuid] = template;
		}

		/// <summary>
		/// Makes sure the SFC library is present, checks the chart, and records errors and
		/// warnings. When the version manager reports one of the accepted ranges and the check
		/// found fixable structures, it clones the object, moves those elements in the clone,
		/// checks the clone again and uses its results instead. The original is never changed
		/// structurally; only transition references on the original root are cleared and then set
		/// again from the clone's items.
		/// </summary>
		private void GetErrorsAndWarnings()
		{
			TryToInsertSfcLibrary();
			string stPouName = null;
			IMetaObjectStub pouStub = GetPOUObject();
			if (pouStub != null)
				stPouName = pouStub.Name;
			SFCErrorCollector errorCollector = new SFCErrorCollector(this, stPouName, IsPOUImplementation ? _ownerObject.MetaObject : null);
			Root.Accept(errorCollector);
			errorCollector.CheckForGlobalErrors();
			_stErrorSnippet = errorCollector.Errors;
			_stWarningSnippet = errorCollector.Warnings;
			// Any clone from an earlier run is dropped, so RootAlternative falls back to the
			// original unless a new repair happens.
			_sfcImplObjCorrected = null;
			SFCTransitionReferencesRemover referencesRemover = new SFCTransitionReferencesRemover();
			Root.Accept(referencesRemover);

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0)
				|| (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 90) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0)))
			{
				if (errorCollector.ReparableTransitions.Length != 0 || errorCollector.ReparableSteps.Length != 0 || errorCollector.ReparableStepsCase3.Length != 0)
				{
					// The clone is looked up by the ids of the original's elements, which relies
					// on the clone keeping the same item ids.
					_sfcImplObjCorrected = Clone() as ISFCImplementationObject;

					// Fixable transition: it directly follows a branch with more than one segment
					// in its parent segment, so it is moved to the end of the branch's first
					// segment.
					for (int i = 0; i < errorCollector.ReparableTransitions.Length; i++)
					{
						ISFCTransition transition = errorCollector.ReparableTransitions[i];
						Debug.Assert(transition != null);
						ISFCTransition correctedTransition = _sfcImplObjCorrected.GetElement(transition.Id) as ISFCTransition;
						Debug.Assert(correctedTransition != null);
						ISFCSegment segment = _sfcImplObjCorrected.GetElement(correctedTransition.IdParent) as ISFCSegment;
						Debug.Assert(segment != null);
						int nIndex = ((ISFCContainer)segment).Find(_sfcImplObjCorrected.GetElement(correctedTransition.Id));
						Debug.Assert(nIndex > 0);
						ISFCBranch branch = segment.GetElement(nIndex - 1) as ISFCBranch;
						Debug.Assert(branch != null);
						Debug.Assert(branch.SegmentCount > 1);
						((ISFCContainer)segment).Remove(nIndex);
						branch.GetSegment(0).AppendElement(correctedTransition);
					}

					// Fixable step of the second kind: it sits inside a branch segment and is
					// moved to the end of the segment that holds the branch.
					for (int i = 0; i < errorCollector.ReparableSteps.Length; i++)
					{
						ISFCStep step = errorCollector.ReparableSteps[i];
						Debug.Assert(step != null);
						ISFCStep correctedStep = _sfcImplObjCorrected.GetElement(step.Id) as ISFCStep;
						Debug.Assert(correctedStep != null);
						ISFCSegment segment = _sfcImplObjCorrected.GetElement(correctedStep.IdParent) as ISFCSegment;
						Debug.Assert(segment != null);
						int nIndex = ((ISFCContainer)segment).Find(_sfcImplObjCorrected.GetElement(correctedStep.Id));
						Debug.Assert(nIndex > 0);
						ISFCBranch branch = _sfcImplObjCorrected.GetElement(segment.IdParent) as ISFCBranch;
						Debug.Assert(branch != null);
						ISFCSegment outerSegment = _sfcImplObjCorrected.GetElement(branch.IdParent) as ISFCSegment;
						Debug.Assert(outerSegment != null);
						((ISFCContainer)segment).Remove(nIndex);
						outerSegment.AppendElement(correctedStep);
					}

					// Steps of the third kind are only moved for a newer version range; such a
					// step goes directly after the branch in the outer segment instead of to its
					// end.
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
					{
						for (int i = 0; i < errorCollector.ReparableStepsCase3.Length; i++)
						{
							ISFCStep step = errorCollector.ReparableStepsCase3[i];
							Debug.Assert(step != null);
							ISFCStep correctedStep = _sfcImplObjCorrected.GetElement(step.Id) as ISFCStep;
							Debug.Assert(correctedStep != null);
							ISFCSegment segment = _sfcImplObjCorrected.GetElement(correctedStep.IdParent) as ISFCSegment;
							Debug.Assert(segment != null);
							int nIndex = ((ISFCContainer)segment).Find(_sfcImplObjCorrected.GetElement(correctedStep.Id));
							Debug.Assert(nIndex > 0);
							ISFCBranch branch = _sfcImplObjCorrected.GetElement(segment.IdParent) as ISFCBranch;
							Debug.Assert(branch != null);
							ISFCSegment outerSegment = _sfcImplObjCorrected.GetElement(branch.IdParent) as ISFCSegment;
							Debug.Assert(outerSegment != null);
							int nBranchIndex = ((ISFCContainer)outerSegment).Find(branch);
							Debug.Assert(nBranchIndex >= 0);
							((ISFCContainer)segment).Remove(nIndex);
							outerSegment.InsertElement(nBranchIndex + 1, correctedStep);
						}
					}

					// The repaired chart must be checked again, so any cached declarations from
					// before are dropped.
					_stDeclarationSnippet = null;
					errorCollector = new SFCErrorCollector(_sfcImplObjCorrected, stPouName, IsPOUImplementation ? _ownerObject.MetaObject : null);
					RootAlternative.Accept(errorCollector);
					errorCollector.CheckForGlobalErrors();
					_stErrorSnippet = errorCollector.Errors;
					_stWarningSnippet = errorCollector.Warnings;

					SFCImplementationObject corrected = (SFCImplementationObject)_sfcImplObjCorrected;
					// The clone's id map is rebuilt from its moved tree before its items are used
					// to point the original's transitions at their targets.
					corrected.ClearAllItems();
					SFCHashProcessor hashProcessor = new SFCHashProcessor(corrected, false);
					RootAlternative.Accept(hashProcessor);
					SFCTransitionReferencesSetter referencesSetter = new SFCTransitionReferencesSetter(corrected.AllItems);
					Root.Accept(referencesSetter);
				}
			}
		}

		/// <summary>
		/// Global flags are reset only for charts that belong to a project other than the primary
		/// one.
		/// </summary>
		private void ResetGlobalFlagsForLibraries(SFCProperty prop)
		{
			if (prop == null)
				return;
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return;
			if (_ownerObject == null || _ownerObject.MetaObject == null)
				return;
			if (_ownerObject.MetaObject.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
				return;
			prop.ResetGlobalFlags();
		}

		/// <summary>
		/// Only runs for objects in the primary project. It finds the nearest application above the
		/// owner, or Guid.Empty if there is none, and loads the SFC library there, either through a
		/// placeholder or from the title and version stored in the SFC property.
		/// </summary>
		private void TryToInsertSfcLibrary()
		{
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			if (nProjectHandle != _ownerObject.MetaObject.ProjectHandle)
				return;

			Guid applicationGuid = _ownerObject.MetaObject.ParentObjectGuid;
			while (applicationGuid != Guid.Empty)
			{
				IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, applicationGuid);
				if (typeof(IApplicationObject).IsAssignableFrom(metaStub.ObjectType))
					break;
				applicationGuid = metaStub.ParentObjectGuid;
			}

			// Placeholder and default library can be overridden by customization values; the
			// default library is only read when a placeholder override exists.
			string stPlaceholder = "IecSfc";
			string stDefaultLibrary = IecSfcLibHelper.Title + ", " + IecSfcLibHelper.Version + " (" + IecSfcLibHelper.Company + ")";
			if (APEnvironment.Engine.OEMCustomization.HasValue("SFC", "IecSfcPlaceholderLibrary"))
			{
				stPlaceholder = APEnvironment.Engine.OEMCustomization.GetStringValue("SFC", "IecSfcPlaceholderLibrary");
				if (APEnvironment.Engine.OEMCustomization.HasValue("SFC", "IecSfcDefaultLibrary"))
					stDefaultLibrary = APEnvironment.Engine.OEMCustomization.GetStringValue("SFC", "IecSfcDefaultLibrary");
			}

			if (Common.UseSimpleLibraryHandling)
			{
				string stLoaded = APEnvironment.LibraryLoader.LoadPlaceholderLibrary(stPlaceholder, stDefaultLibrary, nProjectHandle, applicationGuid, Guid.Empty, true);
				// After the placeholder loads, managed library entries with the same title and
				// company are removed from every library manager under the application, or from
				// the top-level library manager when there is no application.
				if (!string.IsNullOrEmpty(stLoaded))
				{
					string stTitle, stVersion, stCompany;
					((ILibraryLoader3)APEnvironment.LibraryLoader).ParseDisplayName(stLoaded, out stTitle, out stVersion, out stCompany);
					if (applicationGuid != Guid.Empty)
					{
						IMetaObjectStub applicationStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, applicationGuid);
						Debug.Assert(applicationStub != null);
						foreach (Guid subGuid in applicationStub.SubObjectGuids)
						{
							IMetaObjectStub subStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subGuid);
							Debug.Assert(subStub != null);
							if (typeof(ILibManObject).IsAssignableFrom(subStub.ObjectType))
								RemoveLibs(nProjectHandle, subGuid, stTitle, stCompany);
						}
					}
					else
					{
						Guid libManGuid = GetTopLevelLibMan(nProjectHandle);
						RemoveLibs(nProjectHandle, libManGuid, stTitle, stCompany);
					}
				}
			}
			else
			{
				SFCProperty prop = GetSFCProperty();
				// Without simple handling the library is only inserted when the property names
				// both a title and a version; the company is added in brackets only if it is set.
				if (prop != null && prop.LibTitle != null && prop.LibTitle.Length > 0 && prop.LibVersion != null && prop.LibVersion.Length > 0)
				{
					LStringBuilder builder = new LStringBuilder();
					builder.AppendFormat("{0}, {1}", new object[] { prop.LibTitle, prop.LibVersion });
					string stCompany = prop.LibCompany;
					if (stCompany != null && stCompany.Length > 0)
						builder.AppendFormat(" ({0})", new object[] { stCompany });
					TryToInsertLibrary(nProjectHandle, applicationGuid, builder.ToString(), true);
					APEnvironment.LibraryLoader.UnloadSystemPlaceholderLibrary(stPlaceholder, nProjectHandle, applicationGuid, Guid.Empty);
				}
			}

			if (Common.UseAnalyzationFeature)
			{
				string stAnalyzationPlaceholder = "Analyzation";
				string stAnalyzationLibrary = AnalyzationLibHelper.Title + ", " + AnalyzationLibHelper.Version + " (" + AnalyzationLibHelper.Company + ")";
				APEnvironment.LibraryLoader.LoadPlaceholderLibrary(stAnalyzationPlaceholder, stAnalyzationLibrary, nProjectHandle, applicationGuid, Guid.Empty, true);
			}
		}

		/// <summary>
		/// Matches entries by title and company, ignoring case and version. The ids are collected
		/// from a read-only copy, and the object is opened for modifying only if something matched;
		/// failures while removing are swallowed and the object is always handed back.
		/// </summary>
		private void RemoveLibs(int nProjectHandle, Guid guidLibMan, string stTitle, string stCompany)
		{
			ILibManObject libMan = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidLibMan).Object as ILibManObject;
			List<long> idsToRemove = new List<long>();
			if (libMan != null)
			{
				foreach (ILibManItem libItem in libMan.GetAllLibraries(false))
				{
					if (libItem is IManagedLibManItem)
					{
						string stItemTitle, stItemVersion, stItemCompany;
						((ILibraryLoader3)APEnvironment.LibraryLoader).ParseDisplayName(libItem.Name, out stItemTitle, out stItemVersion, out stItemCompany);
						if (string.Equals(stTitle, stItemTitle, StringComparison.OrdinalIgnoreCase) && string.Equals(stCompany, stItemCompany, StringComparison.OrdinalIgnoreCase))
							idsToRemove.Add(libItem.Id);
					}
				}
			}
			if (idsToRemove.Count > 0)
			{
				IMetaObject metaObject = null;
				try
				{
					metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidLibMan);
					Debug.Assert(metaObject != null);
					ILibManObject libManToModify = metaObject.Object as ILibManObject;
					if (libManToModify != null)
					{
						foreach (long nId in idsToRemove)
							libManToModify.Remove(nId);
					}
				}
				catch
				{
				}
				finally
				{
					if (metaObject != null)
						APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
				}
			}
		}

		/// <summary>
		/// Load failures are swallowed, so a missing library does not stop code generation.
		/// </summary>
		private void TryToInsertLibrary(int nProjectHandle, Guid objectGuid, string stLibrary, bool bSystemLibrary)
		{
			try
			{
				((ILibraryLoader)APEnvironment.LibraryLoader).LoadLibrary(stLibrary, nProjectHandle, objectGuid, bSystemLibrary);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns the first library manager with no parent object, or Guid.Empty if there is none.
		/// </summary>
		private static Guid GetTopLevelLibMan(int nProjectHandle)
		{
			Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
			Debug.Assert(allObjects != null);
			foreach (Guid objectGuid in allObjects)
			{
				IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				Debug.Assert(metaStub != null);
				if (metaStub.ParentObjectGuid == Guid.Empty && typeof(ILibManObject).IsAssignableFrom(metaStub.ObjectType))
					return objectGuid;
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Walks up from the owner to the first POU or action and returns that object's SFC
		/// property. If there is no such object, or it has no property, a new SFCProperty is
		/// returned, so the result is never null. Requires an owner with a meta object.
		/// </summary>
		public SFCProperty GetSFCProperty()
		{
			int nProjectHandle = _ownerObject.MetaObject.ProjectHandle;
			Guid objectGuid = _ownerObject.MetaObject.ObjectGuid;
			SFCProperty prop = null;
			while (objectGuid != Guid.Empty)
			{
				if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
					break;
				IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				if (typeof(IPOUObject).IsAssignableFrom(metaStub.ObjectType) || typeof(IActionObject).IsAssignableFrom(metaStub.ObjectType))
				{
					prop = metaStub.GetProperty(SFCProperty.Guid) as SFCProperty;
					break;
				}
				objectGuid = metaStub.ParentObjectGuid;
			}
			if (prop == null)
				prop = new SFCProperty();
			return prop;
		}

		/// <summary>
		/// Returns the first POU at or above the owner, or null when none is found or the project
		/// handle is no longer valid.
		/// </summary>
		public IMetaObjectStub GetPOUObject()
		{
			int nProjectHandle = _ownerObject.MetaObject.ProjectHandle;
			Guid objectGuid = _ownerObject.MetaObject.ObjectGuid;
			try
			{
				while (objectGuid != Guid.Empty)
				{
					IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
					if (typeof(IPOUObject).IsAssignableFrom(metaStub.ObjectType))
						return metaStub;
					objectGuid = metaStub.ParentObjectGuid;
				}
			}
			catch (InvalidProjectHandleException)
			{
				return null;
			}
			return null;
		}

		public bool IsPOUImplementation
		{
			get { return typeof(IPOUObject).IsAssignableFrom(_ownerObject.GetType()); }
		}

		public bool CalcActiveTransOnly
		{
			get
			{
				SFCProperty prop = GetSFCProperty();
				return prop != null && prop.CalcActiveTransOnly;
			}
		}

		private LDictionary<long, ISFCItem> AllItems
		{
			get { return _idToItem; }
		}

		private void ClearAllItems()
		{
			_idToItem.Clear();
		}

		/// <summary>
		/// Supports the same refactoring operations as plain text.
		/// </summary>
		public bool Supports(Type operation)
		{
			return RefactoringHelper3.SupportsStandardOperationForText(operation);
		}

		/// <summary>
		/// Collects the texts of the chart as id and text pairs, drops cross references that share
		/// a position so no spot is edited twice, and lets the helper edit the texts. On success
		/// each text whose entry in the parallel changed list is true is written back to the
		/// attribute with the same id.
		/// </summary>
		public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
		{
			IList<bool> changed;
			SFCSnippetsCollector snippetsCollector = new SFCSnippetsCollector();
			_root.Accept(snippetsCollector);
			IList<KeyValuePair<long, string>> snippets = snippetsCollector.Snippets;
			IEnumerable<ICrossReferenceNode> distinctNodes = ((IEnumerable<ICrossReferenceNode>)crossReferences).Distinct(new SamePositionNodeComparer());
			ICrossRefCollection distinctReferences = RefactoringHelper3.CreateCrossRefCollection(distinctNodes, new CrossRefNodeMapper(crossReferences.GetOperationFor));
			bool bResult = RefactoringHelper3.PerformStandardOperationForTextSnippets(refactoringEvent, distinctReferences, _ownerObject.MetaObject.ObjectGuid, snippets, out changed);
			if (bResult)
			{
				for (int i = 0; i < snippets.Count; i++)
				{
					if (changed[i])
					{
						KeyValuePair<long, string> snippet = snippets[i];
						ISFCAttribute attribute = FindItem(snippet.Key) as ISFCAttribute;
						Debug.Assert(attribute != null);
						attribute.Value.Value = snippet.Value;
					}
				}
			}
			return bResult;
		}

		/// <summary>
		/// Collects text blocks only from the element holding the position; unknown ids give an
		/// empty array.
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
		{
			long nId;
			short nOffset;
			PositionHelper.SplitPosition(nPosition, out nId, out nOffset);
			ISFCElement element = GetElement(nId);
			if (element != null)
			{
				SFCTextsCollector collector = new SFCTextsCollector(this);
				element.Accept(collector);
				return collector.TextBlocks;
			}
			return new SearchableTextBlock[0];
		}

		/// <summary>
		/// Texts are numbered from 1 in collection order when passed to the position check; nothing
		/// is collected when no localization manager exists.
		/// </summary>
		public IList<ILocalizableText> GetLocalizableTexts(LocalizationEventArgs args)
		{
			LList<ILocalizableText> result = new LList<ILocalizableText>();
			if (APEnvironment.LocalizationManagerOrNull != null)
			{
				SFCTranslationCollector collector = new SFCTranslationCollector(this, args.Content);
				Root.Accept(collector);
				ILocalizableText text = null;
				for (int i = 0; i < collector.Result.Count; i++)
				{
					text = Common.TranslationHelper.CreateText(collector.Result[i]);
					Common.TranslationHelper.AddToResultWithPositionCheck(args, OwnerObject.MetaObject.ObjectGuid, text, i + 1, result);
				}
			}
			return result;
		}

		/// <summary>
		/// When SFC actions are pasted without their POU, the objects their attributes refer to,
		/// and not pasted themselves, are copied under the selected node with unique names and
		/// their properties. If a copy had to be renamed, the referencing attribute is updated,
		/// either in the pasted action or in an action already copied here. Any failure empties the
		/// list of objects to paste.
		/// </summary>
		private static void OnSVNodesPastingInterception(object sender, SVNodesPastingEventArgs e)
		{
			if (e.ObjectsToPaste == null)
				return;
			int nProjectHandle = e.ProjectHandle;
			try
			{
				LList<IMetaObjectStub> sfcActions = new LList<IMetaObjectStub>();
				foreach (IPastedObject2 pasted in e.ObjectsToPaste)
				{
					if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, pasted.ObjectGuid))
					{
						IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, pasted.ObjectGuid);
						if (typeof(IActionObject).IsAssignableFrom(metaStub.ObjectType))
						{
							Type[] embeddedTypes = metaStub.EmbeddedObjectTypes;
							// Only actions whose single embedded object is an SFC implementation
							// count.
							if (embeddedTypes != null && embeddedTypes.Length == 1 && typeof(ISFCImplementationObject).IsAssignableFrom(embeddedTypes[0]))
								sfcActions.Add(metaStub);
						}
					}
				}

				LHashSet<ISFCObjectReference> references = new LHashSet<ISFCObjectReference>();
				foreach (IMetaObjectStub actionStub in sfcActions)
				{
					IMetaObjectStub pouStub = Common.GetPOUObject(actionStub.ProjectHandle, actionStub.ObjectGuid);
					if (ObjectIsToPaste(e.ObjectsToPaste, pouStub.ObjectGuid) == null)
						AddAdditionalObjects(references, actionStub, e.ObjectsToPaste);
				}

				LDictionary<Guid, Guid> newGuids = new LDictionary<Guid, Guid>();
				foreach (ISFCObjectReference reference in references)
				{
					IMetaObject sourceObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, reference.ObjectGuid);
					IMetaObjectStub targetStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, e.SelectedNodeGuid);
					if (targetStub == null)
						continue;

					Guid newGuid = Guid.NewGuid();
					Guid conflictGuid;
					string stUniqueName = APEnvironment.ObjectMgr.GetUniqueName(nProjectHandle, targetStub.ObjectGuid, targetStub.Namespace, sourceObject.Name, out conflictGuid);
					APEnvironment.ObjectMgr.AddObject(nProjectHandle, targetStub.ObjectGuid, newGuid, sourceObject.Object, stUniqueName, -1);
					// Maps each source guid to its copy so that a copied owner can later be found
					// when an attribute in it needs the new name.
					newGuids[sourceObject.ObjectGuid] = newGuid;

					IMetaObject newObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, newGuid);
					try
					{
						foreach (IObjectProperty property in sourceObject.Properties)
							newObject.AddProperty(property);
					}
					finally
					{
						if (newObject != null && newObject.IsToModify)
							APEnvironment.ObjectMgr.SetObject(newObject, true, null);
					}

					if (reference.Name != stUniqueName)
					{
						IPastedObject2 pastedOwner = ObjectIsToPaste(e.ObjectsToPaste, reference.OwnerObjectGuid);
						if (pastedOwner != null)
						{
							IActionObject action = pastedOwner.Object as IActionObject;
							Debug.Assert(action != null);
							ISFCImplementationObject implementation = action.Implementation as ISFCImplementationObject;
							Debug.Assert(implementation != null);
							ISFCAttribute attribute = implementation.FindItem(reference.Attribute.Id) as ISFCAttribute;
							Debug.Assert(attribute != null);
							attribute.Value.Value = stUniqueName;
						}
						else
						{
							Guid ownerGuid = Guid.Empty;
							newGuids.TryGetValue(reference.OwnerObjectGuid, out ownerGuid);
							Debug.Assert(ownerGuid != Guid.Empty);
							IMetaObject ownerObject = null;
							try
							{
								ownerObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, ownerGuid);
								IActionObject action = ownerObject.Object as IActionObject;
								Debug.Assert(action != null);
								ISFCImplementationObject implementation = action.Implementation as ISFCImplementationObject;
								Debug.Assert(implementation != null);
								ISFCAttribute attribute = implementation.FindItem(reference.Attribute.Id) as ISFCAttribute;
								Debug.Assert(attribute != null);
								attribute.Value.Value = stUniqueName;
							}
							finally
							{
								if (ownerObject != null && ownerObject.IsToModify)
									APEnvironment.ObjectMgr.SetObject(ownerObject, true, null);
							}
						}
					}
				}
			}
			catch
			{
				e.ObjectsToPaste.Clear();
			}
		}

		/// <summary>
		/// Linear search of the paste list by guid; returns the pasted entry or null.
		/// </summary>
		private static IPastedObject2 ObjectIsToPaste(ArrayList alObjectsToPaste, Guid guidObject)
		{
			foreach (IPastedObject2 pasted in alObjectsToPaste)
			{
				if (pasted.ObjectGuid == guidObject)
					return pasted;
			}
			return null;
		}

		/// <summary>
		/// Collects references from the action's SFC attributes that point outside the paste list,
		/// and follows each referenced object the first time its guid is seen. Every reference is
		/// added even if its object was already visited, so that each referencing attribute can be
		/// renamed later.
		/// </summary>
		private static void AddAdditionalObjects(LHashSet<ISFCObjectReference> objReferences, IMetaObjectStub mosAction, ArrayList alObjectsToPaste)
		{
			IActionObject action = APEnvironment.ObjectMgr.GetObjectToRead(mosAction.ProjectHandle, mosAction.ObjectGuid).Object as IActionObject;
			if (action != null)
			{
				SFCEmbeddedObjectsReferenceCollector collector = new SFCEmbeddedObjectsReferenceCollector();
				collector.Initialize(mosAction.ProjectHandle, mosAction.ObjectGuid, ObjectsCollectorModes.All, true);
				(action.Implementation as ISFCImplementationObject).Root.Accept(collector);
				foreach (ISFCObjectReference reference in collector.References)
				{
					if (ObjectIsToPaste(alObjectsToPaste, reference.ObjectGuid) == null)
					{
						IMetaObjectStub referencedStub = APEnvironment.ObjectMgr.GetMetaObjectStub(mosAction.ProjectHandle, reference.ObjectGuid);
						bool bVisited = objReferences.Any(r => r.ObjectGuid == reference.ObjectGuid);
						objReferences.Add(reference);
						if (!bVisited)
							AddAdditionalObjects(objReferences, referencedStub, alObjectsToPaste);
					}
				}
			}
		}

		/// <summary>
		/// Only the POU scope gets an attribute, which asks for checks on implicit code; every
		/// other scope gets an empty array.
		/// </summary>
		public string[] GetAttributes(AttributeScope scope)
		{
			if (scope == AttributeScope.POU)
				return new string[] { "attribute '" + CompileAttributes.DO_CHECKS_FOR_IMPLICIT_CODE + "'" };
			return Array.Empty<string>();
		}
	}
}
