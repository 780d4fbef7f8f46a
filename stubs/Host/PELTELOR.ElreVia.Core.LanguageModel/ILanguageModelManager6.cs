// Stands in for the host framework's ILanguageModelManager6.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager6 : ILanguageModelManager
	{
		event SignatureChangedEventHandler SignatureInserted;

		event SignatureChangedEventHandler SignatureChanged;

		event SignatureChangedEventHandler SignatureDeleted;

		ITypeInfo TypeInfo { get; }

		new IScanner CreateScanner(string stText, bool oneLine, bool isInAssignAttribute, bool isInIoConfig, bool isCheckIecKeyword);

		IParser CreateParser(IScanner scanner);
	}
}
