// Stands in for the host framework's code positions: where in an object's code a variable is referenced.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostCodePosition : ICodePosition
	{
		public HostCodePosition(AccessFlag access, long lEditorPosition)
		{
			Access = access;
			EditorPosition = lEditorPosition;
		}

		public AccessFlag Access { get; }

		/// <summary>
		/// The offset of the reference in the text of the object's implementation.
		/// </summary>
		public long EditorPosition { get; }
	}
}
