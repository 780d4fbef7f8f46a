using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using System;

namespace PELTELOR.ElreVia.CFCEditor {
	/// <summary>
	/// Base class for all CFC messages..
	/// </summary>
	internal class CFCMessage : MessageStorageMessage, IMessage {

		/// <summary>
		///  Constructor an <see cref="CFCMessage"/>.
		/// </summary>
		/// <param name="stText">Error description.</param>      
		public CFCMessage(string stText)
			: base(ProjectHandleIntern, Guid.Empty, stText, (int)Severity.Text, 0, 0, 0) {
		}

		/// <summary>
		///  Constructor an <see cref="CFCMessage"/>.
		/// </summary>
		/// <param name="sev">Severity of the message.</param>
		/// <param name="stText">Error description.</param>      
		public CFCMessage(Severity sev, string stText)
			: base(ProjectHandleIntern, Guid.Empty, stText, (int)sev, 0, 0, 0) {
		}

		/// <summary>
		///  Constructor an <see cref="CFCMessage"/>.
		/// </summary>
		/// <param name="sev">Severity of the message.</param>
		/// <param name="stText">Error description.</param>      
		/// <param name="objGuid">GUID of object producing the message.</param>      
		public CFCMessage(Severity sev, string stText, Guid objGuid)
			: base(ProjectHandleIntern, objGuid, stText, (int)sev, 0, 0, 0) {
		}

		/// <summary>
		///  Constructor an <see cref="CFCMessage"/>.
		/// </summary>
		/// <param name="sev">Severity of the message.</param>
		/// <param name="stText">Error description.</param>      
		/// <param name="objGuid">GUID of object producing the message.</param>      
		/// <param name="nProjectHandle">handle of project with object producing the message.</param>      
		public CFCMessage(Severity sev, string stText, Guid objGuid, int nProjectHandle)
			: base(nProjectHandle, objGuid, stText, (int)sev, 0, 0, 0) {
		}

		/// <summary>
		///  Constructor an <see cref="CFCMessage"/>.
		/// </summary>
		/// <param name="sev">Severity of the message.</param>
		/// <param name="stText">Error description.</param>   
		/// <param name="objGuid">GUID of object producing the message.</param>   
		/// <param name="nProjectHandle">handle of project with object producing the message.</param>   
		/// <param name="lPosition">Position in object producing the message.</param>   
		public CFCMessage(Severity sev, string stText, Guid objGuid, int nProjectHandle, long lPosition)
			: base(nProjectHandle, objGuid, stText, (int)sev, 0, lPosition, 0) {
		}

		/// <summary>
		/// Read each time a message is built, giving the handle of the primary project at that
		/// moment. It returns -1 when no projects or no primary project exist, which
		/// MessageIndication.Create accepts for any editor.
		/// </summary>
		private static int ProjectHandleIntern {
			get {
				if (APEnvironment.Engine.Projects != null && APEnvironment.Engine.Projects.PrimaryProject != null) {
					return APEnvironment.Engine.Projects.PrimaryProject.Handle;
				} else {
					return -1;
				}
			}
		}

		/// <summary>
		///  Returns the severity of the message.
		/// </summary>
		public Severity Severity {
			get {
				// The constructors store the severity as (int)sev, so this cast gives back the
				// value passed in. The string-only constructor uses Severity.Text.
				return (Severity)SeverityInt;
			}
		}

		/// <summary>
		/// The explicit IMessage members below forward to the base class members of the same name.
		/// </summary>
		int IMessage.ProjectHandle {
			get { return ProjectHandle; }
		}

		Guid IMessage.ObjectGuid {
			get { return ObjectGuid; }
		}

		long IMessage.Position {
			get { return Position; }
		}

		short IMessage.PositionOffset {
			get { return PositionOffset; }
		}

		short IMessage.Length {
			get { return Length; }
		}

		string IMessage.Text {
			get { return Text; }
		}
	}
}
