/*
 * Carries what navigation needs to reach a place in a source object: a project handle, the
 * object's Guid, a combined position and a length. Position and PositionOffset unpack the stored
 * combined value through PositionHelper.SplitPosition on every read, while PositionCombination
 * returns it unchanged.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;
using PELTELOR.ElreVia.LanguageModelBrowserFromCodeSpy;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
	/// <summary>
	/// Class for encapsulating parameters for triggering access navigation
	/// </summary>
	internal class MySourcePosition : ISourcePosition
	{
		
		private int      _nProjectHandle;

		private Guid     _objectGuid;

		/// <summary>
		/// Holds position and offset together in the packed form that PositionHelper.SplitPosition
		/// takes apart.
		/// </summary>
		private long     _nPosition;

		/// <summary>
		/// Kept apart from the packed value, so Length returns it directly.
		/// </summary>
		private short    _nLength;

		
		public MySourcePosition(int nProjectHandle, Guid objectGuid, long nPosition, short nLength)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid     = objectGuid;
			_nPosition      = nPosition;
			_nLength        = nLength;
		}
		
		#region ISourcePosition Member

		public short Length
		{
			get { return _nLength; }
		}

		public long Position
		{
			get 
			{
				long nPosition;
				short nLength;
				PositionHelper.SplitPosition(_nPosition, out nPosition, out nLength);
				return nPosition;
			}
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		public short PositionOffset
		{
			get 
			{
				long nPosition;
				short nLength;
				PositionHelper.SplitPosition(_nPosition, out nPosition, out nLength);
				// Only the offset part of the split is returned here, and the position part is
				// discarded.
				return nLength;
			}
		}

		public long PositionCombination
		{
			get { return _nPosition; }
		}

		#endregion

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}
	}	
}
