using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCEditor
{
	#region PageOrientedCFCTransitionEditorFactory
	/// <summary>
	/// An editor factory to open CFC implementation objects.
	/// </summary>
	[TypeGuid("{60299B83-7588-460E-9029-2C0641B38F22}")]
	public class PageOrientedCFCTransitionEditorFactory : AbstractCFCTransitionEditorFactory
	{
		/// <summary>
		/// Always true, so the base transition editor factory opens transitions in its
		/// page-oriented mode.
		/// </summary>
		protected override bool PageOriented
		{
			get
			{
				return true;
			}
		}
	}
	#endregion // PageOrientedCFCTransitionEditorFactory
}
