using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CFCEditor{
	/// <summary><para>
	/// Controller class for <see cref="MessageIndication"/> objects.
	/// </para><para>
	/// It reaction on the messages of compiling and precompiling and creates 
	/// <see cref="MessageIndication"/> objects that can be visualized.
	/// </para></summary>
	public class MessageIndicationController{

		#region [dec] message categories

		/// <summary>
		/// Type GUID of the compile message category.
		/// </summary>
		public static readonly Guid GUID_COMPILEMESSAGECATEGORY = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");

		/// <summary>
		/// Type GUID of the precompile message category.
		/// </summary>
		public static readonly Guid GUID_PRECOMPILEMESSAGECATEGORY = new Guid("{217bc73e-759b-4a3c-bfa1-991c938a6541}");

		/// <summary>
		/// Type GUID of the static analysis message category.
		/// </summary>
		public static readonly Guid GUID_STATICANALYSISMESSAGECATEGORY = new Guid("{220493A1-F49B-4416-9A3F-A545DB707CBE}");

		#endregion

		#region [dec] properties
		
		/// <summary>
		/// Gets the current handled <see cref="CFCEditor"/> object.
		/// </summary>
		public CFCEditor CFCEditor{
			get; private set;
		}

		/// <summary>
		/// Gets a list of existing <see cref="MessageIndication"/> objects.
		/// </summary>
		public List<MessageIndication> MessageIndications{
			get; private set;
		}

		#endregion

		#region [dec] CONSTR-DESTR

		/// <summary>
		/// Initializes a new instance of the <see cref="MessageIndicationController"/> class. 		
		/// </summary>
		/// <param name="cfceditor">Parent <see cref="CFCEditor"/> object.</param>
		/// <exception cref="ArgumentNullException"><paramref name="cfceditor"/> is null.</exception>
		public MessageIndicationController(CFCEditor cfceditor){
			if(cfceditor == null){
				throw new ArgumentNullException("cfceditor");
			}
			CFCEditor = cfceditor;
			MessageIndications = new List<MessageIndication>();
		}

		#endregion

		#region [dec] events

		/// <summary>
		/// Event that is called when the collection of <see cref="MessageIndication"/> 
		/// objects are modified, e.g. a MessageIndication is added or removed.
		/// </summary>
		public event MessagesModifiedEventHandler MessagesModified;

		/// <summary>
		/// Raises the <see cref="MessagesModified"/> event.
		/// </summary>		
		protected virtual void OnMessagesModified(EventArgs e) {
			if (MessagesModified != null) {
				MessagesModified(this, e);
			}
		}

		#endregion

		#region [dec] interface

		/// <summary>
		/// Messages already in storage are replayed before subscribing, so messages that existed
		/// before the editor opened are also indicated. CellChanged reuses the added handler
		/// because both only mark the language model dirty. The timer is static and shared by all
		/// controllers, and each instance adds its own Tick handler. Every subscription here must
		/// be undone in Uninitialize, or the static timer and the global storage keep this
		/// controller reachable.
		/// </summary>
		public void Initialize() {
			foreach (IMessageCategory cat in APEnvironment.MessageStorage.Categories) {
				foreach (IMessage mes in APEnvironment.MessageStorage.GetMessages(cat)) {
					OnMessageAdded(cat, mes);
				}
			}
			APEnvironment.MessageStorage.MessageAdded += OnMessageAdded;
			APEnvironment.MessageStorage.MessagesCleared += OnMessagesCleared;
			APEnvironment.MessageStorage.MessagesRemoved += OnMessagesRemoved;
			CFCEditor.GfxEdControl.CellAdded += OnGfxEdControlCellAdded;
			CFCEditor.GfxEdControl.CellRemoved += OnGfxEdControlCellRemoved;
			CFCEditor.GfxEdControl.CellChanged += OnGfxEdControlCellAdded;
			s_timer.Tick += OnTimerTick;
			APEnvironment.ObjectMgr.ObjectModified += OnObjectMgrObjectModified;
		}

		private bool _requiresUpdateLanguageModel;
		/// <summary>
		/// Only ever set to true, so once one save is slow, live updates stay off for the lifetime
		/// of this controller.
		/// </summary>
		private bool _updateLanguageModelTakesTooLong;

		private void OnObjectMgrObjectModified(object sender, ObjectModifiedEventArgs e) {
			if (e.ObjectGuid == CFCEditor.ObjectGuid && e.ProjectHandle == CFCEditor.ProjectHandle) {
				// A change to this object drops every compile and static analysis indication.
				// Precompile indications stay until their own category is removed or cleared.
				MessageIndications.RemoveAll(p => !p.Precompile);
			}
		}

		void OnGfxEdControlCellRemoved(object sender, Controls.Controls.GfxCellEventArgs e) {
			_requiresUpdateLanguageModel = true;
		}

		void OnGfxEdControlCellAdded(object sender, Controls.Controls.GfxCellEventArgs e) {
			_requiresUpdateLanguageModel = true;
		}

		public void Uninitialize() {
			APEnvironment.MessageStorage.MessageAdded -= OnMessageAdded;
			APEnvironment.MessageStorage.MessagesCleared -= OnMessagesCleared;
			APEnvironment.MessageStorage.MessagesRemoved -= OnMessagesRemoved;
			CFCEditor.GfxEdControl.CellAdded -= OnGfxEdControlCellAdded;
			CFCEditor.GfxEdControl.CellRemoved -= OnGfxEdControlCellRemoved;
			CFCEditor.GfxEdControl.CellChanged -= OnGfxEdControlCellAdded;
			if (s_timer != null) {
				s_timer.Tick -= OnTimerTick;
			}
			APEnvironment.ObjectMgr.ObjectModified -= OnObjectMgrObjectModified;
		}

		/// <summary>
		/// Invalidates the editor control to force a draw process.
		/// </summary>
		private void InvalidateEditorControl() {
			CFCEditor.GfxEdControl.Invalidate();
		}

		/// <summary>
		/// Gets the <see cref="MessageIndication"/> objects that satisfy the given predicate.
		/// </summary>
		/// <param name="predicate">Predicate to test the <see cref="MessageIndication"/> objects.</param>
		/// <returns>Enumerator over the <see cref="MessageIndication"/> objects that satisfies the predicate.</returns>
		public IEnumerable<MessageIndication> GetMessageIndications(Predicate<MessageIndication> predicate) {
			// Nothing is yielded while online, while the precompile check is disabled, or when
			// there is no implementation object. Items with a negative id are skipped. As an
			// iterator, these checks run when the result is enumerated, not when the method is
			// called.
			if (CFCEditor.Offline) {
				if (!Enabled) {
					yield break;
				}
				if (CFCEditor.ImplementationObject == null) {
					yield break;
				}
				foreach (MessageIndication mi in MessageIndications) {
					if (mi.ItemId >= 0 && predicate(mi)) {
						yield return mi;
					}
				}
			}
		}

		/// <summary>
		/// Returns whether checking is enabled according to the settings.
		/// </summary>
		private bool Enabled {
			get {
				return SmartCodingOptionsHelper.EnablePreCompileCheck;
			}
		}

		/// <summary>
		/// Gets a <see cref="MessageIndication"/> that matches the given item ID.
		/// </summary>
		/// <param name="nItemId">ItemId id of CFCItem</param>
		/// <returns>Returns a MessageIndication object matching the itemId, if available</returns>
		public MessageIndication GetMessageIndication(long nItemId) {
			// Returns the first indication in insertion order with this id, and only while offline
			// with checking enabled.
			if (!(CFCEditor.Offline && Enabled)) {
				return null;
			}
			foreach (MessageIndication mi in MessageIndications) {
				if (mi.ItemId == nItemId) {
					return mi;
				}
			}
			return null;
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Called when a message is added into the application's <see cref="APEnvironment.MessageStorage"/>.
		/// </summary>		
		private void OnMessageAdded(IMessageCategory category, IMessage message) {
			// Create returns null for other objects, other projects, unknown categories and
			// declined severities. Only a created indication raises the event and triggers a
			// redraw.
			MessageIndication mi = MessageIndication.Create(message, category, CFCEditor);
			if (mi != null) {
				MessageIndications.Add(mi);

				OnMessagesModified(EventArgs.Empty);
				InvalidateEditorControl();
			}
		}

		/// <summary>
		/// Called when an array of messages is removed from the application's <see cref="APEnvironment.MessageStorage"/>.
		/// </summary>		
		void OnMessagesRemoved(object sender, MessagesRemovedEventArgs args) {
			// The category decides whether precompile or non-precompile indications are
			// candidates, and args.Match picks the removed ones. Other categories are ignored.
			Guid guid = TypeGuidAttribute.FromObject(args.Category).Guid;
			if (guid == GUID_PRECOMPILEMESSAGECATEGORY) {
				MessageIndications.RemoveAll(p => p.Precompile && args.Match(p.Message));
				OnMessagesModified(EventArgs.Empty);
				InvalidateEditorControl();
			} else if (guid == GUID_COMPILEMESSAGECATEGORY || guid == GUID_STATICANALYSISMESSAGECATEGORY) {
				MessageIndications.RemoveAll(p => !p.Precompile && args.Match(p.Message));
				OnMessagesModified(EventArgs.Empty);
				InvalidateEditorControl();
			}
		}

		/// <summary>
		/// Called when a message category is cleared from the application's <see cref="APEnvironment.MessageStorage"/>.
		/// </summary>		
		void OnMessagesCleared(IMessageCategory category) {
			Guid catId = TypeGuidAttribute.FromObject(category).Guid;
			if (catId == GUID_PRECOMPILEMESSAGECATEGORY) {
				MessageIndications.RemoveAll(p => p.Precompile);
				OnMessagesModified(EventArgs.Empty);
				InvalidateEditorControl();
			} else if (catId == GUID_COMPILEMESSAGECATEGORY || catId == GUID_STATICANALYSISMESSAGECATEGORY) {
				MessageIndications.RemoveAll(p => !p.Precompile);
				OnMessagesModified(EventArgs.Empty);
				InvalidateEditorControl();
			}
		}

		#endregion

		#region Live Update of LanguageModel

		/// <summary>
		/// A Windows Forms timer, so Tick runs on the UI thread. It is started once in the static
		/// constructor at a 1000 ms interval and never stopped.
		/// </summary>
		private static Timer s_timer = new Timer();
		static MessageIndicationController() {
			s_timer.Interval = 1000;
			s_timer.Start();
		}

		/// <summary>
		/// Current <see cref="ICFCImplementationObject"/> updates its language model if <see cref="_requiresUpdateLanguageModel"/> is <c>true</c>.
		/// </summary>
		private void OnTimerTick(object sender, EventArgs e) {
			if (_requiresUpdateLanguageModel) {
				// The flag is cleared before saving, so cell events raised during the save set it
				// again and are handled on a later tick.
				_requiresUpdateLanguageModel = false;
				if (!_updateLanguageModelTakesTooLong) {
					// True only while the editors are saved, so handlers triggered by the save can
					// tell that it is in progress.
					DuringUpdateLanguageModel = true;
					long then = DateTime.Now.Ticks;
					foreach (var editorInstance in APEnvironment.Engine.EditorManager.GetEditors(CFCEditor.ProjectHandle, CFCEditor.ObjectGuid)) {
						APEnvironment.Engine.EditorManager.SaveEditor(editorInstance, true);
					}
					long doneAt = DateTime.Now.Ticks;
					DuringUpdateLanguageModel = false;
					// Ticks are 100 ns each, so 1,000,000 ticks is 100 ms. One save longer than
					// that turns live updates off.
					if ((doneAt - then) > 1000000) {
						// we are working quite slow and other implemetations may be affected by performance issues due to online checks
						_updateLanguageModelTakesTooLong = true;
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Picks the most important indication on the page: precompile error, then compile error,
		/// then precompile warning, then compile warning. Within each kind, the first one in list
		/// order wins. Indications whose item is not an ICFCElement2 are ignored. Returns null
		/// while online or when checking is disabled.
		/// </summary>
		internal MessageIndication GetPageMessage(ICFCPage page) {
			if (CFCEditor.Offline && Enabled) {
				MessageIndication precompileError = null;
				MessageIndication compileError = null;
				MessageIndication precompileWarning = null;
				MessageIndication compileWarning = null;
				foreach (MessageIndication mi in MessageIndications) {
					ICFCElement2 element = CFCEditor.ImplementationObject.Find(mi.ItemId) as ICFCElement2;
					if (element != null && element.OwningPageId == page.Id) {
						if (precompileError == null) {
							precompileError = IsPrecompileError(mi) ? mi : null;
						}
						if (compileError == null) {
							compileError = IsCompileError(mi) ? mi : null;
						}
						if (precompileWarning == null) {
							precompileWarning = IsPrecompileWarning(mi) ? mi : null;
						}
						if (compileWarning == null) {
							compileWarning = IsCompileWarning(mi) ? mi : null;
						}
					}
				}
				if (precompileError != null) {
					return precompileError;
				}
				if (compileError != null) {
					return compileError;
				}
				if (precompileWarning != null) {
					return precompileWarning;
				}
				if (compileWarning != null) {
					return compileWarning;
				}
			}
			return null;
		}

		internal static bool IsCompileWarning(MessageIndication message) {
			return !message.Precompile && message.Severity == Severity.Warning;
		}

		internal static bool IsPrecompileWarning(MessageIndication message) {
			return message.Precompile && message.Severity == Severity.Warning;
		}

		internal static bool IsCompileError(MessageIndication message) {
			// FatalError counts as an error here and in IsPrecompileError.
			return !message.Precompile && (message.Severity == Severity.Error || message.Severity == Severity.FatalError);
		}

		internal static bool IsPrecompileError(MessageIndication message) {
			return message.Precompile && (message.Severity == Severity.Error || message.Severity == Severity.FatalError);
		}

		/// <summary>
		/// Returns whether the ImplementationObject.UpdateLanguageModel during the Timer callback right now 
		/// (to avoid recursive update triggers)
		/// </summary>
		public bool DuringUpdateLanguageModel {
			get;
			private set;
		}
	}
}
