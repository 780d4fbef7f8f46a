// Stands in for the host framework's ICase.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICase
	{
		ICaseLabelStatement Label { get; }
		IStatement Controlled { get; }
	}
}
