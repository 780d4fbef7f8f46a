using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// Keeps track of the batches of CFC changes that are in progress (they may nest); a batch is
	/// over when its outermost End comes.
	/// </summary>
	[TypeGuid("{E7B3D5A9-4C21-4F86-9A0E-5D1C8B3F7E62}")]
	public class CFCEventWatcher : ICFCEventWatcher
	{
		private int _nDepth;

		public void BeginCFCModification()
		{
			_nDepth++;
		}

		public void EndCFCModification()
		{
			if (_nDepth > 0)
				_nDepth--;
		}
	}
}
