/*
 * Turns GSD file errors into messages in the environment's message storage, all filed under one
 * shared category object. ErrorLog builds the message text from the file name and error, and Clear
 * removes messages by that same category. GsdFileMessage carries text, severity and an optional
 * object guid, with fixed zero position values.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using System.IO;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	[TypeGuid("{D6FD5797-FED4-494b-8146-1DD8CD1ABFFF}")]
	public class GsdFileMessageCategory : IMessageCategory
	{
		public GsdFileMessageCategory()
		{
		}

		private static GsdFileMessageCategory s_instance;

		static public GsdFileMessageCategory Instance
		{
			get
			{
				// Created on first access, so AddError and Clear pass the same instance to the
				// storage.
				if (s_instance == null)
					s_instance = new GsdFileMessageCategory();
				return s_instance;
			}
		}

		public string Text
		{
			get
			{
				return "GSD File";
			}
		}

		public Icon Icon
		{
			//does not make sense, NULL is intentionally, because that type of messages is lead over categories only
			get
			{
				return null;
			}
		}

	}

	public class GsdFileMessage : IMessage
	{
		readonly string _stMessage;
		readonly Severity _severity;
		/// <summary>
		/// Stays Guid.Empty unless the three-argument constructor is used.
		/// </summary>
		Guid _objectGuid = Guid.Empty;

		public GsdFileMessage(string stMessage, Severity severity)
		{
			_stMessage = stMessage;
			_severity = severity;
		}

		public GsdFileMessage(string stMessage, Severity severity, System.Guid objectGuid)
		{
			_stMessage = stMessage;
			_severity = severity;
			_objectGuid = objectGuid;
		}

		#region IMessage Members

		public int ProjectHandle
		{
			get
			{
				// Always -1, since no project handle is stored.
				return -1;
			}
		}

		public Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}

		public long Position
		{
			get
			{
				return 0;
			}
		}

		public short PositionOffset
		{
			get
			{
				return 0;
			}
		}

		public short Length
		{
			get
			{
				return 0;
			}
		}

		#endregion

		public string Text
		{
			get
			{
				return _stMessage;
			}
		}

		public Severity Severity
		{
			get
			{
				return _severity;
			}
		}
	}

	class ErrorLog
	{
		internal void AddError(GsdFile gsd, GsdException ex)
		{
			string GsdFile = Path.GetFileName(gsd.FileName);

			string stPrefix = String.Empty;
			// For a FileName of dir/a.gsd, LineNr 12 gives "a.gsd(12): ", while a negative LineNr
			// gives "a.gsd: ".
			if (ex.LineNr > -1)
				stPrefix = String.Format("{0}({1}): ", GsdFile, ex.LineNr);
			else
				stPrefix = String.Format("{0}: ", GsdFile);


			GsdFileMessage message = new GsdFileMessage(stPrefix + ex.Message, Severity.Error);
			APEnvironment.MessageStorage.AddMessage(GsdFileMessageCategory.Instance, message);
		}

		internal void Clear()
		{
			APEnvironment.MessageStorage.ClearMessages(GsdFileMessageCategory.Instance);
		}
	}
}
