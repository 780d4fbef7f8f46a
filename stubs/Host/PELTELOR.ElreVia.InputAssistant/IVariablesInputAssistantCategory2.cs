// Stands in for the host framework's IVariablesInputAssistantCategory2.
namespace PELTELOR.ElreVia.InputAssistant
{
	public interface IVariablesInputAssistantCategory2 : IVariablesInputAssistantCategory
	{
		PELTELOR.ElreVia.Core.LanguageModel.TypeClass[] typeClasses { get; set; }
	}
}
