/*
 * Toolbox items for the CFC editor that name a default box type and, in the second version, also a
 * default box instance.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ToolBox;

namespace PELTELOR.ElreVia.CFCObject
{
	[ReleasedInterface]
	public interface ICFCCustomToolBoxItem : IToolBoxItem
	{
		string DefaultBoxType { get; }
	}

    [ReleasedInterface]
    public interface ICFCCustomToolBoxItem2 : ICFCCustomToolBoxItem, IToolBoxItem
    {
        string DefaultBoxInstance { get; }
    }
}
