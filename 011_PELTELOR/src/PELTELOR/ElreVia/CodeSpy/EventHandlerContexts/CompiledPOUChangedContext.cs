using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy.EventHandlerContexts
{
    /// <summary>
    /// This context is passed by the CodeSpy to its views when CommandContext.CompiledPOUChanged has been
    /// handled.
    /// </summary>
    public class CompiledPOUChangedContext
    {
        /// <summary>
        /// Both references are kept exactly as passed. Either one may be null, because the
        /// constructor does not check them.
        /// </summary>
        private ICompiledPOU _oldCompiledPOU;
        private ICompiledPOU _newCompiledPOU;
        /// <summary>
        /// Creates an iformation object containing an old and a new compiled pou.
        /// </summary>
        /// <param name="oldCompiledPOU">The old compiled POU</param>
        /// <param name="newCompiledPOU">the new compiled POU</param>
        public CompiledPOUChangedContext(ICompiledPOU oldCompiledPOU, ICompiledPOU newCompiledPOU)
        {
            _oldCompiledPOU = oldCompiledPOU;
            _newCompiledPOU = newCompiledPOU;
        }
        /// <summary>
        /// Gets the old compiled pou.
        /// </summary>
        public ICompiledPOU OldCompiledPOU => _oldCompiledPOU;
        /// <summary>
        /// Gets the new compiled pou.
        /// </summary>
        public ICompiledPOU NewCompiledPOU => _newCompiledPOU;
    }
}
