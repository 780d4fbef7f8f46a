using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A text item of a CFC diagram: a comment, a box's name or type, a page title.
	/// </summary>
	[ReleasedInterface]
	public interface ICFCText : ICFCItem
	{
		bool Modifiable { get; set; }
		string Text { get; set; }
	}
}
