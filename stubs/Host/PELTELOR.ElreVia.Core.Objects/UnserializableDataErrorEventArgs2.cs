// Stands in for the host framework's UnserializableDataErrorEventArgs2: it also keeps whether the handler undid the operation.

namespace PELTELOR.ElreVia.Core.Objects
{
	public class UnserializableDataErrorEventArgs2 : UnserializableDataErrorEventArgs
	{
		public UnserializableDataErrorEventArgs2(int nProjectHandle)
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
