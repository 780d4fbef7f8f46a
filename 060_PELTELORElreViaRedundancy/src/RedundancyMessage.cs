/*
 * Immutable message that carries a project handle, an object GUID, a source position, offset and
 * length, a text and a severity for IMessage consumers. The single constructor fixes every value,
 * and the values are exposed only through getters, so an instance cannot change after it is handed
 * on.
 */
using PELTELOR.ElreVia.Core.Messages;
using System;


namespace PELTELOR.ElreVia.Redundancy
{
	internal class RedundancyMessage : IMessage
	{
		private int _nProjectHandle;
		private Guid _objGuid;
		private long _nPosition;
		private short _nPositionOffset;
		private short _nLength;
		private string _stText;
		private Severity _severity;


		internal RedundancyMessage(int nProjectHandle, Guid objGuid, long nPosition, short nPositionOffset, short nLength, string stText, Severity severity)
		{
			_nProjectHandle = nProjectHandle;
			_objGuid = objGuid;
			_nPosition = nPosition;
			_nPositionOffset = nPositionOffset;
			_nLength = nLength;
			_stText = stText;
			_severity = severity;
		}


		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}


		public Guid ObjectGuid
		{
			get
			{
				return _objGuid;
			}
		}


		public long Position
		{
			get
			{
				return _nPosition;
			}
		}


		public short PositionOffset
		{
			get
			{
				return _nPositionOffset;
			}
		}


		public short Length
		{
			get
			{
				return _nLength;
			}
		}


		public string Text
		{
			get
			{
				return _stText;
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
}
