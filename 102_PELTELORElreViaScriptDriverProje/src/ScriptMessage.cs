/*
 * Immutable message holding a severity, a text and an optional location made of a project handle,
 * object guid, packed position and length. Position and PositionOffset each unpack the stored
 * position through PositionHelper, returning the line part and the shift part respectively.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
	public class ScriptMessage : IMessage
	{
		private readonly Severity _severity;
		private readonly string _text;
		private readonly int _project;
		private readonly Guid _guid;
		private readonly long _position;
		private readonly short _length;

		/// <summary>
		/// Builds a message with no location: project -1, empty guid, position -1 and length 0.
		/// </summary>
		public ScriptMessage(Severity sev, string stText)
			: this(sev, stText, -1, Guid.Empty, -1, 0)
		{
		}

		public ScriptMessage(Severity sev, string stText, int iProject, Guid objectGuid, long lPosition, short sLength)
		{
			_severity = sev;
			_text = stText;
			_project = iProject;
			_guid = objectGuid;
			_position = lPosition;
			_length = sLength;
		}

		public short Length
		{
			get { return _length; }
		}

		public long Position
		{
			get
			{
				long lLine;
				short sShift;

				PositionHelper.SplitPosition(_position, out lLine, out sShift);
				return lLine;
			}
		}

		public Severity Severity
		{
			get { return _severity; }
		}

		public Guid ObjectGuid
		{
			get { return _guid; }
		}

		public short PositionOffset
		{
			get
			{
				long lLine;
				short sShift;

				PositionHelper.SplitPosition(_position, out lLine, out sShift);
				return sShift;
			}
		}

		public string Text
		{
			get { return _text; }
		}

		public int ProjectHandle
		{
			get { return _project; }
		}
	}
}
