// Stands in for the host framework's IVirtualFunctionTable: the entries of a function block's virtual function table and where the table lies.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IVirtualFunctionTable
	{
		IVFTableEntry[] Entries { get; }

		IDataLocation DataLocation { get; }
	}
}
