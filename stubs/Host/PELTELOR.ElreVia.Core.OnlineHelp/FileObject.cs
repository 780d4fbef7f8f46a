// Stands in for the ITStorage wrapper's FileObject: one file inside a compiled help file.

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
	public class FileObject
	{
		public string FileName { get; set; }
	}
}
