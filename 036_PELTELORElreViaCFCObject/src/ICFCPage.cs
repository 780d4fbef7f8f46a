/*
 * Describes a CFC page as an item with name and description text items and a settable margin
 * width.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// Enhancement of ICFCItem
	/// </summary>
	[ReleasedInterface]
	public interface ICFCPage : ICFCItem
	{
		ICFCText Name { get; }
		ICFCText Description { get; }
		int MarginWidth { get; set; }
	}
}
