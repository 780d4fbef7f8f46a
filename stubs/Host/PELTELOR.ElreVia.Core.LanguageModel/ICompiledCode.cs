// Stands in for the host framework's ICompiledCode.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompiledCode
	{
		IDataLocation Location { get; }

		int CodeSize { get; }

		void GetCode(System.IO.BinaryWriter binwriter);
	}
}
