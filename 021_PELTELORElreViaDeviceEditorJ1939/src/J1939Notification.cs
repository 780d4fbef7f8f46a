using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// Created by the <see cref="J1939Singleton"/> once all system instances exist; before each
    /// compile it runs the configuration check of all J1939 managers, which publishes the errors as
    /// messages and as the error POU of the language model.
    /// </summary>
    public class J1939Notification
    {
        public J1939Notification()
        {
            APEnvironment.LanguageModelMgr.BeforeCompile += new CompileEventHandler(LanguageModelMgr_BeforeCompile);
        }

        private void LanguageModelMgr_BeforeCompile(object sender, CompileEventArgs e)
        {
            ConfigChecker.PrecompileCheck();
        }
    }
}
