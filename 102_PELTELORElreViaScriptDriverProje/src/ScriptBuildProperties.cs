/*
 * Exposes a script object's build properties as script-facing get/set pairs, each gated by a
 * controller that decides whether that field may be edited. Every accessor passes a validator
 * lambda that picks the controller flag governing it, plus a reader or writer lambda that touches
 * the stored build property. Reads open the object read-only through Readable. Writes open it for
 * modification through Modifyable, apply the value and commit. If no controller applies or its
 * flag is false, both reads and writes throw InvalidOperationException. The matching _is_valid
 * properties run the same check but return false instead of throwing.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
	internal sealed class ScriptBuildProperties : IScriptBuildProperties
	{
		/// <summary>
		/// Key under which the build property is stored on the meta object; Readable and Modifyable
		/// both look the property up with it.
		/// </summary>
		private static readonly Guid BuildPropGuid = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");
		private delegate TValue ValueReader<out TValue>(IBuildProperty3 property);
		private delegate void ValueWriter<in TValue>(IBuildProperty3 property, TValue value);
		private delegate bool ValueValidator(ILanguageModelProviderBuildPropertiesControl control);
		private readonly ScriptObject _baseObject;

		internal ScriptBuildProperties(ScriptObject scriptObject)
		{
			_baseObject = scriptObject;
		}

		internal Readable GetReadable()
		{
			return new Readable(_baseObject);
		}

		private Modifyable GetModifyable()
		{
			return new Modifyable(_baseObject);
		}

		/// <summary>
		/// Chooses the controller in this order: the object's own controller if it implements the
		/// interface (null when it hides the dialog), then an allow-all controller for other
		/// language model providers, then a folder controller for folders, otherwise null.
		/// </summary>
		private static ILanguageModelProviderBuildPropertiesControl GetController(IMetaObject mo)
		{
			var controller = mo.Object as ILanguageModelProviderBuildPropertiesControl;
			if (controller != null)
			{
				return controller.ShowPropertiesDialog ? controller : null;
			}

			if (mo.Object is ILanguageModelProvider)
			{
				return AllowAllController.Instance;
			}

			if (mo.Object is IFolderObject)
			{
				return FolderController.Instance;
			}

			return null;
		}

		private bool CheckValidity(ValueValidator validator)
		{
			Readable readable = GetReadable();

			return CheckValidity(validator, readable.Controller);
		}

		/// <summary>
		/// All three conditions must hold; a null controller or hidden dialog yields false before
		/// the validator lambda is ever called.
		/// </summary>
		private static bool CheckValidity(ValueValidator validator, ILanguageModelProviderBuildPropertiesControl controller)
		{
			if (controller == null)
			{
				return false;
			}

			if (!controller.ShowPropertiesDialog)
			{
				return false;
			}

			if (!validator(controller))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Checking first means the reader never receives the null Property that Readable holds
		/// whenever Controller is null.
		/// </summary>
		private TValue ReadValue<TValue>(ValueValidator validator, ValueReader<TValue> reader)
		{
			Readable readable = GetReadable();

			if (!CheckValidity(validator, readable.Controller))
			{
				throw new InvalidOperationException("Build property is not editable.");
			}

			return reader(readable.Property);
		}

		/// <summary>
		/// The using block hands the object back through Dispose if validation fails or the writer
		/// throws; Commit runs only after a successful write.
		/// </summary>
		private void WriteValue<TValue>(ValueValidator validator, ValueWriter<TValue> writer, TValue value)
		{
			using (Modifyable modifyable = GetModifyable())
			{
				if (!CheckValidity(validator, modifyable.Controller))
				{
					throw new InvalidOperationException("Build property is not editable.");
				}

				writer(modifyable.Property, value);
				modifyable.Commit();
			}
		}

		#region IScriptBuildProperties Members

		public bool external
		{
			get { return ReadValue(c => c.ExternalEnabled, p => p.External); }
			set { WriteValue(c => c.ExternalEnabled, (p, v) => p.External = v, value); }
		}

		public bool external_is_valid
		{
			get { return CheckValidity(c => c.ExternalEnabled); }
		}

		public bool enable_system_call
		{
			get { return ReadValue(c => c.EnableSystemCallEnabled, p => p.EnableSystemCall); }
			set { WriteValue(c => c.EnableSystemCallEnabled, (p, v) => p.EnableSystemCall = v, value); }
		}

		public bool enable_system_call_is_valid
		{
			get { return CheckValidity(c => c.EnableSystemCallEnabled); }
		}

		public string compiler_defines
		{
			get { return ReadValue(c => c.CompilerDefinesEnabled, p => p.CompilerDefines); }
			set { WriteValue(c => c.CompilerDefinesEnabled, (p, v) => p.CompilerDefines = v, value); }
		}

		public bool compiler_defines_is_valid
		{
			get { return CheckValidity(c => c.CompilerDefinesEnabled); }
		}

		public bool link_always
		{
			get { return ReadValue(c => c.LinkAlwaysEnabled, p => p.LinkAlways); }
			set { WriteValue(c => c.LinkAlwaysEnabled, (p, v) => p.LinkAlways = v, value); }
		}

		public bool link_always_is_valid
		{
			get { return CheckValidity(c => c.LinkAlwaysEnabled); }
		}

		public bool exclude_from_build
		{
			// The script name maps to the local exclude flag, ExcludeFromBuildLocal.
			get { return ReadValue(c => c.ExcludeFromBuildEnabled, p => p.ExcludeFromBuildLocal); }
			set { WriteValue(c => c.ExcludeFromBuildEnabled, (p, v) => p.ExcludeFromBuildLocal = v, value); }
		}

		public bool exclude_from_build_is_valid
		{
			get { return CheckValidity(c => c.ExcludeFromBuildEnabled); }
		}

		#endregion

		/// <summary>
		/// Read-side view of the object; when nothing is stored under BuildPropGuid it falls back
		/// to a freshly created property that is not attached, so reading never adds one.
		/// </summary>
		internal struct Readable
		{
			internal readonly ILanguageModelProviderBuildPropertiesControl Controller;
			internal readonly IBuildProperty3 Property;

			internal Readable(ScriptObject baseObject)
			{
				IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(baseObject.handle, baseObject.guid);

				this.Controller = GetController(metaObject);

				if (this.Controller == null)
				{
					this.Property = null;
					return;
				}

				this.Property = (metaObject.GetProperty(BuildPropGuid) as IBuildProperty3) ?? APEnvironment.CreateBuildProperty();
			}
		}

		private struct Modifyable : IDisposable
		{
			private IMetaObject _metaObject;
			internal readonly ILanguageModelProviderBuildPropertiesControl Controller;
			internal readonly IBuildProperty3 Property;

			internal Modifyable(ScriptObject baseObject)
			{
				this._metaObject = APEnvironment.ObjectMgr.GetObjectToModify(baseObject.handle, baseObject.guid);

				this.Controller = GetController(_metaObject);

				// With no controller, the object is released at once and Property stays null, so
				// the validity check in WriteValue fails.
				if (this.Controller == null)
				{
					this.Property = null;
					Dispose();
					return;
				}

				this.Property = _metaObject.GetProperty(BuildPropGuid) as IBuildProperty3;
				// Attaching a new property when none exists lets the writer's change be saved
				// together with the object.
				if (this.Property == null)
				{
					this.Property = APEnvironment.CreateBuildProperty();
					_metaObject.AddProperty(this.Property);
				}
			}

			#region IDisposable Members

			/// <summary>
			/// Passes false to SetObject, giving the object back without saving; clearing the field
			/// makes a second call on the same instance do nothing.
			/// </summary>
			public void Dispose()
			{
				if (_metaObject != null)
				{
					APEnvironment.ObjectMgr.SetObject(_metaObject, false, null);
					_metaObject = null;
				}
			}

			#endregion

			/// <summary>
			/// Passes true to SetObject to save the changes, then clears the field so a later
			/// Commit or Dispose on this same instance skips SetObject.
			/// </summary>
			internal void Commit()
			{
				if (_metaObject != null)
				{
					APEnvironment.ObjectMgr.SetObject(_metaObject, true, null);
					_metaObject = null;
				}
			}
		}

		/// <summary>
		/// Shared members for the built-in controllers: the dialog is always shown,
		/// exclude-from-build is always editable, and the language model is empty.
		/// </summary>
		private abstract class AbstractController
		{
			public bool ShowPropertiesDialog
			{
				get { return true; }
			}

			public bool ExcludeFromBuildEnabled
			{
				get { return true; }
			}

			public string GetLanguageModel()
			{
				return "";
			}
		}

		/// <summary>
		/// Makes every field editable; used for language model providers that have no controller of
		/// their own.
		/// </summary>
		private class AllowAllController : AbstractController, ILanguageModelProviderBuildPropertiesControl, ILanguageModelProvider
		{
			internal static readonly AllowAllController Instance = new AllowAllController();

			public bool ExternalEnabled
			{
				get { return true; }
			}

			public bool EnableSystemCallEnabled
			{
				get { return true; }
			}

			public bool LinkAlwaysEnabled
			{
				get { return true; }
			}

			public bool CompilerDefinesEnabled
			{
				get { return true; }
			}
		}

		/// <summary>
		/// Only exclude-from-build is editable, because the base returns true for it and every
		/// other flag here is false.
		/// </summary>
		private class FolderController : AbstractController, ILanguageModelProviderBuildPropertiesControl, ILanguageModelProvider
		{
			internal static readonly FolderController Instance = new FolderController();

			public bool ExternalEnabled
			{
				get { return false; }
			}

			public bool EnableSystemCallEnabled
			{
				get { return false; }
			}

			public bool LinkAlwaysEnabled
			{
				get { return false; }
			}

			public bool CompilerDefinesEnabled
			{
				get { return false; }
			}
		}
	}
}
