/*
 * Callbacks a compiled application set details model uses to push text sections into its view,
 * such as statistics, task references and downloaded POUs, plus a memory settings table.
 */
namespace PELTELOR.ElreVia.CodeSpy.DetailViews.CompiledApplicationSet
{
    internal interface ILMCompiledApplicationSetDetailsModelListener
    {
		void ShowStatistics(string stDetails);

		void ShowMisc(string stDetails);

		void ShowTaskReferences(string stDetails);

		void ShowFbMulitpleInstance(string stDetails);

		void ShowPOUCalledMost(string stDetails);

		void ShowSignOnlineChange(string stDetails);

		void ShowDownloadedPOUs(string stDetails);

		void SetTableModel(MemorySettingsContext context);
    }
}
