using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor {
	/// <summary>
	/// Instances are created only through Create, and all properties are set there.
	/// </summary>
	public class MessageIndication {
		/// <summary>
		/// Private constructor.
		/// </summary>
		private MessageIndication() {
		}

		/// <summary>
		/// Gets the id of the item with the message.
		/// </summary>		
		public long ItemId {
			get;
			private set;
		}

		/// <summary>
		/// Gets the shortened message text.
		/// </summary>		
		public string Text {
			get;
			private set;
		}

		/// <summary>
		/// Gets the severity of the message from the <see cref="Severity"/> enum.
		/// </summary>		
		public Severity Severity {
			get;
			private set;
		}

		/// <summary>
		/// Returns whether the message is a precompile message.
		/// </summary>		
		public bool Precompile {
			get;
			private set;
		}

		/// <summary>
		/// Gets the GUID of the object the message belongs to.
		/// </summary>
		public Guid ObjectGuid {
			get;
			private set;
		}

		/// <summary>
		/// Gets the testing precompile message predicate.
		/// Does not match Warnings because they get to the message window from whatever reason they want to.
		/// </summary>
		private static readonly Predicate<IMessage> _declineMessagePredicate =
			p => p.Severity != Severity.Warning && p.Severity != Severity.Error && p.Severity != Severity.FatalError;

		/// <summary>
		/// Factory method to create an instance of <see cref="MessageIndication"/>.
		/// </summary>		
		public static MessageIndication Create(IMessage message, IMessageCategory category, CFCEditor editor) {
			// test the project handle
			if (message.ProjectHandle != editor.ProjectHandle && message.ProjectHandle != -1) {
				// A handle of -1 matches any project. CFCMessage uses -1 when no primary project
				// exists.
				return null;
			}
			// test the type of the message and message category
			if (message.ObjectGuid != editor.ObjectGuid) {
				return null;
			}
			bool precompile;
			Guid catId = TypeGuidAttribute.FromObject(category).Guid;
			if (catId == MessageIndicationController.GUID_COMPILEMESSAGECATEGORY || catId == MessageIndicationController.GUID_STATICANALYSISMESSAGECATEGORY) {
				precompile = false;
				// Only Warning, Error and FatalError messages become indications. All other
				// severities are declined in both categories.
				if (_declineMessagePredicate(message)) {
					return null;
				}
			}
			else if (catId == MessageIndicationController.GUID_PRECOMPILEMESSAGECATEGORY) {
				precompile = true;
				if (_declineMessagePredicate(message)) {
					return null;
				}
			} else {
				return null;
			}

			// test implemetation object
			ICFCImplementationObject impl = editor.ImplementationObject;
			if (impl == null) {
				return null;
			}
			long lMessageItemId;
			short nLineInItem;
			// The position holds the item id and a line within the item. Only the item id is used
			// to locate the CFC item.
			PositionHelper.SplitPosition(message.Position, out lMessageItemId, out nLineInItem);
			ICFCItem item = impl.Find(lMessageItemId);
			if (item == null) {
				// Cannot find associated CFC item in ImplementationObject
				return null;
			}

			// An item in a list owned by an ICFCElement is reported under the owner's id.
			// Otherwise its own id is used.
			ICFCElement itemOwner = item.OwningList != null && item.OwningList.Owner != null
				? item.OwningList.Owner as ICFCElement : null;
			MessageIndication mi = new MessageIndication {
				ItemId = itemOwner != null ? itemOwner.Id : item.Id,
				Text = message.Text.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("\t", " ").Replace("  ", " "),
				Severity = message.Severity,
				Precompile = precompile,
				ObjectGuid = message.ObjectGuid,
				Message = message,
			};
			// Longer text is cut after 80 characters. For example, 100 characters become the first
			// 80 plus " [...]", 86 in all.
			if (mi.Text.Length > 80) {
				mi.Text = mi.Text.Substring(0, 80) + " [...]";
			}
			return mi;
		}

		/// <summary>
		/// Gets the message.
		/// </summary>
		public IMessage Message {
			get;
			private set;
		}
	}
}
