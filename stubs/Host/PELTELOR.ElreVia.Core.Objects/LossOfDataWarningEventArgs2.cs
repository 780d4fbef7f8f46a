// Stands in for the host framework's LossOfDataWarningEventArgs2: it also keeps whether the handler undid the operation.

namespace PELTELOR.ElreVia.Core.Objects
{
	public class LossOfDataWarningEventArgs2 : LossOfDataWarningEventArgs
	{
		public LossOfDataWarningEventArgs2(int nProjectHandle)
			: base(nProjectHandle)
		{
		}

		public bool UndoOperation { get; private set; }

		public void SetUndoOperation()
		{
			UndoOperation = true;
		}
	}
}
