/*
 * Decides which kinds of change (modify, add, remove, rename) are blocked for an object and
 * enforces that. It cancels object manager modification, removal and renaming events, and disables
 * navigator commands for the selected nodes. GetModificationOption ORs flags from four sources:
 * the runtime cache, values stored per project with tags, the object's prevent-modification
 * property, and registered rule delegates. The first matching override may then replace that
 * result. Protection stays inactive until Start is called or a primary project with an active
 * application is switched in. It can be suspended globally or per object, and the helper methods
 * pair suspend and resume in try/finally. OnAllSystemInstancesAvailable must run before the
 * cache-based methods, because it creates the cache.
 */
using CodeBase.Extensions;
using CodeBase.Guids;
using CodeBase.Helper;
using CodeObject;
using CommunityToolkit.Diagnostics;
using NetExtensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NavigatorControl;
using static Protocols.AP;

namespace Protocols.PreventModification
{
	[TypeGuid("{a6dd166f-6670-4bb9-a244-273949a49629}")]
	[SystemInterface("Protocols.PreventModification.IPreventObjectModification")]
	public class PreventObjectModification : IPreventObjectModification, ISystemInstanceRequiresInitialization
	{
		/// Object that stores prevent modification options in project instance
		private CodeBase.ObjectValueManager objectValueMgr = new CodeBase.ObjectValueManager("PreventModificationMgr");

		/// Object that stores prevent modification options in memory and gets deleted on exit of ELREVIA engine
		private PreventModificationCache cache;
		/// <summary>
		/// While false, IsSuspended is true and every object reports ModificationOption.None, so
		/// nothing is blocked.
		/// </summary>
		private bool isStarted;

		private bool _isSuspendAll;
		/// <summary>
		/// Rule delegates, each ORed into the result for every query; only ResetAllProtections
		/// clears them.
		/// </summary>
		private List<Func<IMetaObjectStub, ModificationOption>> _preventModifications;
		/// <summary>
		/// Suspensions are not counted: Suspend adds a guid at most once, so a single Resume lifts
		/// it.
		/// </summary>
		private List<Guid> _suspendedGuidList;

		public PreventObjectModification()
		{
			_preventModifications = new List<Func<IMetaObjectStub, ModificationOption>>();
			_suspendedGuidList = new List<Guid>();
		}

		public bool IsSuspended => !isStarted || _isSuspendAll;

		public void OnAllSystemInstancesAvailable()
		{
			Deps.ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;
			Deps.ObjectMgr.ObjectRemoving += OnObjectRemoving;
			Deps.ObjectMgr.ObjectRenaming += OnObjectRenaming;
			AP.CommandMgr.QueryCommandEnabled += OnQueryCommandEnabled;
			AP.Projects.AfterPrimaryProjectSwitched += OnAfterPrimaryProjectSwitched;

			// The cache only exists from here on, and RegisterCodeObject, RenameObject and
			// RemoveObject rely on it.
			this.cache = new PreventModificationCache();
		}

		public void Start()
		{
			this.isStarted = true;
		}

		public void Add(Type type, ModificationOption modificationOption = ModificationOption.All, Predicate<IMetaObjectStub> predicate = null)
		{

			// Stores the method of a PreventObject, so the type and predicate are checked again on
			// every query.
			this._preventModifications.Add(new PreventObject(type, modificationOption, predicate).GetModificationOption);
		}

		public void Add(Func<IMetaObjectStub, ModificationOption> preventModification)
		{
			this._preventModifications.Add(preventModification);
		}

		/// <inheritdoc />
		public void Add(int projectHandle, Guid objectGuid, ModificationOption modificationOption = ModificationOption.All, params string[] tags)
		{
			// The flags are stored as an integer string, which GetModificationOptionFromLocalCache
			// parses back; the tags allow later lookups through GetObjectRefs.
			var str = ((int)modificationOption).ToString(CultureInfo.InvariantCulture);
			objectValueMgr.AddObject(projectHandle, objectGuid, str, tags);
		}

		/// <inheritdoc />
		public IEnumerable<ObjectRef> GetObjectRefs(int projectHandle, string tag)
		{
			return objectValueMgr.GetObjectRefs(projectHandle, tag);
		}

		/// <inheritdoc />
		public IEnumerable<IMetaObjectStub> GetStubs(int projectHandle, string tag)
		{
			var objectRefs = GetObjectRefs(projectHandle, tag);
			var stubs = objectRefs.ToStubs();

			return stubs;
		}

		/// <inheritdoc />
		public IEnumerable<IMetaObjectStub> GetStubsFromPlc(IMetaObjectStub referenceStub, string tag)
		{
			return GetStubs(referenceStub.ProjectHandle, tag).WhereAreDescendantsFromPlc(referenceStub);
		}

		public void RegisterCodeObject(IMetaObjectStub stub, ModificationOption modificationOption = ModificationOption.All)
		{
			this.cache.RegisterCodeObject(stub, modificationOption);
		}

		public void RenameObject(IMetaObjectStub stub, string newName)
		{
			this.cache.RenameObject(stub, newName);
		}

		public void RemoveObject(IMetaObjectStub stub)
		{
			this.cache.RemoveObject(stub);
		}

		/// <inheritdoc />
		public void SuspendAll()
		{
			_isSuspendAll = true;
		}

		/// <inheritdoc />
		public void ResumeAll()
		{
			_isSuspendAll = false;

			// Besides the global flag, this also drops every per-object suspension, including ones
			// set by a TryModifyAndSaveObject still in progress.
			_suspendedGuidList.Clear();
		}

		public void Suspend(Guid objectGuid)
		{
			if (!_suspendedGuidList.Contains(objectGuid))
			{
				_suspendedGuidList.Add(objectGuid);
			}
		}

		public void Resume(Guid objectGuid)
		{
			_suspendedGuidList.Remove(objectGuid);
		}

		public void ResetAllProtections()
		{
			// Only rule delegates and per-object suspensions are cleared; stored values, cache
			// entries and the started and suspend-all flags stay as they are.
			_preventModifications.Clear();
			_suspendedGuidList.Clear();
		}

		public bool IsObjectSuspended(Guid objectGuid)
		{
			if (IsSuspended)
			{
				return true;
			}

			return _suspendedGuidList.Contains(objectGuid);
		}

		/// <inheritdoc/>
		public ModificationOption GetModificationOption(int projectHandle, Guid objectGuid)
		{
			// A missing or suspended object gets None, so none of the handlers cancel anything for
			// it.
			if (!Deps.ObjectMgr.ExistsObject(projectHandle, objectGuid) ||
				this.IsSuspended || _suspendedGuidList.Contains(objectGuid))
			{
				return ModificationOption.None;
			}

			var mos = Deps.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);

			var modificationOptionFromCache = this.cache.GetModificationOption(projectHandle, objectGuid);
			var modificationOptionFromLocalCache = this.GetModificationOptionFromLocalCache(projectHandle, objectGuid);
			var modificationOptionFromProperty = this.GetModificationOptionFromProperty(mos);
			// Sources can only add flags; for example Rename from the cache and Remove from the
			// property give Rename | Remove. Only the override applied afterwards can remove
			// flags.
			var modificationOption =
				modificationOptionFromCache | modificationOptionFromLocalCache | modificationOptionFromProperty;

			foreach (var preventModification in _preventModifications)
			{
				modificationOption |= preventModification(mos);
			}

			modificationOption = OverridePreventModification(mos, modificationOption);

			return modificationOption;
		}

		public bool TryModifyAndSaveObject(IMetaObjectStub stub, Func<IEditor, bool> modifyObject)
		{
			stub.RequireArgNotNull(nameof(stub));
			modifyObject.RequireArgNotNull(nameof(modifyObject));

			var objectGuid = stub.ObjectGuid;
			try
			{
				// Suspending the object keeps its own save from being cancelled by
				// OnObjectModificationRequested; the finally block resumes it even if the edit
				// throws.
				Suspend(objectGuid);

				var result = EditorHelper.ToGenericEditor(stub)
					.TryModifyAndSaveObject((editor) => modifyObject(editor));

				return result;
			}
			finally
			{
				Resume(objectGuid);
			}
		}

		/// <inheritdoc />
		public void TryModifyAndSaveObject(IMetaObjectStub stub, Action<IEditor> modifyObject)
		{
			// The delegate always reports success, and the boolean result is discarded.
			this.TryModifyAndSaveObject(stub,
				delegate(IEditor editor)
				{
					modifyObject(editor);
					return true;
				});
		}

		public bool RunWithPreventModificationSuppressed<TParams>(Func<TParams, bool> action,
			TParams parameters)
		{
			Guard.IsNotNull(action, nameof(action));
			try
			{
				// Suspends protection for all objects during the action; ResumeAll in finally runs
				// even on exception and also clears per-object suspensions.
				SuspendAll();

				return action(parameters);
			}
			finally
			{
				ResumeAll();
			}
		}

		public void RunWithPreventModificationSuppressed<TParams>(Action<TParams> action,
			TParams parameters)
		{
			Guard.IsNotNull(action, nameof(action));
			// Forwards to the Action overload, capturing the parameters in a closure.
			RunWithPreventModificationSuppressed(
				delegate
				{
					action(parameters);
				});
		}

		public void RunWithPreventModificationSuppressed(Action action)
		{
			Guard.IsNotNull(action, nameof(action));
			try
			{
				SuspendAll();

				action();
			}
			finally
			{
				ResumeAll();
			}
		}

		public IPreventModificationProperty CreateModificationProperty(ModificationOption options)
		{
			return new PreventModificationProperty(options);
		}

		public IObjectService CreateObjectService(Guid legacyObjectGuid, string objectTag, string objectName, string folderName, ModificationOption modificationOption, ObjectType objectType)
		{
			return new ObjectService(legacyObjectGuid, objectTag, objectName, folderName, modificationOption, objectType);
		}

		private void OnAfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			// Protection is reset first and stays off when there is no new project or it has no
			// active application.
			isStarted = false;
			if (newProject is null)
				return;

			if (newProject.ActiveApplication == Guid.Empty)
				return;

			isStarted = true;
		}

		private static ModificationOption OverridePreventModification(IMetaObjectStub stub, ModificationOption original)
		{
			// Only the first matching override is applied, unlike property overrides, which are
			// chained.
			var overridePreventModification = Deps.OverridePreventModifications.Where(o=>o.IsMatch(stub)).FirstOrDefault();
			if (overridePreventModification != null)
			{
				return overridePreventModification.Override(original);
			}
			else
			{
				return original;
			}
		}

		private void OnObjectModificationRequested(object sender, ObjectCancelEventArgs e)
		{
			var projectHandle = e.ProjectHandle;
			var objectGuid = e.ObjectGuid;

			var modificationOption = this.GetModificationOption(projectHandle, objectGuid);
			// Any bit shared with Modify cancels the request, and the object's name is included in
			// the message.
			if ((modificationOption & ModificationOption.Modify) > 0)
			{
				var mo = Deps.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
				e.Cancel(
					new PreventObjectModificationException(
						string.Format(CultureInfo.InvariantCulture, Strings.PreventModification_CannotBeModified,
							mo.Name)));
			}
		}

		private ModificationOption GetModificationOptionFromLocalCache(int projectHandle, Guid objectGuid)
		{
			// A missing or non-integer stored value yields None.
			if (this.objectValueMgr.TryGetValue(projectHandle, objectGuid, out var valueString) &&
			    int.TryParse(valueString, out var value))
			{
				return (ModificationOption)value;
			}

			return ModificationOption.None;
		}

		/// <summary>
		/// Get modification option based on <see cref="IPreventModificationProperty.ModificationOption"/>.
		/// This is for objects wants to provide which behavior is prevented.
		/// </summary>
		/// <param name="mos">an objects that wants to prevent from modifications. This should be <see cref="MetaObjectStub"/> </param>
		/// <returns>return modification option from <see cref="IPreventModificationProperty"/></returns>
		private ModificationOption GetModificationOptionFromProperty(IMetaObjectStub mos)
		{
			var preventModificationProperty = CodeBase.Extensions.MetaObjectStubExtension.GetProperty<IPreventModificationProperty>(mos);
			if (preventModificationProperty != null)
			{
				// Every matching override is applied in turn, and each one receives the previous
				// result.
				var overridePreventModificationProperties = Deps.OverridePreventModificationProperty.Where(o => o.IsMatch(mos));

				var modificationOption = preventModificationProperty.ModificationOption;
				foreach (var overridePreventModificationProperty in overridePreventModificationProperties)
				{
					modificationOption = overridePreventModificationProperty.Override(modificationOption);
				}

				return modificationOption;
			}

			return ModificationOption.None;

		}

		private void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
		{
			var projectHandle = e.ProjectHandle;
			var objectGuid = e.ObjectGuid;

			var modificationOption = this.GetModificationOption(projectHandle, objectGuid);
			if ((modificationOption & ModificationOption.Remove) > 0)
			{
				e.Cancel(new PreventObjectModificationException(Strings.PreventModification_CannotBeDeleted));
			}
		}

		private void OnObjectRenaming(object sender, ObjectRenamingEventArgs e)
		{
			var projectHandle = e.ProjectHandle;
			var objectGuid = e.ObjectGuid;

			var modificationOption = this.GetModificationOption(projectHandle, objectGuid);
			if ((modificationOption & ModificationOption.Rename) > 0)
			{
				e.Cancel(new PreventObjectModificationException(Strings.PreventModification_CannotBeRenamed));
			}
		}

		void OnQueryCommandEnabled(object sender, QueryCommandEnabledEventArgs e)
		{
			var activeView = Deps.Engine.Frame.ActiveView;
			// Commands are only restricted while a navigator control is the active view.
			if (!(activeView is INavigatorControl))
			{
				return;
			}
			// Union of the flags of all selected, non-suspended nodes; if protection is globally
			// suspended every node is filtered out and nothing is disabled.
			var option = GetModificationOption();
			if (option == ModificationOption.None)
			{
				return;
			}

			var commandGuid = e.CommandGuid;
			// HasFlag with the combined value needs both Modify and Add to be set before the add
			// and modify commands are disabled.
			if (CheckCommand(ModificationOption.Modify | ModificationOption.Add, ModifyCommands) ||
			    CheckCommand(ModificationOption.Remove, RemoveCommands) ||
			    CheckCommand(ModificationOption.Rename, RenameCommands))
			{
				e.SetWillBeDisabled();
			}

			bool CheckCommand(ModificationOption flag, Guid[] commandGuids)
			{
				if (option.HasFlag(flag) && commandGuids.Contains(commandGuid))
				{
					return true;
				}

				return false;
			}

			ModificationOption GetModificationOption()
			{
				var nodes = GetNodes();
				var result = ModificationOption.None;
				foreach (var item in nodes)
				{
					result |= this.GetModificationOption(item.ProjectHandle, item.ObjectGuid);
					// Don't need to check further if we find here prevent.
					if (result == ModificationOption.All)
						break;
				}

				return result;
			}

			IEnumerable<ISVNode> GetNodes()
			{
				var nodes = Protocols.AP.PrimaryProject?.SelectedSVNodes??Enumerable.Empty<ISVNode>();
				return nodes.Where(node => !IsObjectSuspended(node.ObjectGuid));
			}
		}

		/// <summary>
		/// Command guids grouped by the flag that disables them in OnQueryCommandEnabled.
		/// </summary>
		private static readonly Guid[] RenameCommands = new[]
		{
			CommandGuids.RefactorRenameCommand,
		};

		private static readonly Guid[] ModifyCommands = new[]
		{
			CommandGuids.AddFolderCommand,
			CommandGuids.AddObjectCommand,
			CommandGuids.AddObjectListCommandGuid,
		};

		private static readonly Guid[] RemoveCommands = new[]
		{
			CommandGuids.EditCutCommandGuid,
			CommandGuids.DeleteCommandGuid,
		};

		private class PreventObject
		{
			/// <summary>
			/// A null predicate is replaced by one that accepts every stub.
			/// </summary>
			public PreventObject(Type type, ModificationOption option = ModificationOption.All, Predicate<IMetaObjectStub> predicate = null) => (Type, Option, Predicate) = (type, option, predicate ?? ((mos => true)));

			public Type Type { get; private set; }
			public ModificationOption Option { get; private set; }
			public Predicate<IMetaObjectStub> Predicate { get; private set; }

			public ModificationOption GetModificationOption(IMetaObjectStub mos)
			{
				// IsAssignableFrom lets stubs of derived object types match as well.
				if (Type.IsAssignableFrom(mos.ObjectType) && Predicate(mos))
				{
					return Option;
				}

				return ModificationOption.None;
			}
		}
	}
}
